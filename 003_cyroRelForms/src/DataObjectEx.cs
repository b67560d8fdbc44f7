/*
 * Wraps a WPF DataObject so the client can act as an OLE drag source and can also read clipboard
 * or drop data from other programs. The private constructor fills the inner object with empty
 * placeholders for the file formats, plus the serialized item list. The overridden GetData then
 * builds the real descriptors, FileContents, FileDrop and drop-effect media only when a target
 * asks, downloading remote documents synchronously through the hierarchy provider. On the
 * receiving side, CreateDataObject wraps a foreign object and GetFiles turns its data into
 * SelectedItem entries, writing streamed content into fresh temp folders. DoDragDrop runs the
 * native drag loop with a DropSourceCallback, and SetData or EndOperation reports the performed
 * effect through OperationFinished, which is then cleared.
 */
using cyroRel.API;
using cyroRel.Forms.DataObjectExInterop;
using cyroRel.Forms.Services;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.DDE;
using Serilog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Text;
using System.Windows;
using TempFileManagers = Nornenia.Unify.Common.TempFileManagers;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using IDataObject = System.Windows.IDataObject;
using Stream = System.IO.Stream;

namespace cyroRel.Forms
{
    /// <summary>
    /// Re-implements ComTypes IDataObject next to the base class, together with
    /// IDataObjectAsyncCapability, so native drag-and-drop and async-capable targets call this
    /// object directly. Each data call either builds its medium here or is forwarded to the inner
    /// dataObject.
    /// </summary>
    public class DataObjectEx : Nornenia.Unify.Common.DDE.DataObjectEx, System.Runtime.InteropServices.ComTypes.IDataObject, IDataObjectAsyncCapability
    {
        /// <summary>
        /// One logger shared by all instances; the base class reaches it through the log override.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<DataObjectEx>();

        /// <summary>
        /// Holds the placeholder formats and the serialized item list for a drag source, or the
        /// wrapped foreign data for a received object. Every request GetData does not build itself
        /// is forwarded here.
        /// </summary>
        private DataObject dataObject;

        /// <summary>
        /// Called with the performed effect by SetData or EndOperation, whichever comes first; both
        /// set it to null afterwards, so one assignment fires at most once.
        /// </summary>
        public Action<DragDropEffects> OperationFinished;

        /// <summary>
        /// Compared with the summed FileSize of items that have no local path. Items that already
        /// have a path count as 0, so two remote 30 MB items (62914560 bytes) exceed it, while any
        /// number of local files never do.
        /// </summary>
        private const long MAX_SIZE_FOR_FILEDROP = 52428800; //52428800=50MB; the dataobj might get too large and throw exceptions with it [PANDORA-75]

        /// <summary>
        /// Set by DoDragDrop and by a drop target through SetAsyncMode, and read back through
        /// GetAsyncMode.
        /// </summary>
        bool AsyncMode;
        /// <summary>
        /// True between StartOperation and EndOperation of an async drop.
        /// </summary>
        bool InAsyncOp;

        protected override ILogger log => _log;

        /// <summary>
        /// GetFiles uses this to ask the inner object for FileContents by index, which bypasses
        /// this class's own GetData override.
        /// </summary>
        protected override System.Runtime.InteropServices.ComTypes.IDataObject iDataObject => dataObject;

        /// <summary>
        /// Builds a drag source: fills in missing dates, registers placeholder formats and stores
        /// the serialized item list.
        /// </summary>
        private DataObjectEx(SelectedItem[] selectedItems, bool isFolder, string extraInfo)
        {
            m_SelectedItems = selectedItems;
            // Items are changed in place, so the caller's array also sees dates that were
            // DateTime.MinValue replaced by the current time.
            foreach (var item in selectedItems)
            {
                if (item.CreationDate == DateTime.MinValue)
                    item.CreationDate = DateTime.Now;

                if (item.ModifiedDate == DateTime.MinValue)
                    item.ModifiedDate = DateTime.Now;
            }

            // The placeholders set below make EnumFormatEtc and QueryGetData, which forward to
            // this object, report the file formats even though their real content is built later
            // in GetData.
            dataObject = new DataObject();
            // Folders get no file formats, only the private item list.
            if (!isFolder)
            {
                // At the size limit or above, FileDrop is not offered, because GetData would have
                // to download every remote item to produce paths. FileContents is offered instead,
                // so targets can pull one item at a time.
                if (selectedItems.Sum(item => string.IsNullOrEmpty(item.Path) ? item.FileSize : 0) < MAX_SIZE_FOR_FILEDROP)
                    dataObject.SetData(DataFormats.FileDrop, ""); //empty string to not trigger the download in getters
                else
                    dataObject.SetData("FileContents", "", false); //for large files
                // autoConvert false registers only these exact format names, with no converted
                // variants.
                dataObject.SetData("FileGroupDescriptorW", "", false);
                dataObject.SetData("FileGroupDescriptor", "", false);
            }

            // The serialized item list is stored under the private format. IsCyroRel and the lazy
            // loaders in SelectedItems and ExtraInfo look for this format to recognise objects
            // that came from this client.
            dataObject.SetData(CFSTR_cyroRelItemUri, SelectedItem.Save(selectedItems, extraInfo), false);
            // Stored after SetData, so the ExtraInfo getter never needs to reload it for objects
            // built here, unless extraInfo was null.
            m_ExtraInfo = extraInfo;
            // Marks objects built from selected items; the wrapping constructor sets false for
            // received data.
            this.IsDropSource = true;
        }

        /// <summary>
        /// With null extra info, a later ExtraInfo read sees m_ExtraInfo as null and reloads both
        /// the items and the extra info from the stored format.
        /// </summary>
        public DataObjectEx(SelectedItem[] selectedItems, bool isFolder) : this(selectedItems, isFolder, null) { }

        /// <summary>
        /// Wraps received data; m_SelectedItems stays null, so SelectedItems and ExtraInfo load
        /// lazily from the private format if it is present.
        /// </summary>
        private DataObjectEx(DataObject dataObject)
        {
            this.dataObject = dataObject;
            this.IsDropSource = false;
        }

        /// <summary>
        /// Creates a single folder item with FileSize -1; a null name becomes an empty string.
        /// isFolder true means no file placeholders, so targets see only the private item list.
        /// </summary>
        public static DataObjectEx CreateForFolder(string itemUri, string extraInfo, string name)
        {
            return new DataObjectEx(new SelectedItem[] { new SelectedItem() { ItemUri = itemUri, FileSize = -1, FileName = string.IsNullOrEmpty(name) ? string.Empty : name } }, true, extraInfo);
        }

        /// <summary>
        /// The default extra info is an empty string, not null, so ExtraInfo returns it without
        /// reloading, and DragDropEffects falls back to the Preferred DropEffect format.
        /// </summary>
        public static DataObjectEx CreateForDocument(SelectedItem[] selectedItems, string extraInfo = "")
        {
            return new DataObjectEx(selectedItems, false, extraInfo);
        }

        #region Do Drag Drop

        /// <summary>
        /// Calls are removed at compile time unless DEBUG is defined, including the evaluation of
        /// their arguments.
        /// </summary>
        [Conditional("DEBUG")]
        public static void DebugLog(string format, params object[] args)
        {
            DataObjectEx._log.Debug(format, args);
        }

