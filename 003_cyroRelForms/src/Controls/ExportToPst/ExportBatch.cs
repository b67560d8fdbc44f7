/*
 * Keeps the state of a mail export batch and stores it as an XML file at ExportBatchTargetPath.
 * The root element holds batch-wide settings as attributes: base folder, structure flags, PST
 * target, root URI, item count and timestamps. Each ExportEntry becomes a child element with its
 * item URI, local path, file name, title, PST flag and download status. Load rebuilds the state
 * from such a file and Save rewrites the whole file. AddExportEntry appends entries and, when
 * incremental saving is on, writes the file after a set number of additions or after a time
 * interval.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace cyroRel.Forms.Controls.ExportToPst
{
    /// <summary>
    /// One exported item: ItemUri, LocalPath, FileName and FileTitle are fixed at creation, while
    /// DownloadStatus and IsInPST can be set afterwards.
    /// </summary>
    public class ExportEntry
    {
        public string ItemUri { get; }
        public string LocalPath { get; }
        public string FileName { get; }
        public string FileTitle { get; }

        public string DownloadStatus { get; set; }

        public bool IsInPST { get; set; }

        public ExportEntry(string itemUri, string localPath, string fileName, string fileTitle)
        {
            ItemUri = itemUri;
            LocalPath = localPath;
            FileName = fileName;
            FileTitle = fileTitle;
        }
    }

    public class ExportBatch
    {
        /// <summary>
        /// Attribute names in the XML file; Load and Save must use the same name for a value to
        /// survive a save and reload.
        /// </summary>
        private const string BASEFOLDERKEY = "Basefolder";
        private const string CREATESTRUCTUREKEY = "CreateStructure";
        private const string SEPARATEFOLDERSKEY = "SeparateFolders";
        private const string STORETITLE = "StoreTitle";
        private const string ITEMURI = "ItemUri";
        private const string PSTTARGET = "PSTTARGET";
        private const string ISINPST = "IsInPst";
        private const string LOCPATH = "LocalPath";
        private const string FILENAME = "FileName";
        private const string FILETITLE = "FileTitle";
        private const string DOWNLOADSTATUS = "Status";
        private const string QUERYFINISHED = "queryfinished";
        private const string ROOTURI = "ROOTURI";
        private const string STARTEDON = "STARTEDON";
        private const string LASTCHANGE = "LASTCHANGE";
        private const string NUMBEROFIMPORTITEMS = "NUMBEROFIMPORTITEMS";
        public const string MAILFILE = "mails.xml";
        /// <summary>
        /// Additions since the last incremental save, counted by ShouldSave.
        /// </summary>
        private int lastIncrementalSavesCount;
        public bool MakeIncrementalSaves { get; set; }
        /// <summary>
        /// Save after more than this many additions; 0 or less turns off count-based saves.
        /// </summary>
        public int IncrementalSavesCount { get; set; }
        /// <summary>
        /// Save once this interval has passed; zero or less turns off time-based saves.
        /// </summary>
        public TimeSpan IncrementalSavesTime { get; set; }
        
        public List<ExportEntry> ExportEntries { get; } = new List<ExportEntry>();

        public string Basefolder { get; set; } = string.Empty;
        public string PstTargetPath { get; set; } = string.Empty;

        public DateTime StartedOn { get; set; } = DateTime.MinValue;
        public DateTime LastChange { get; set; } = DateTime.MinValue;

        /// <summary>
        /// The file used by Load(), Save() and incremental saves.
        /// </summary>
        public string ExportBatchTargetPath { get; private set; } = string.Empty;
        public string StoreTitle { get; set; } = string.Empty;
        public string RootURI { get; set; } = string.Empty;
        /// <summary>
        /// Starts at MinValue, so with a time interval set the first addition already triggers a
        /// save.
        /// </summary>
        private DateTime nextIncrementalSavesTime = DateTime.MinValue;


        public ExportBatch(string targetpath)
        {
            ExportBatchTargetPath = targetpath;
        }

        public ExportBatch(string targetpath, string setRootUri, string setPstTargetPath)
        {
            ExportBatchTargetPath = targetpath;
            RootURI = setRootUri;
            PstTargetPath = setPstTargetPath;
        }

        public int NumberOfItems { get; set; }

        public bool CreateStructure { get; set; }

        public bool QueryFinished { get; set; }

        /// <summary>
        /// The inverse of CreateStructure, with no value of its own.
        /// </summary>
        public bool Flat
        {
            get => !CreateStructure;
            set => CreateStructure = !value;
        }

        public bool SeparateFoldersPerUser { get; set; }


        /// <summary>
        /// Returns false and changes nothing when the batch file does not exist.
        /// </summary>
        public bool Load()
        {
            if (File.Exists(ExportBatchTargetPath))
            {
                return Load(ExportBatchTargetPath);
            }

            return false;
        }

        /// <summary>
        /// Clears the entries and replaces them with those in the file. Root attributes that are
        /// absent leave their properties unchanged, and unknown ones are ignored. Bool and int
        /// values go through Convert and throw on bad text. Timestamps are longs from
        /// DateTime.ToBinary, and empty ones are skipped. Returns true whenever it does not throw.
        /// </summary>
        public bool Load(string path)
        {
            using (var sr = new StreamReader(path))
            {
                XmlDocument docRead = new XmlDocument();
                docRead.Load(sr);
                XmlElement root = docRead.DocumentElement;

                ExportEntries.Clear();
                foreach (XmlAttribute atr in root.Attributes)
                {
                    if (atr.Name == BASEFOLDERKEY) Basefolder = atr.Value;
                    if (atr.Name == CREATESTRUCTUREKEY) CreateStructure = Convert.ToBoolean(atr.Value);
                    if (atr.Name == SEPARATEFOLDERSKEY) SeparateFoldersPerUser = Convert.ToBoolean(atr.Value);
                    if (atr.Name == QUERYFINISHED) QueryFinished = Convert.ToBoolean(atr.Value);
                    if (atr.Name == STORETITLE) StoreTitle = atr.Value;
                    if (atr.Name == ROOTURI) RootURI = atr.Value;
                    if (atr.Name == PSTTARGET) PstTargetPath = atr.Value;
                    if (atr.Name == NUMBEROFIMPORTITEMS) NumberOfItems = Convert.ToInt32(atr.Value);
                    if (atr.Name == STARTEDON && !string.IsNullOrEmpty(atr.Value))
                    {
                        StartedOn = DateTime.FromBinary(Convert.ToInt64(atr.Value));
                    }

                    if (atr.Name == LASTCHANGE && !string.IsNullOrEmpty(atr.Value))
                    {
                        LastChange = DateTime.FromBinary(Convert.ToInt64(atr.Value));
                    }
                }

                // Every child node is read as an entry; attributes missing on an entry stay null,
                // or false for IsInPst.
                foreach (XmlNode nod in root.ChildNodes)
                {
                    string itemUri = null;
                    string locPath = null;
                    string fileName = null;
                    string fileTitle = null;
                    string downloadStatus = null;
                    bool isInPst = false;
                    foreach (XmlAttribute atr in nod.Attributes)
                    {
                        if (atr.Name == ITEMURI) itemUri = atr.Value;
                        if (atr.Name == LOCPATH) locPath = atr.Value;

                        if (atr.Name == FILENAME) fileName = atr.Value;
                        if (atr.Name == FILETITLE) fileTitle = atr.Value;
                        if (atr.Name == DOWNLOADSTATUS) downloadStatus = atr.Value;

                        if (atr.Name == ISINPST) isInPst = Convert.ToBoolean(atr.Value);

                    }

                    var expEntry = new ExportEntry(itemUri, locPath, fileName, fileTitle);
                    expEntry.DownloadStatus = downloadStatus;
                    expEntry.IsInPST = isInPst;
                    ExportEntries.Add(expEntry);
                }
            }

            return true;
        }

        public void AddExportEntry(string path, string itemUri, string fileName, string fileTitle)
        {
            AddExportEntryInternal(path, itemUri, fileName, fileTitle, string.Empty);
        }

        public void AddExportEntry(string path, string itemUri, string fileName, string fileTitle, string status)
        {
            AddExportEntryInternal(path, itemUri, fileName, fileTitle, status);
        }

        /// <summary>
        /// Sets LastChange and appends the entry, then lets ShouldSave decide whether the whole
        /// file is rewritten now.
        /// </summary>
        public void AddExportEntryInternal(string path, string itemUri, string fileName, string fileTitle, string status)
        {
            var expEntry = new ExportEntry(itemUri, path, fileName, fileTitle);
            expEntry.DownloadStatus = status;
            LastChange = DateTime.Now;
            ExportEntries.Add(expEntry);

            if(ShouldSave())
            {
                Save(ExportBatchTargetPath);
            }
        }

        /// <summary>
        /// Returns false when incremental saves are off. Otherwise each call counts one addition.
        /// With IncrementalSavesCount = 5, the sixth call after a save returns true (counter 6 &gt;
        /// 5). The time rule fires once the stored next-save time has passed, and either rule
        /// resets both the counter and the timer. With incremental saves on but neither limit set,
        /// every call returns true.
        /// </summary>
        private bool ShouldSave()
        {
            if (!MakeIncrementalSaves) return false;

            var doSaves = IncrementalSavesCount > 0;
            var doTimings = IncrementalSavesTime > TimeSpan.Zero;

            lastIncrementalSavesCount++;

            if (doSaves && lastIncrementalSavesCount > IncrementalSavesCount)
            {
                lastIncrementalSavesCount = 0;
                this.nextIncrementalSavesTime = DateTime.Now + this.IncrementalSavesTime;
                return true;
            }

            if (doTimings && this.nextIncrementalSavesTime < DateTime.Now)
            {
                lastIncrementalSavesCount = 0;
                this.nextIncrementalSavesTime = DateTime.Now + this.IncrementalSavesTime;
                return true;
            }

            if (doSaves || doTimings) return false;

            return true;
        }

        /// <summary>
        /// XmlWriter.Create overwrites the target, so each save writes the full batch again. Bools
        /// become "True"/"False", which Convert.ToBoolean reads back, and dates are stored with
        /// ToBinary so Load restores them with their kind. Errors surface as exceptions; otherwise
        /// it returns true.
        /// </summary>
        private bool Save(string savePath)
        {
            //Write the batch information once and then append the exportentries

            using (XmlWriter w = XmlWriter.Create(savePath))
            {
                w.WriteStartDocument();

                w.WriteStartElement("Mailexport");

                w.WriteAttributeString(BASEFOLDERKEY, this.Basefolder);
                w.WriteAttributeString(CREATESTRUCTUREKEY, CreateStructure.ToString());
                w.WriteAttributeString(SEPARATEFOLDERSKEY, SeparateFoldersPerUser.ToString());
                w.WriteAttributeString(QUERYFINISHED, QueryFinished.ToString());
                w.WriteAttributeString(STORETITLE, this.StoreTitle);
                w.WriteAttributeString(ROOTURI, this.RootURI);
                w.WriteAttributeString(PSTTARGET, this.PstTargetPath);
                w.WriteAttributeString(NUMBEROFIMPORTITEMS, this.NumberOfItems.ToString());

                w.WriteAttributeString(STARTEDON, this.StartedOn.ToBinary().ToString());
                w.WriteAttributeString(LASTCHANGE, this.LastChange.ToBinary().ToString());

                foreach (ExportEntry entry in ExportEntries)
                {
                    w.WriteStartElement("ExportEntry");
                    w.WriteAttributeString(ITEMURI, entry.ItemUri);
                    w.WriteAttributeString(LOCPATH, entry.LocalPath);
                    w.WriteAttributeString(FILENAME, entry.FileName);
                    w.WriteAttributeString(FILETITLE, entry.FileTitle);
                    w.WriteAttributeString(ISINPST, entry.IsInPST.ToString());
                    w.WriteAttributeString(DOWNLOADSTATUS, entry.DownloadStatus);
                    w.WriteEndElement();
                }

                w.WriteEndElement();
                w.WriteEndDocument();
            }

            return true;
        }

        public bool Save()
        {
            return Save(ExportBatchTargetPath);
        }
    }
}
