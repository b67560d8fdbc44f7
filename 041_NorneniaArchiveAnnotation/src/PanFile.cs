/*
 * Reads and writes a compound-file container of annotations. On load, the raw bytes come from a
 * path or a stream and are kept in memory. LoadFromMemory then pairs the type entries in the
 * master stream with the numbered streams "1", "2" and so on, and LoadAnnotations turns each pair
 * into a typed item in the annotation list. Save runs the same layout in reverse: it writes the
 * master header, writes each item that is not marked Deleted into the next numbered stream, and
 * saves the whole container to a file or stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using OleCompoundFileStorage;

namespace Nornenia.Archive.Annotation
{
    public class PanFile
    {
        /// <summary>
        /// Used only by the catch in LoadFromMemory, so a load failure is logged rather than
        /// thrown.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Raw container bytes, filled by the path and stream constructors and read once by
        /// LoadFromMemory. It stays null when the path is missing and in the AnnotationList
        /// constructor.
        /// </summary>
        private byte[] inMemoryFileImage;
        /// <summary>
        /// Created before any loading starts, because LoadAnnotations adds into its Annotations
        /// collection rather than replacing it.
        /// </summary>
        private AnnotationList _annotationList;

        public AnnotationList Annos { get { return _annotationList; } }

        //*************************************************************************
        /// <summary>
        /// label PanFile_CTOR
        /// </summary>
        /// <param name="fileName"></param>
        //*************************************************************************
        public PanFile(string fileName)
        {
            _annotationList = new AnnotationList();
            // If the path is empty or missing, the image stays null. new MemoryStream(null) inside
            // LoadFromMemory then throws, the error is logged, and the object ends up with no
            // annotations instead of the constructor failing.
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                inMemoryFileImage = File.ReadAllBytes(fileName);
            }
            LoadAnnotations(LoadFromMemory());
        }

        public PanFile(Stream stream)
        {
            _annotationList = new AnnotationList();
            // The buffer is sized from Length before reading, so the stream must report its
            // length.
            inMemoryFileImage = new byte[stream.Length];
            // The stream is rewound only when it can seek; otherwise reading starts at the current
            // position.
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }
            int offset = 0;
            // Read may return fewer bytes than requested, so the loop keeps filling from offset. A
            // return of 0 means the data ended early, and the rest of the buffer stays zero.
            while (offset < stream.Length)
            {
                int read = stream.Read(inMemoryFileImage, offset, inMemoryFileImage.Length - offset);
                if (read <= 0)
                {
                    break;
                }
                offset += read;
            }
            LoadAnnotations(LoadFromMemory());
        }


        /// <summary>
        /// Reads nothing and leaves the image null; the given list is used as-is, which suits
        /// building an annotation list to pass to Save.
        /// </summary>
        public PanFile(AnnotationList annotationList)
        {
            _annotationList = annotationList;
        }

        /// <summary>
        /// Each entry's bytes are wrapped in a load-mode MfcArchive, and a new object of the class
        /// matching AnnoType reads its own fields from it. Exceptions from Serialize are not caught
        /// here, so they leave the constructor.
        /// </summary>
        private void LoadAnnotations(List<AnnoInfo> annos)
        {
            foreach (AnnoInfo item in annos)
            {
                using (MemoryStream ms = new MemoryStream(item.Data))
                {
                    MfcArchive sa = new MfcArchive(ms, ArchiveOp.load);
                    switch (item.AnnoType)
                    {
                        case AnnotationType.FLineItem:
                            PdiFLine fline = new PdiFLine();
                            fline.Serialize(sa);
                            fline.StreamName = item.StreamName;
                            _annotationList.Annotations.Add(fline);
                            break;
                        case AnnotationType.HiliteItem:
                            PdiHilite pdih = new PdiHilite();
                            pdih.Serialize(sa);
                            pdih.StreamName = item.StreamName;
                            _annotationList.Annotations.Add(pdih);
                            break;
                        case AnnotationType.LineItem:
                            PdiLine pdline = new PdiLine();
                            pdline.Serialize(sa);
                            pdline.StreamName = item.StreamName;
                            _annotationList.Annotations.Add(pdline);
                            break;
                        case AnnotationType.NoteInternItem:
                            PdiNoteIntern pdiNoteIntern = new PdiNoteIntern();
                            pdiNoteIntern.Serialize(sa);
                            pdiNoteIntern.StreamName = item.StreamName;
                            _annotationList.Annotations.Add(pdiNoteIntern);
                            break;
                        case AnnotationType.NoteItem:
                            PdiNote pdiNote = new PdiNote();
                            pdiNote.Serialize(sa);
                            pdiNote.StreamName = item.StreamName;
                            _annotationList.Annotations.Add(pdiNote);
                            break;
                        case AnnotationType.StampItem:
                            PdiStamp pdiStamp = new PdiStamp();
                            pdiStamp.Serialize(sa);
                            pdiStamp.StreamName = item.StreamName;
                            _annotationList.Annotations.Add(pdiStamp);
                            break;
                        case AnnotationType.StickyNoteItem:
                            PdiSNote pdiSNote = new PdiSNote();
                            pdiSNote.Serialize(sa);
                            pdiSNote.StreamName = item.StreamName;
                            _annotationList.Annotations.Add(pdiSNote);
                            break;
                        case AnnotationType.TextNoteItem:
                            PdiText pdiText = new PdiText();
                            pdiText.Serialize(sa);
                            pdiText.StreamName = item.StreamName;
                            _annotationList.Annotations.Add(pdiText);
                            break;
                        case AnnotationType.TypedTextItem:
                            PdiTypedText pdiTT = new PdiTypedText();
                            pdiTT.Serialize(sa);
                            pdiTT.StreamName = item.StreamName;
                            _annotationList.Annotations.Add(pdiTT);
                            break;
                        // WatermarkItem entries, like any type without a case, are skipped. They
                        // never reach the list, so a later Save does not write them back.
                        case AnnotationType.WatermarkItem:
                            break;
                    } // switch
                } // using
            } // foreach
        } // LoadAnnotations

        /// <summary>
        /// Expected layout: storage "RootStorage" holds "NorneniaMasterDocument" (Int32 version,
        /// Int32 count, Int16 count, then one Int32 type per item) plus one stream per item named
        /// by its 1-based position. This matches what Save writes.
        /// </summary>
        private List<AnnoInfo> LoadFromMemory()
        {
            List<AnnoInfo> result = new List<AnnoInfo>();
            CompoundFile cf = null;
            try
            {
                cf = new CompoundFile(new MemoryStream(inMemoryFileImage));

                CFStorage RootStorage = cf.RootStorage;
                CFStorage rStorage = RootStorage.GetStorage("RootStorage");
                CFStream master = rStorage.GetStream("NorneniaMasterDocument");
                MemoryStream ms = new MemoryStream(master.GetData());
                BinaryReader br = new BinaryReader(ms);
                int numAnnos = 0;
                // numAnnos, the 32-bit count, drives both loops; the version and the 16-bit count
                // are read only to move past them.
                int version = br.ReadInt32();
                numAnnos = br.ReadInt32();
                Int16 iNumAnnos = br.ReadInt16();
                for (int i = 0; i < numAnnos; i++)
                {
                    int annoType = br.ReadInt32();
                    // Data and StreamName stay null until the second loop; if it fails partway,
                    // later entries keep null Data and are dropped in the catch below.
                    result.Add(new AnnoInfo() { AnnoType = (AnnotationType)annoType });
                }
                for (int i = 0; i < numAnnos; i++)
                {
                    // Stream names are 1-based, so the type at index 0 pairs with stream "1", the
                    // same numbering AddAnno uses.
                    string sn = (i + 1).ToString();
                    CFStream stream = rStorage.GetStream(sn);
                    using (MemoryStream sms = new MemoryStream(stream.GetData()))
                    {
                        result[i].Data = sms.ToArray();
                        result[i].StreamName = sn;
                    }
                }
            }
            catch (Exception e)
            {
                // If the failure happens before the second loop, every entry still has null Data,
                // so the returned list is empty.
                log.Error(e);
                result.RemoveAll(a => a.Data == null);
            }
            return result;
        }

        /// <summary>
        /// Serializes one item into a new stream under the storage and returns the advanced
        /// counter, which the caller must pass back in so the next name follows on.
        /// </summary>
        private static int AddAnno(
            CFStorage rootStorage, // IN
            int itemCounter,
            IMfcArchiveSerialization anno) // IN
        {
            CFStorage annoStorage = rootStorage;
            // Pre-increment: a counter of 0 creates stream "1", and the next call receives 1 and
            // creates "2".
            CFStream cfAnno = annoStorage.AddStream((++itemCounter).ToString());
            MemoryStream ms = new MemoryStream();
            MfcArchive sa = new MfcArchive(ms, ArchiveOp.store);
            anno.Serialize(sa);
            cfAnno.SetData(ms.ToArray());
            return itemCounter;
        }

        /// <summary>
        /// FileMode.CreateNew throws IOException when the file already exists, so this overload
        /// never overwrites a file.
        /// </summary>
        public void Save(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, global::System.IO.FileMode.CreateNew, global::System.IO.FileAccess.Write))
            {
                Save(fs);
                fs.Flush();
                fs.Close();
            }
        }

        public void Save(Stream stream)
        {
            CompoundFile cf = new CompoundFile();
            CFStorage RootStorage = cf.RootStorage;
            CFStorage rStorage = RootStorage.AddStorage("RootStorage");
            CFStream master = rStorage.AddStream("NorneniaMasterDocument");
            int itemCounter = 0;
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                // The count is taken before writing so the header matches the number of type
                // entries the loop writes; both use the same Deleted filter. Example: three items,
                // one Deleted, gives a count of 2 and streams "1" and "2".
                int savedCount = _annotationList.Annotations.Count(a => a.Action != PdItem.AnnotationActionFlag.Deleted);
                bw.Write(1); // version
                bw.Write(savedCount);
                // Convert.ToInt16 throws OverflowException for counts above 32767, which stops the
                // save before cf.Save runs.
                bw.Write(Convert.ToInt16(savedCount));
                foreach (IMfcArchiveSerialization anno in _annotationList.Annotations)
                {
                    // The as cast yields null for an entry that is not a PdItem.
                    PdItem pdItem = anno as PdItem;
                    if (pdItem.Action != PdItem.AnnotationActionFlag.Deleted)
                    {
                        // Type entries are written in the same order as stream numbering, so the
                        // loader pairs the i-th type with stream i+1.
                        bw.Write((int)pdItem.ItemType);
                        itemCounter = AddAnno(rStorage, itemCounter, anno);
                    }
                }
                // The master data is set only after the loop, because the type list is complete
                // only then.
                master.SetData(ms.ToArray());
                cf.Save(stream);
            }
        }

        /// <summary>
        /// Holds one entry while loading: its type from the master stream, then the bytes and name
        /// of its numbered stream.
        /// </summary>
        private class AnnoInfo
        {
            public AnnotationType AnnoType { get; set; }

            public byte[] Data { get; set; }

            public string StreamName { get; set; }
        }
    }
}