        /// <summary>
        /// Blocks until the native drag loop ends. Null callbacks are replaced by defaults in
        /// DropSourceCallback. Negative HRESULTs are thrown as exceptions, while success codes such
        /// as drop or cancel just return the effect the loop reported.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S4200:Native methods should be wrapped", Justification = "We want to do custom implementation. Wrapping it would not change anything.")]
        public DragDropEffects DoDragDrop(DragDropEffects allowedEffects, bool async, Action<DataObjectExGiveFeedbackEventArgs> giveFeedback = null, Action<DataObjectExQueryContinueDragEventArgs> queryContinueDrag = null)
        {
            DropSourceCallback ds = new DropSourceCallback(giveFeedback, queryContinueDrag);
            // Set before the loop starts, so a target that calls GetAsyncMode during the drag sees
            // the caller's choice.
            this.AsyncMode = async;
            DragDropEffects finalEffect;
            var result = NativeMethods_Windows.DoDragDrop(this, ds, allowedEffects, out finalEffect);
            if (result < 0)
            {
                Marshal.ThrowExceptionForHR(result);
            }
            return finalEffect;
        }

        #endregion Do Drag Drop

        #region Properties

        /// <summary>
        /// Loads lazily from the private format; the load also replaces m_SelectedItems, so both
        /// fields always come from the same stored data.
        /// </summary>
        public string ExtraInfo
        {
            get
            {
                if (m_ExtraInfo == null && this.dataObject.GetDataPresent(CFSTR_cyroRelItemUri))
                {
                    // Reads null if the format holds something other than a byte array, and that
                    // null is passed on to Load.
                    var bytes = dataObject.GetData(CFSTR_cyroRelItemUri) as byte[];
                    m_SelectedItems = SelectedItem.Load(bytes, out m_ExtraInfo);
                }

                return m_ExtraInfo;
            }
        }

        /// <summary>
        /// Mirrors ExtraInfo: loading here also overwrites m_ExtraInfo with the stored value.
        /// </summary>
        public SelectedItem[] SelectedItems
        {
            get
            {
                if (m_SelectedItems == null && this.dataObject.GetDataPresent(CFSTR_cyroRelItemUri))
                {
                    var bytes = dataObject.GetData(CFSTR_cyroRelItemUri) as byte[];
                    m_SelectedItems = SelectedItem.Load(bytes, out m_ExtraInfo);
                }
                return m_SelectedItems;
            }
        }

        private bool IsDropSource { get; set; }

        /// <summary>
        /// False for this client's own objects. A FileDrop list takes precedence over file
        /// descriptors, and the result is true only when there are folders and no files. Any read
        /// error is logged and gives false.
        /// </summary>
        public bool IsOSFolderOnly
        {
            get
            {
                try
                {
                    if (IsCyroRel)
                        return false;
                    var fs = this.GetOsFileList();
                    if (fs != null)
                        return !this.ContainsFiles(fs) && this.ContainsFolder(fs);

                    var dg = this.GetFileDescriptor();
                    if (dg != null)
                        return !this.ContainsFiles(dg) && this.ContainsFolder(dg);
                }
                catch (Exception ex)
                {
                    log.Error(ex, "IsOSFolderOnly: unable to read clipboard.");
                }
                return false;
            }
        }

        /// <summary>
        /// Any non-empty FileDrop list counts, with no check of what the paths are. A descriptor
        /// list counts only if it holds at least one file or folder.
        /// </summary>
        public bool IsOS
        {
            get
            {
                try
                {
                    if (IsCyroRel)
                        return false;

                    if (GetOsFileList() != null)
                        return true;

                    var dg = GetFileDescriptor();
                    if (dg != null)
                        return this.ContainsFiles(dg) || this.ContainsFolder(dg);
                }
                catch (Exception ex)
                {
                    log.Error(ex, "IsOS: unable to read clipboard.");
                }
                return false;
            }
        }

        /// <summary>
        /// Unlike its siblings, this does not exclude this client's own objects first. It is true
        /// only when the same source lists both files and folders.
        /// </summary>
        public bool IsOSFolderAndFile
        {
            get
            {
                try
                {
                    var froups = GetOsFileList();
                    if (froups != null)
                        return this.ContainsFiles(froups) && this.ContainsFolder(froups);

                    var dg = GetFileDescriptor();
                    if (dg != null)
                        return this.ContainsFiles(dg) && this.ContainsFolder(dg);
                }
                catch (Exception ex)
                {
                    log.Error(ex, "IsOSFolderAndFile: unable to read clipboard.");
                }
                return false;
            }
        }

        /// <summary>
        /// Items already loaded count even if the private format is absent, so an empty array set
        /// by TransferToTempFileManager still makes this true.
        /// </summary>
        public bool IsCyroRel
        {
            get
            {
                try
                {
                    if (m_SelectedItems != null)
                        return true;

                    return this.dataObject.GetDataPresent(CFSTR_cyroRelItemUri);
                }
                catch (Exception ex)
                {
                    log.Error(ex, "IsCyroRel: unable to read clipboard.");
                }
                return false;
            }
        }

        /// <summary>
        /// Any descriptor or FileContents format counts as files. FileDrop counts only when every
        /// listed path is an existing file, so a dropped folder path makes that part false.
        /// </summary>
        public bool HasFilesOrFolder
        {
            get
            {
                try
                {
                    if (IsCyroRel)
                        return true;

                    return dataObject.GetDataPresent("FileGroupDescriptorW")
                        || dataObject.GetDataPresent("FileGroupDescriptor")
                        || dataObject.GetDataPresent("FileContents")
                        || dataObject.GetDataPresent(CFSTR_cyroRelItemUri)
                        || FileDropWithFilesOnly();
                }
                catch (Exception ex)
                {
                    log.Error(ex, "HasFilesOrFolder: unable to read clipboard.");
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns null when FileDrop is absent, is not a string array, or is empty; otherwise
        /// returns a new array with the same paths.
        /// </summary>
        public string[] GetOsFileList()
        {
            try
            {
                var fs = new List<string>();
                if (dataObject.GetDataPresent(DataFormats.FileDrop))
                {
                    var fsa = dataObject.GetData(DataFormats.FileDrop) as string[];
                    if (fsa == null || fsa.Length == 0)
                    {
                        return null;
                    }
                    foreach (var f in fsa)
                    {
                        fs.Add(f);
                    }
                    return fsa.ToArray();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "GetOsFileList: unable to read clipboard.");
            }
            return null;
        }

        /// <summary>
        /// Only checks whether the private messages format is present; reading errors give false.
        /// </summary>
        public bool IsMsgFromOutlook
        {
            get
            {
                try
                {
                    return dataObject.GetDataPresent(CFSTR_OutlookRenPrivateMessages);
                }
                catch (Exception ex)
                {
                    log.Error(ex, "IsMsgFromOutlook: unable to read clipboard.");
                    return false;
                }
            }
        }

        /// <summary>
        /// Same presence check, for the private item format.
        /// </summary>
        public bool IsOutlook
        {
            get
            {
                try
                {
                    return dataObject.GetDataPresent(CFSTR_OutlookRenPrivateitem);
                }
                catch (Exception ex)
                {
                    log.Error(ex, "IsOutlook: unable to read clipboard.");
                    return false;
                }
            }
        }

        /// <summary>
        /// Copies the private messages format into memory as HGLOBAL or IStream, then parses it
        /// with ReadOutlookData in up to two passes and picks one result. Returns null when the
        /// format is missing or arrives on another medium.
        /// </summary>
        [SupportedOSPlatform("windows7.0")]
        public OutlookData GetOutlookData()
        {
            if (!IsMsgFromOutlook) return null;

            MemoryStream data = null;

            // lindex -1 asks for the whole data; both media are allowed, and the source picks one.
            FORMATETC formatetc = new FORMATETC()
            {
                cfFormat = (short)DataFormats.GetDataFormat(CFSTR_OutlookRenPrivateMessages).Id,
                dwAspect = DVASPECT.DVASPECT_CONTENT,
                lindex = -1,
                tymed = TYMED.TYMED_HGLOBAL | TYMED.TYMED_ISTREAM
            };
            STGMEDIUM medium;
            ((System.Runtime.InteropServices.ComTypes.IDataObject)this.dataObject).GetData(ref formatetc, out medium);

            // Any other medium leaves data null, so the method returns null.
            switch (medium.tymed)
            {
                case TYMED.TYMED_HGLOBAL:
                    {
                        IntPtr pStream = medium.unionmember;
                        System.Runtime.InteropServices.ComTypes.IStream stream = null;
                        // fDeleteOnRelease false leaves the HGLOBAL owned by the medium rather
                        // than by the new stream.
                        NativeMethods.CreateStreamOnHGlobal(pStream, false, out stream);
                        data = base.SaveStreamToMem(stream, true);
                        break;
                    }
                case TYMED.TYMED_ISTREAM:
                    {
                        System.Runtime.InteropServices.ComTypes.IStream stream = (System.Runtime.InteropServices.ComTypes.IStream)Marshal.GetObjectForIUnknown(medium.unionmember);
                        // Rewinds first, because the source may hand over a stream that is not at
                        // its start.
                        stream.Seek(0, 0, IntPtr.Zero);
                        data = base.SaveStreamToMem(stream, true);
                        break;
                    }
            }

            if (data != null)
            {
                // Passed by ref to ReadOutlookData; its value after the first pass decides whether
                // a second pass runs.
                int addedBytes = 0;

                OutlookData od = new OutlookData();
                OutlookData od2 = new OutlookData();

                Exception era = null;
                Exception erb = null;

                try
                {
                    // leaveOpen true keeps data usable, so it can be rewound for the second pass.
                    using (BinaryReader reader = new BinaryReader(data, Encoding.UTF8, true))
                    {
                        base.ReadOutlookData(reader, od, true, ref addedBytes);
                       
                        // Takes the first error from the result itself or from any of its items.
                        era = od.Error ?? od.Items?.FirstOrDefault(a => a?.Error != null)?.Error;
                        // A null IsValid returns the first result at once, skipping the second
                        // pass and the choice below.
                        if (od.IsValid == null) return od;
                    }
                }
                catch (Exception ex) 
                { 
                    era = ex; 
                }

                if (era != null)
                {
                    DataObjectEx._log.Error(era, "parsing outlook data failed! try24forO2016: true");
                    
                }

                // The second pass runs only when the first pass left addedBytes at exactly 2016;
                // it parses into the fresh od2 with the flag set to false.
                if (addedBytes == 2016)
                {
                    DataObjectEx._log.Warning("Parsing clipboard data for office 2016 failed with 24 padding bytes. Try again with 32 bytes...");

                    // change because some properties of 2013 and 2016 use 24/32 Bytes of padding
                    data.Seek(0, SeekOrigin.Begin);

                    try
                    {
                        using (BinaryReader reader = new BinaryReader(data, Encoding.UTF8, true))
                        {
                            // Parses from the start again into od2, so od keeps the first pass's
                            // result for the comparison below.
                            base.ReadOutlookData(reader, od2, false, ref addedBytes);

                            erb = od2.Error ?? od2.Items?.FirstOrDefault(a => a?.Error != null)?.Error;
                            if (od2.IsValid == null) return od2;
                        }
                    }
                    catch (Exception ex) 
                    { 
                        erb = ex; 
                    }

                    if (erb != null)
                    {
                        DataObjectEx._log.Error(erb, "parsing outlook data failed! try24forO2016: false");
                    }
                }

                // heuristics what to use as data if it cannot be clearly determined
                if (od2 != null && od.Error != null && od2?.Error != null) return od2; // both failed
                // Example: the first pass threw and the second finished with no error, so od2 is
                // returned. If the second pass never ran, erb is null as well, and the empty od2
                // is returned.
                if (era != null && erb == null) return od2; // 24 Bytes failed, 32 not? Then 32 must be the solution
                // Reached when the first pass had no error, or when both failed without od and od2
                // both carrying an Error.
                return od; // in all other cases, 24 Bytes was the solution
            }
            return null;
        }

        /// <summary>
        /// Returns one local path per item from GetFiles, in the same order. Items without a path
        /// are downloaded synchronously into the global temp folder under their file name and
        /// registered as temp files.
        /// </summary>
        public List<string> GetFilePaths()
        {
            var fs = this.GetFiles();
            List<string> ret = new List<string>();
            foreach (var file in fs)
            {
                var path = file.Path;
                if (!file.HasPath())
                {
                    path = PathHelper.BuildPath(TempFileManagers.GlobalTempFileManager.Instance.TempPath, file.FileName);
                    // The provider's Result is used as the path without checking IsFailure, and it
                    // may differ from the requested path.
                    path = AsyncHelpers.RunSync(() => Services.HierarchyProviderService.Instance.HierarchyProvider.Document_DownloadAsync(file.GetItemUriText(), path)).Result;
                    this.AddTempFile(path);
                }

                ret.Add(path);
            }

            return ret;
        }

        /// <summary>
        /// Hands every temp file over to the global temp file manager, so those files outlive this
        /// object, then empties its own list. m_SelectedItems becomes an empty array rather than
        /// null, so IsCyroRel stays true and GetFiles then returns an empty list.
        /// </summary>
        public SelectedItem[] TransferToTempFileManager()
        {
            this.m_SelectedItems = new SelectedItem[] { };
            var fs = tempFiles?.ToArray() ?? new SelectedItem[] { };
            tempFiles?.Clear();
            fs.Foreach(a => TempFileManagers.GlobalTempFileManager.Instance.AddFile(a.Path));
            return fs;
        }

        #endregion Properties

        #region Helpers

        /// <summary>
        /// Reads descriptors through a callback that fetches any named format from the inner object
        /// as a MemoryStream.
        /// </summary>
        private List<FILEDESCRIPTOR> GetFileDescriptor()
        {
            return Nornenia.Unify.Common.DDE.DdeUtils.GetFileDescriptorFromClipboard(name => dataObject.GetData(name) as MemoryStream);
        }

        /// <summary>
        /// An empty FileDrop array gives true, because the loop never runs; any listed path that is
        /// not an existing file, such as a folder, gives false.
        /// </summary>
        private bool FileDropWithFilesOnly()
        {
            if (dataObject.GetDataPresent(DataFormats.FileDrop))
            {
                var fs = dataObject.GetData(DataFormats.FileDrop) as string[];
                foreach (var f in fs)
                {
                    if (!File.Exists(f))
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only paths that exist as files, silently dropping folders and missing paths. The
        /// result can be an empty list, which GetFiles returns as is; null means FileDrop was not a
        /// string array.
        /// </summary>
        private List<SelectedItem> ReadFileDrop(bool autoConvert)
        {
            var fs = dataObject.GetData(DataFormats.FileDrop, autoConvert) as string[];
            if (fs != null)
            {
                var t = new List<SelectedItem>();
                foreach (var f in fs)
                {
                    if (File.Exists(f))
                    {
                        var fi = new FileInfo(f);
                        t.Add(new Nornenia.Unify.Common.DDE.SelectedItem(fi));
                    }
                }
                return t;
            }
            return null;
        }

        /// <summary>
        /// Throws when path resolves outside baseFolder and otherwise returns path unchanged, not
        /// normalized. Example: base C:\T\a with path C:\T\a\..\b\x gives the relative path ..\b\x
        /// and throws, while the base itself gives "." and passes.
        /// </summary>
        private static string EnsureInsideFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(baseFolder);
            string fullPath = Path.GetFullPath(path);
            string relative = Path.GetRelativePath(fullBase, fullPath);
            if (relative == ".." || relative.StartsWith(".." + Path.DirectorySeparatorChar) || relative.StartsWith(".." + Path.AltDirectorySeparatorChar) || Path.IsPathRooted(relative))
                throw new InvalidOperationException($"The file name of the dropped item does not resolve to a location inside {baseFolder}.");
            return path;
        }


        #endregion Helpers

        #region Get Files

        /// <summary>
        /// Tries sources in order: its own item list, the cached temp-file list, a Unicode
        /// FileDrop, descriptors with FileContents, an auto-converted FileDrop, and finally an
        /// empty list.
        /// </summary>
        public List<SelectedItem> GetFiles()
        {
            if (IsCyroRel)
                return this.SelectedItems.ToList();
            // Once tempFiles is non-null, it is returned instead of extracting content again, so
            // repeated calls do not write new copies.
            if (tempFiles != null)
                return tempFiles;

            // Fallback Method: DataObject contains a FileDrop. Should mostly work.
            if (dataObject.GetDataPresent(DataFormats.FileDrop, false))
            {
                try
                {
                    // autoConversion=false to ensure unicode with extracted paths.
                    var files = ReadFileDrop(false);
                    // A null result, meaning the data was not a string array, moves on to
                    // descriptors; an empty list is returned as is.
                    if (files != null)
                        return files;
                }
                catch (COMException ex)
                {
                    // Only COM errors fall through to the other formats; other exceptions
                    // propagate to the caller.
                    log.Warning("Unable to read FileDrop, continue with other formats! {Error}", ex);
                }
            }

            #region OS Files

            var dg = GetFileDescriptor();

            if (dg != null)
            {
                // Maps descriptor names, which can contain relative folders, to the folders
                // created on disk, so later entries land inside their parent.
                Dictionary<string, string> pathTable = new Dictionary<string, string>();
                var sis = new List<SelectedItem>();
                // A child is placed inside its folder only if the folder came earlier in the
                // descriptor. Otherwise the child is treated as top-level and gets its own GUID
                // folder.
                int itemCount = dg.Count;
                for (int i = 0; i < itemCount; ++i)
                {
                    bool bHandled = false;
                    SelectedItem item = new SelectedItem(dg[i]);
                    if (dg[i].dwFileAttributes.HasFlag(FileAttributes.Directory))
                    {
                        string parent = Path.GetDirectoryName(item.FileName);
                        string parentPath = string.Empty;
                        // Nested folder example: "A" becomes temp\<guid>\A, then "A\B" finds "A"
                        // in the table and becomes temp\<guid>\A\B. The nested folder is not added
                        // to the result, because the top-level folder already contains it.
                        if (!string.IsNullOrEmpty(parent) && pathTable.TryGetValue(parent, out parentPath))
                        {
                            string path = EnsureInsideFolder(parentPath, Path.Combine(parentPath, Path.GetFileName(item.FileName)));
                            Directory.CreateDirectory(path);
                            pathTable[item.FileName] = path;
                        }
                        else
                        {
                            // Each top-level folder gets a new GUID folder ("N" format: 32 hex
                            // digits, no hyphens), so names from different drops never collide. An
                            // orphaned nested name such as "X\Y" is created whole under it.
                            parentPath = System.IO.Path.Combine(TempFileManagers.GlobalTempFileManager.Instance.TempPath, Guid.NewGuid().ToString("N"));
                            string path = EnsureInsideFolder(parentPath, System.IO.Path.Combine(parentPath, item.FileName));
                            Directory.CreateDirectory(path);
                            // Only the top-level folder is registered as a temp file and returned;
                            // its children live inside it.
                            AddTempFile(path);
                            item.Path = path;
                            sis.Add(item);
                            pathTable[item.FileName] = path;
                        }
                    }
                    else
                    {
                        // lindex is the descriptor index, so each file's content is requested
                        // separately, and any of four media is accepted.
                        FORMATETC formatetc = new FORMATETC()
                        {
                            cfFormat = (short)DataFormats.GetDataFormat("FileContents").Id,
                            dwAspect = DVASPECT.DVASPECT_CONTENT,
                            lindex = i,
                            tymed = TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM | TYMED.TYMED_ISTORAGE
                        };
                        STGMEDIUM data;
                        // Goes to the inner object rather than this class's GetData override, so
                        // for received data the request reaches the real source.
                        iDataObject.GetData(ref formatetc, out data);
                        try
                        {
                            switch (data.tymed)
                            {
                                // For a file inside an extracted folder, bHandled stops it being
                                // listed separately and its name is cut to the last segment, so it
                                // is saved inside that folder. Any other file gets its own new
                                // GUID folder.
                                case TYMED.TYMED_HGLOBAL:
                                    {
                                        string parent = Path.GetDirectoryName(item.FileName);
                                        string parentPath = string.Empty;
                                        if (!string.IsNullOrEmpty(parent) && pathTable.TryGetValue(parent, out parentPath))
                                        {
                                            bHandled = true;
                                            item.FileName = Path.GetFileName(item.FileName);
                                        }
                                        else
                                        {
                                            parentPath = System.IO.Path.Combine(TempFileManagers.GlobalTempFileManager.Instance.TempPath, Guid.NewGuid().ToString("N"));
                                            Directory.CreateDirectory(parentPath);
                                        }
                                        string path2 = EnsureInsideFolder(parentPath, PathHelper.BuildPath(parentPath, item.FileName));
                                        IntPtr pStream = data.unionmember;
                                        System.Runtime.InteropServices.ComTypes.IStream stream = null;
                                        // fDeleteOnRelease false keeps the HGLOBAL owned by the
                                        // medium, which the finally block releases.
                                        NativeMethods.CreateStreamOnHGlobal(pStream, false, out stream);
                                        // The size that SaveStreamToFile returns is stored on the
                                        // item through SetPath.
                                        var fileSize = SaveStreamToFile(stream, path2);
                                        AddTempFile(path2);
                                        item.SetPath(path2, fileSize);
                                    }
                                    break;

                                // Same placement rules as the HGLOBAL case, but the source stream
                                // is used directly.
                                case TYMED.TYMED_ISTREAM:
                                    {
                                        string parent = Path.GetDirectoryName(item.FileName);
                                        string parentPath = string.Empty;
                                        if (!string.IsNullOrEmpty(parent) && pathTable.TryGetValue(parent, out parentPath))
                                        {
                                            bHandled = true;
                                            item.FileName = Path.GetFileName(item.FileName);
                                        }
                                        else
                                        {
                                            parentPath = System.IO.Path.Combine(TempFileManagers.GlobalTempFileManager.Instance.TempPath, Guid.NewGuid().ToString("N"));
                                            Directory.CreateDirectory(parentPath);
                                        }
                                        string path2 = EnsureInsideFolder(parentPath, PathHelper.BuildPath(parentPath, item.FileName));
                                        System.Runtime.InteropServices.ComTypes.IStream stream = (System.Runtime.InteropServices.ComTypes.IStream)Marshal.GetObjectForIUnknown(data.unionmember);
                                        var fileSize = SaveStreamToFile(stream, path2);
                                        AddTempFile(path2);
                                        item.SetPath(path2, fileSize);
                                    }
                                    break;

                                // Recreates the storage as a compound file at the target path,
                                // using the same placement rules.
                                case TYMED.TYMED_ISTORAGE:
                                    {
                                        string parent = Path.GetDirectoryName(item.FileName);
                                        string parentPath = string.Empty;
                                        if (!string.IsNullOrEmpty(parent) && pathTable.TryGetValue(parent, out parentPath))
                                        {
                                            bHandled = true;
                                            item.FileName = Path.GetFileName(item.FileName);
                                        }
                                        else
                                        {
                                            parentPath = System.IO.Path.Combine(TempFileManagers.GlobalTempFileManager.Instance.TempPath, Guid.NewGuid().ToString("N"));
                                            Directory.CreateDirectory(parentPath);
                                        }
                                        string path = EnsureInsideFolder(parentPath, PathHelper.BuildPath(parentPath, item.FileName));
                                        Guid istorage_ID = typeof(Nornenia.Unify.Common.DDE.NativeMethods.IStorage).GUID;
                                        object ppObjOpen = null;
                                        // STGM_CREATE overwrites an existing file, READWRITE lets
                                        // CopyTo write into it, and SHARE_EXCLUSIVE keeps other
                                        // openers out while copying; a failing HRESULT is thrown.
                                        int hr = Nornenia.Unify.Common.DDE.NativeMethods.StgCreateStorageEx(path, Nornenia.Unify.Common.DDE.NativeMethods.STGM.STGM_CREATE | Nornenia.Unify.Common.DDE.NativeMethods.STGM.STGM_READWRITE | Nornenia.Unify.Common.DDE.NativeMethods.STGM.STGM_SHARE_EXCLUSIVE, 0, 0, IntPtr.Zero, IntPtr.Zero, ref istorage_ID, ref ppObjOpen);
                                        if (hr < 0)
                                        {
                                            throw Marshal.GetExceptionForHR(hr);
                                        }
                                        Nornenia.Unify.Common.DDE.NativeMethods.IStorage source = (Nornenia.Unify.Common.DDE.NativeMethods.IStorage)ppObjOpen;
                                        Nornenia.Unify.Common.DDE.NativeMethods.IStorage sourceFrom = (Nornenia.Unify.Common.DDE.NativeMethods.IStorage)Marshal.GetObjectForIUnknown(data.unionmember);
                                        // With no exclusions, CopyTo copies the whole source
                                        // storage. Commit flushes it, and releasing the
                                        // destination closes it so the file is not held open.
                                        sourceFrom.CopyTo(0, null, IntPtr.Zero, source);
                                        source.Commit(0);
                                        Marshal.ReleaseComObject(source);
                                        AddTempFile(path);
                                        // No size is passed here, unlike the stream cases.
                                        item.SetPath(path);
                                    }
                                    break;

                                case TYMED.TYMED_FILE:
                                    // The source owns this file, so the finally block does not
                                    // release the medium and the path stays valid while it is
                                    // referenced.
                                    string filePath = Marshal.PtrToStringUni(data.unionmember);
                                    // do not copy the file, just reference it
                                    item.SetPath(filePath);
                                    break;

                                // This combined value sets no path, so the item is still listed,
                                // but without content on disk.
                                case TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE:
                                    // when filesize > 50MB [PANDORA-75]
                                    break;

                                default:
                                    break;
                            }
                        }
                        finally
                        {
                            // A file medium is kept, because its path is referenced in place.
                            if (data.tymed != TYMED.TYMED_FILE)
                                NativeMethods.ReleaseStgMedium(ref data);
                        }
                        // Top-level files and orphaned entries are listed; files written into an
                        // extracted folder are not.
                        if (!bHandled)
                            sis.Add(item);
                    }
                }
                // Returned even when empty, so the auto-converted FileDrop below is tried only
                // when there are no descriptors at all.
                return sis;
            }

            // Last resort: FileDrop with auto-conversion, so paths in a converted form are also
            // picked up.
            if (dataObject.GetDataPresent(DataFormats.FileDrop, true))
            {
                var afiles = ReadFileDrop(true);
                if (afiles != null)
                    return afiles;
            }

            return new List<SelectedItem>();

            #endregion OS Files
        }

        #endregion Get Files

        #region Factory Methods for Clipboard

        /// <summary>
        /// Creates a new <see cref="DataObjectEx"/> instance dependant on an already given <see cref="IDataObject"/>. If the given <paramref name="dataObj"/> is already a <see cref="DataObjectEx"/>, then the instance is not altered, but returned again.
        /// </summary>
        /// <param name="dataObj">An already existing <see cref="IDataObject"/> instance. If this parameter is already a <see cref="DataObjectEx"/> instance, then the method simply returns that instance again.</param>
        /// <returns>An instance of <see cref="DataObjectEx"/> with the given initial data from <paramref name="dataObj"/>. NEVER null.</returns>
        public static DataObjectEx CreateDataObject(IDataObject dataObj)
        {
            // A plain DataObject is wrapped as is; any other IDataObject is first copied into a
            // new DataObject.
            DataObjectEx dataEx = dataObj as DataObjectEx;
            if (dataEx is null)
            {
                DataObject dataNew = dataObj as DataObject ?? new DataObject(dataObj);
                dataEx = new DataObjectEx(dataNew);
            }

            return dataEx;
        }

        #endregion Factory Methods for Clipboard

        #region Public Methods

        /// <summary>
        /// Gets the <see cref="DragDropEffects"/>. If no instance could be created, then <see cref="DragDropEffects.Copy"/> is returned.
        /// </summary>
        /// <value>An instance of <see cref="DragDropEffects"/>.</value>
        public DragDropEffects DragDropEffects
        {
            // Example: ExtraInfo "cut:..." gives Move, because the match ignores case, and any
            // other non-empty value gives Copy. Only empty or null ExtraInfo reads the Preferred
            // DropEffect format.
            get
            {
                if (!string.IsNullOrEmpty(ExtraInfo))
                {
                    if (ExtraInfo.StartsWith("Cut", StringComparison.InvariantCultureIgnoreCase))
                        return DragDropEffects.Move;
                    return DragDropEffects.Copy;
                }

                try
                {
                    object effect = dataObject.GetData("Preferred DropEffect");
                    // The stored integer is cast straight to the flags enum, so combined effects
                    // pass through unchanged.
                    return (DragDropEffects)ReadInteger(effect);
                }
                catch (Exception)
                {
                    return DragDropEffects.Copy;
                }
            }
        }

        /// <summary>
        /// A MemoryStream yields its next four bytes as a little-endian Int32 from the current
        /// position. Other values go through Convert.ToInt32, so null becomes 0, which is
        /// DragDropEffects.None rather than Copy.
        /// </summary>
        private int ReadInteger(object data)
        {
            if (data is MemoryStream ms)
            {
                var reader = new BinaryReader(ms);
                return reader.ReadInt32();
            }
            return Convert.ToInt32(data);
        }

        /// <summary>
        /// Reads four bytes directly at the medium's handle; any other medium throws, and the
        /// exception reaches SetData's caller.
        /// </summary>
        private int ReadIntegerHGlobal(STGMEDIUM data)
        {
            if (data.tymed == TYMED.TYMED_HGLOBAL)
            {
                return Marshal.ReadInt32(data.unionmember);
            }
            throw new ArgumentOutOfRangeException("The clipboard does not contain an HGLOBAL!");
        }

        /// <summary>
        /// Allocates four bytes and returns them in an HGLOBAL medium; whoever receives the medium
        /// must release it.
        /// </summary>
        private STGMEDIUM WriteIntegerHGlobal(int value)
        {
            IntPtr mem = Marshal.AllocHGlobal(4);
            Marshal.WriteInt32(mem, value);
            STGMEDIUM medium = new STGMEDIUM()
            {
                tymed = TYMED.TYMED_HGLOBAL,
                unionmember = mem,
            };
            return medium;
        }

        /// <summary>
        /// Serialized by lockObject. It builds media for the effect, descriptor, FileContents,
        /// Object Descriptor, FileName and FileDrop formats, and forwards every other request,
        /// including those that fall through, to the inner object.
        /// </summary>
        public override void GetData(ref FORMATETC formatetc, out STGMEDIUM medium)
        {
            lock (lockObject)
            {
                // cfFormat is the registered clipboard id, and GetDataFormat maps it back to the
                // format name compared below.
                var format = DataFormats.GetDataFormat(formatetc.cfFormat);
                var dfname = format.Name;

                // Only answered here when ExtraInfo is set; 2 and 1 are the DragDropEffects values
                // of Move and Copy. The receiver frees the HGLOBAL when it releases the medium.
                if (dfname == "Preferred DropEffect" && !string.IsNullOrEmpty(ExtraInfo))
                {
                    IntPtr dropEffect = Marshal.AllocHGlobal(4);
                    if (ExtraInfo.StartsWith("Cut", StringComparison.InvariantCultureIgnoreCase))
                        Marshal.WriteInt32(dropEffect, 2);
                    else
                        Marshal.WriteInt32(dropEffect, 1);
                    medium = new STGMEDIUM();
                    medium.tymed = TYMED.TYMED_HGLOBAL;
                    medium.unionmember = dropEffect;
                    return;
                }
                else if (dfname == "FileGroupDescriptorW")
                {
                    // true builds the wide-character descriptor; both variants are built again
                    // from m_SelectedItems on every request.
                    byte[] fileDescriptor = DdeUtils.GetFileDescriptor(m_SelectedItems, true).ToArray();
                    // create the point and give them to medium
                    IntPtr mem = Marshal.AllocHGlobal(fileDescriptor.Length);
                    Marshal.Copy(fileDescriptor, 0, mem, fileDescriptor.Length); // copy the data from file_descriptor to mem
                    medium = new STGMEDIUM();
                    medium.tymed = TYMED.TYMED_HGLOBAL;
                    medium.unionmember = mem;
                    return;
                }
                else if (dfname == "FileGroupDescriptor")
                {
                    byte[] fileDescriptor = DdeUtils.GetFileDescriptor(m_SelectedItems, false).ToArray();
                    // create the point and give them to medium
                    IntPtr mem = Marshal.AllocHGlobal(fileDescriptor.Length);
                    Marshal.Copy(fileDescriptor, 0, mem, fileDescriptor.Length); // copy the data from file_descriptor to mem
                    medium = new STGMEDIUM();
                    medium.tymed = TYMED.TYMED_HGLOBAL;
                    medium.unionmember = mem;
                    return;
                }
                else if (dfname == "FileContents")
                {
                    // FileContents needs a specific item index, so a request for index -1 is
                    // answered with a COM error.
                    if (formatetc.lindex == -1)
                    {
                        Marshal.ThrowExceptionForHR(-2147221399);
                    }

                    // Media are checked in this order, so a target that allows several gets a
                    // stream first, then a file, then memory.
                    if (formatetc.tymed.HasFlag(TYMED.TYMED_ISTREAM))
                    {
                        IStreamWrapper _stream = null;

                        // Local items stream from disk. Remote items are downloaded as a stream,
                        // and FileSize is corrected to the stream's length, so descriptors built
                        // later report the real size.
                        if (m_SelectedItems[formatetc.lindex].HasPath())
                        {
                            var fs = new FileStream(m_SelectedItems[formatetc.lindex].Path, FileMode.Open, FileAccess.Read);
                            _stream = new IStreamWrapper(fs);
                        }
                        else
                        {
                            var itemUri = m_SelectedItems[formatetc.lindex].ItemUri;
                            Stream str = AsyncHelpers.RunSync(() => Services.HierarchyProviderService.Instance.HierarchyProvider.Document_DownloadRemoteStreamAsync(itemUri)).Result;

                            if (m_SelectedItems[formatetc.lindex].FileSize != str.Length)
                                m_SelectedItems[formatetc.lindex].FileSize = str.Length;

                            _stream = new IStreamWrapper(str, m_SelectedItems[formatetc.lindex].FileName);
                        }
                        medium = new STGMEDIUM();
                        medium.tymed = TYMED.TYMED_ISTREAM;
                        // The COM pointer passes to the target, which releases it with the medium.
                        medium.unionmember = Marshal.GetComInterfaceForObject(_stream, typeof(System.Runtime.InteropServices.ComTypes.IStream));
                        return;
                    }
                    else if (formatetc.tymed.HasFlag(TYMED.TYMED_FILE))
                    {
                        // This causes a security warning in office applications!
                        string filename = null;
                        // Remote items are downloaded to a path the provider chooses (null
                        // target). SetPath stores that path on the item, so later requests reuse
                        // the file instead of downloading again.
                        if (m_SelectedItems[formatetc.lindex].HasPath())
                        {
                            filename = m_SelectedItems[formatetc.lindex].Path;
                        }
                        else
                        {
                            var itemUri = m_SelectedItems[formatetc.lindex].ItemUri;
                            filename = AsyncHelpers.RunSync(() => Services.HierarchyProviderService.Instance.HierarchyProvider.Document_DownloadAsync(itemUri, null)).Result;
                            m_SelectedItems[formatetc.lindex].SetPath(filename);
                            AddTempFile(filename);
                        }
                        medium = new STGMEDIUM();
                        medium.tymed = TYMED.TYMED_FILE;
                        // Allocated with the COM task allocator, the allocator OLE uses to free a
                        // file name in a medium.
                        medium.unionmember = Marshal.StringToCoTaskMemUni(filename);
                        return;
                    }
                    else if (formatetc.tymed.HasFlag(TYMED.TYMED_HGLOBAL))
                    {
                        // Downloads the whole document into memory on every such request, copies
                        // it into an HGLOBAL and corrects FileSize to the byte count.
                        var callableRange = downloadFile(formatetc.lindex);
                        IntPtr mem = Marshal.AllocHGlobal(callableRange.Length);
                        Marshal.Copy(callableRange, 0, mem, callableRange.Length);
                        medium = new STGMEDIUM();
                        medium.tymed = TYMED.TYMED_HGLOBAL;
                        medium.unionmember = mem;
                        if (m_SelectedItems[formatetc.lindex].FileSize != callableRange.Length)
                            m_SelectedItems[formatetc.lindex].FileSize = callableRange.Length;
                        return;
                    }
                }
                else if (dfname == "Object Descriptor")
                {
                    // An Object Descriptor with an empty CLSID and zero string offsets, so no
                    // type-name or source strings follow the structure.
                    OBJECTDESCRIPTOR od = new OBJECTDESCRIPTOR
                    {
                        cbSize = (uint)Marshal.SizeOf(typeof(OBJECTDESCRIPTOR)),
                        clsid = Guid.Empty,
                        dwStatus = 2,
                        dwDrawAspect = 0,
                        dwFullUserTypeName = 0,
                        dwSrcOfCopy = 0,
                    };
                    IntPtr mem = Marshal.AllocHGlobal(Marshal.SizeOf(od));
                    Marshal.StructureToPtr(od, mem, true);

                    medium = new STGMEDIUM();
                    medium.tymed = TYMED.TYMED_HGLOBAL;
                    medium.unionmember = mem;
                    return;
                }
                else if ((dfname == "FileName" || dfname == "FileNameW") && m_SelectedItems.Length >= 1)
                {
                    // This format is deprecated but some legacy applications still need it.
                    var sdi = m_SelectedItems[0];
                    IntPtr mem = dfname == "FileNameW" ? Marshal.StringToHGlobalUni(sdi.Path) : Marshal.StringToHGlobalAnsi(sdi.Path);

                    medium = new STGMEDIUM();
                    medium.tymed = TYMED.TYMED_HGLOBAL;
                    medium.unionmember = mem;
                    return;
                }
                else if (dfname == DataFormats.FileDrop)
                {
                    // Same size rule as the constructor; at or above the limit the request is
                    // forwarded to the inner object.
                    if (m_SelectedItems.Sum(item => string.IsNullOrEmpty(item.Path) ? item.FileSize : 0) < MAX_SIZE_FOR_FILEDROP)
                    {
                        medium = getData_FileDrop(format.Name);
                        return;
                    }
                }

                // Formats not handled above, and FileContents requests with no supported medium,
                // end here.
                medium = new STGMEDIUM();
                try
                {
                    ((System.Runtime.InteropServices.ComTypes.IDataObject)dataObject).GetData(ref formatetc, out medium);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Fetches the item's bytes synchronously; a failed result throws the provider's exception.
        /// </summary>
        private byte[] downloadFile(int index)
        {
            var itemUri = m_SelectedItems[index].ItemUri;
            HierarchyProviderResult<byte[]> taskResult =
                AsyncHelpers.RunSync(() => Services.HierarchyProviderService.Instance.HierarchyProvider.Document_GetByteArrayAsync(itemUri));
            if (taskResult.IsFailure) throw taskResult.Exception;
            return taskResult.Result;
        }

        /// <summary>
        /// Builds a CF_HDROP block: a DROPFILES header whose pFiles offset equals its own size,
        /// with fWide 1, followed by UTF-16 paths each ending in a NUL and a final NUL closing the
        /// list.
        /// </summary>
        private STGMEDIUM getData_FileDrop(string name)
        {
            var df = new DROPFILES
            {
                pFiles = (uint)Marshal.SizeOf(typeof(DROPFILES)),
                fWide = 1
            };

            byte[] dummy = new byte[0];

            using (var ms = new MemoryStream())
            {
                // Every item must have a local path before it can be listed, so remote items are
                // downloaded first.
                DownloadAllFiles();
                foreach (var item in m_SelectedItems)
                {
                    var buff = System.Text.Encoding.Unicode.GetBytes(item.Path);
                    ms.Write(buff, 0, buff.Length);
                    // Example: paths "a" and "b" become a,00,00,b,00,00 after their two-byte
                    // characters, plus the closing 00,00, giving 10 bytes in total.
                    ms.WriteByte(0);
                    ms.WriteByte(0);
                }
                ms.WriteByte(0);
                ms.WriteByte(0);
                dummy = ms.ToArray();
            }

            var dfsize = Marshal.SizeOf(typeof(DROPFILES));
            // Header and path list share one allocation, and the list starts exactly at the pFiles
            // offset.
            var ptr = Marshal.AllocHGlobal(dfsize + dummy.Length);
            Marshal.StructureToPtr(df, ptr, false);
            Marshal.Copy(dummy, 0, ptr + dfsize, dummy.Length);

            var medium = new STGMEDIUM()
            {
                tymed = TYMED.TYMED_HGLOBAL,
                unionmember = ptr,
            };

            return medium;
        }

        /// <summary>
        /// Downloads every item without a path into one DragDrop folder per object and stores the
        /// resulting path on the item. A missing ItemUri throws, an empty file name only logs a
        /// warning, and a failed download logs and throws, while items finished earlier keep their
        /// paths.
        /// </summary>
        private void DownloadAllFiles()
        {
            foreach (var x in m_SelectedItems)
            {
                if (string.IsNullOrEmpty(x.Path))
                {
                    if (string.IsNullOrEmpty(tempDir))
                    {
                        // tempDir is set only once, so repeated FileDrop requests download into
                        // the same folder.
                        tempDir = System.IO.Path.Combine(TempFileManagers.GlobalTempFileManager.Instance.TempPath, "DragDrop" + Guid.NewGuid().ToString("N"));
                    }
                    Directory.CreateDirectory(tempDir);
                    var itemUri = x.GetItemUriText();
                    string path = PathHelper.BuildPath(tempDir, x.FileName);
                    if (string.IsNullOrWhiteSpace(itemUri))
                    {
                        _log.Error("Downloading to path {Path} not possible: No ItemURI specified! SelectedItem={Item}", path, x);
                        throw new InvalidOperationException($"Downloading to path {path} not possible: No ItemURI specified! SelectedItem={x}");
                    }
                    if (string.IsNullOrEmpty(x.FileName))
                    {
                        _log.Warning("Downloading {ItemUri} to path {Path} might fail: No FileName was specified!", x.ItemUri, path);
                    }

                    HierarchyProviderResult<string> taskResult =
                        AsyncHelpers.RunSync(() => Services.HierarchyProviderService.Instance.HierarchyProvider.Document_DownloadAsync(x.GetItemUriText(), path));
                    if (taskResult.IsFailure)
                    {
                        _log.Error("Downloading {ItemUri} was not possible. SelectedItem={Item}", itemUri, x);
                        throw taskResult.Exception;
                    }
                    // The provider may return a different path than the one requested, and the
                    // returned one is used.
                    path = taskResult.Result;

                    x.SetPath(path);
                    AddTempFile(path);
                }
            }
        }

        /// <summary>
        /// Lists the inner object's formats, which include the constructor's placeholders for the
        /// formats that GetData builds.
        /// </summary>
        public override IEnumFORMATETC EnumFormatEtc(DATADIR direction)
        {
            return iDataObject.EnumFormatEtc(direction);
        }

        /// <summary>
        /// Answers from the inner object, so a format counts as available only if it, or its
        /// placeholder, is stored there.
        /// </summary>
        public override int QueryGetData(ref FORMATETC formatetc)
        {
            return ((System.Runtime.InteropServices.ComTypes.IDataObject)dataObject).QueryGetData(ref formatetc);
        }

        /// <summary>
        /// Copies one item's content into a stream the caller supplies. Every other format or
        /// medium throws NotSupportedException.
        /// </summary>
        public override void GetDataHere(ref FORMATETC formatetc, ref STGMEDIUM medium)
        {
            var formatName = DataFormats.GetDataFormat(formatetc.cfFormat).Name;
            if (formatName == "FileContents")
            {
                if (formatetc.lindex == -1)
                {
                    Marshal.ThrowExceptionForHR(-2147221399);
                }

                if (formatetc.tymed.HasFlag(TYMED.TYMED_ISTREAM))
                {
                    Stream stream = null;
                    if (m_SelectedItems[formatetc.lindex].HasPath())
                    {
                        stream = new FileStream(m_SelectedItems[formatetc.lindex].Path, FileMode.Open, FileAccess.Read);
                    }
                    else
                    {
                        var itemUri = m_SelectedItems[formatetc.lindex].ItemUri;
                        stream = AsyncHelpers.RunSync(() => Services.HierarchyProviderService.Instance.HierarchyProvider.Document_DownloadRemoteStreamAsync(itemUri)).Result;
                    }
                    // The local file or downloaded stream is disposed after the copy; the caller's
                    // stream stays open.
                    using (stream)
                    {
                        System.Runtime.InteropServices.ComTypes.IStream istream = (System.Runtime.InteropServices.ComTypes.IStream)Marshal.GetObjectForIUnknown(medium.unionmember);
                        CopyStream(stream, istream);
                    }
                    return;
                }
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// A Performed DropEffect from the target triggers OperationFinished once. The medium is
        /// then stored in the inner object as for any other format.
        /// </summary>
        public override void SetData(ref FORMATETC formatIn, ref STGMEDIUM medium, bool release)
        {
            var formatName = DataFormats.GetDataFormat(formatIn.cfFormat).Name;
            try
            {
                if (formatName == "Performed DropEffect" && OperationFinished != null)
                {
                    int effect = ReadIntegerHGlobal(medium);
                    OperationFinished((DragDropEffects)effect);
                    OperationFinished = null;
                }
                ((System.Runtime.InteropServices.ComTypes.IDataObject)dataObject).SetData(ref formatIn, ref medium, release);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion Public Methods

        #region IDataObjectAsyncCapability Members

        /// <summary>
        /// Each async capability member returns 0, the S_OK code.
        /// </summary>
        uint IDataObjectAsyncCapability.SetAsyncMode(bool fDoOpAsync)
        {
            AsyncMode = fDoOpAsync;
            return 0;
        }

        uint IDataObjectAsyncCapability.GetAsyncMode(out bool fIsOpAsync)
        {
            fIsOpAsync = AsyncMode;
            return 0;
        }

        /// <summary>
        /// Marks the start of an async drop, which InOperation reports.
        /// </summary>
        uint IDataObjectAsyncCapability.StartOperation(IBindCtx reserved)
        {
            InAsyncOp = true;
            return 0;
        }

        uint IDataObjectAsyncCapability.InOperation(out bool fInAsyncOp)
        {
            fInAsyncOp = InAsyncOp;
            return 0;
        }

        /// <summary>
        /// Only a successful result reports the effect. The inner WPF SetData used here does not
        /// pass through this class's SetData override, so the callback is not called again.
        /// </summary>
        uint IDataObjectAsyncCapability.EndOperation(int hResult, IBindCtx reserved, DragDropEffects dwEffects)
        {
            InAsyncOp = false;
            if (hResult == 0)    // S_OK
            {
                if (OperationFinished != null) { OperationFinished(dwEffects); }
                dataObject.SetData("Performed DropEffect", (int)dwEffects);

                OperationFinished = null;
            }

            return 0;
        }

        #endregion IDataObjectAsyncCapability Members

        #region Custom IDataObject Interface

        /// <summary>
        /// Advise handling for the explicit interface is delegated to the base class.
        /// </summary>
        int System.Runtime.InteropServices.ComTypes.IDataObject.DAdvise(ref FORMATETC pFormatetc, ADVF advf, IAdviseSink adviseSink, out int connection)
        {
            return base.DAdvise(ref pFormatetc, advf, adviseSink, out connection);
        }

        void System.Runtime.InteropServices.ComTypes.IDataObject.DUnadvise(int connection)
        {
            base.DUnadvise(connection);
        }

        int System.Runtime.InteropServices.ComTypes.IDataObject.EnumDAdvise(out IEnumSTATDATA enumAdvise)
        {
            return base.EnumDAdvise(out enumAdvise);
        }

        int System.Runtime.InteropServices.ComTypes.IDataObject.GetCanonicalFormatEtc(ref FORMATETC formatIn, out FORMATETC formatOut)
        {
            return base.GetCanonicalFormatEtc(ref formatIn, out formatOut);
        }

        #endregion Custom IDataObject Interface


        #region various classes

        /// <summary>
        /// Declares the IDropSource interface and the ole32 DoDragDrop entry point. PreserveSig
        /// passes the uint return values to the drag loop unchanged as HRESULTs.
        /// </summary>
        private class NativeMethods_Windows
        {
            [ComImport()]
            [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            [Guid("00000121-0000-0000-C000-000000000046")]
            public interface IDropSource
            {
                //   STDMETHOD(QueryContinueDrag)        (THIS_ BOOL fEscapePressed,DWORD grfKeyState) PURE;
                [PreserveSig]
                uint QueryContinueDrag(
                    [In, MarshalAs(UnmanagedType.Bool)] bool fEscapePressed,
                    [In, MarshalAs(UnmanagedType.U4)] DragDropKeyStates grfKeyState);

                //   STDMETHOD(GiveFeedback)             (THIS_ DWORD dwEffect) PURE;
                [PreserveSig]
                uint GiveFeedback([In, MarshalAs(UnmanagedType.U4)] DragDropEffects dwEffect);
            }

            /// <summary>
            /// Returns an HRESULT, and the final effect comes back through the out parameter.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "DoDragDrop")]
            public static extern int DoDragDrop(
                System.Runtime.InteropServices.ComTypes.IDataObject pDataObject,
                [MarshalAs(UnmanagedType.Interface)]
                                IDropSource pDropSource,
                [In, MarshalAs(UnmanagedType.U4)]
                                DragDropEffects dwOKEffect,
                [Out, MarshalAs(UnmanagedType.U4)]
                                out DragDropEffects pdwEffect);
        }

        /// <summary>
        /// A QueryContinueDrag callback sets Action to steer the drag; the other properties are
        /// filled in by DropSourceCallback.
        /// </summary>
        public class DataObjectExQueryContinueDragEventArgs
        {
            public DragAction Action { get; set; }

            public bool EscapePressed { get; internal set; }

            public DragDropKeyStates KeyState { get; internal set; }
        }

        /// <summary>
        /// Clearing UseDefaultCursors tells the loop that the callback has set the cursor itself.
        /// </summary>
        public class DataObjectExGiveFeedbackEventArgs
        {
            public DragDropEffects Effects { get; internal set; }

            public bool UseDefaultCursors { get; set; }
        }

        /// <summary>
        /// Adapts the two delegates to the native IDropSource interface and turns their results
        /// into the drag loop's return codes.
        /// </summary>
        private class DropSourceCallback : NativeMethods_Windows.IDropSource
        {
            private const uint DragDropSDrop = 0x40100;
            private const uint DragDropSCancel = 0x40101;
            private const uint DragDropSUseDefaultCursors = 0x40102;
            private Action<DataObjectExGiveFeedbackEventArgs> giveFeedbackFunc;
            private Action<DataObjectExQueryContinueDragEventArgs> queryContinueDragFunc;

            public DropSourceCallback(Action<DataObjectExGiveFeedbackEventArgs> giveFeedback, Action<DataObjectExQueryContinueDragEventArgs> queryContinueDrag)
            {
                // Null delegates are replaced by defaults, so the null checks in the interface
                // methods only matter if these fields change later.
                this.giveFeedbackFunc = giveFeedback ?? DefaultGiveFeedback;
                this.queryContinueDragFunc = queryContinueDrag ?? DefaultQueryContinueDrag;
            }

            private static void DefaultGiveFeedback(DataObjectExGiveFeedbackEventArgs arg)
            {
                arg.UseDefaultCursors = true;
            }

            /// <summary>
            /// Escape cancels, a held left button continues, and releasing it drops; other buttons
            /// do not keep the drag going.
            /// </summary>
            private static void DefaultQueryContinueDrag(DataObjectExQueryContinueDragEventArgs arg)
            {
                var mk = arg.KeyState;
                if (arg.EscapePressed)
                {
                    arg.Action = DragAction.Cancel;
                    return;
                }
                if (mk.HasFlag(DragDropKeyStates.LeftMouseButton))
                {
                    arg.Action = DragAction.Continue;
                    return;
                }
                arg.Action = DragAction.Drop;
            }

            /// <summary>
            /// Continue, and any unknown action, return 0. An exception in the callback returns its
            /// HResult, so the native loop ends with that failure code.
            /// </summary>
            public uint QueryContinueDrag(bool fEscapePressed, DragDropKeyStates grfKeyState)
            {
                try
                {
                    if (this.queryContinueDragFunc == null)
                        return 0;

                    // Action starts as Continue, so a callback that leaves it unset keeps the drag
                    // going.
                    var e = new DataObjectExQueryContinueDragEventArgs { Action = DragAction.Continue, EscapePressed = fEscapePressed, KeyState = grfKeyState };
                    queryContinueDragFunc(e);
                    switch (e.Action)
                    {
                        case DragAction.Continue:
                            return 0;

                        case DragAction.Cancel:
                            return DragDropSCancel;

                        case DragAction.Drop:
                            return DragDropSDrop;

                        default:
                            return 0;
                    }
                }
                catch (Exception ex)
                {
                    return (uint)(ex.HResult);
                }
            }

            /// <summary>
            /// UseDefaultCursors starts true, so unless the callback clears it, the loop draws its
            /// standard cursors; 0 means the callback has set the cursor itself.
            /// </summary>
            public uint GiveFeedback([In, MarshalAs(UnmanagedType.U4)] DragDropEffects dwEffect)
            {
                try
                {
                    if (this.giveFeedbackFunc == null)
                        return DragDropSUseDefaultCursors;
                    var e = new DataObjectExGiveFeedbackEventArgs { Effects = dwEffect, UseDefaultCursors = true };
                    this.giveFeedbackFunc(e);
                    if (e.UseDefaultCursors)
                        return DragDropSUseDefaultCursors;
                    return 0;
                }
                catch (Exception ex)
                {
                    return (uint)ex.HResult;
                }
            }
        }

        #endregion various classes
    }
}
