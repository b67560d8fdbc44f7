/*
 * Base class of every annotation kind. It holds the fields all kinds share and reads or writes
 * them as the first block of each item's archive record, ahead of the subclass fields.
 */
using System;
using System.Xml.Serialization;

namespace Nornenia.Archive.Annotation
{
    [Serializable]
    [XmlInclude(typeof(PdiNoteIntern))]
    [XmlInclude(typeof(PdiSNote))]
    [XmlInclude(typeof(PdiStamp))]
    [XmlInclude(typeof(PdItem))]
    [XmlInclude(typeof(PdiNote))]
    [XmlInclude(typeof(PdiText))]
    [XmlInclude(typeof(PdiTypedText))]
    [XmlInclude(typeof(PdiHilite))]
    [XmlInclude(typeof(PdiFLine))]
    [XmlInclude(typeof(PdiLine))]
    public class PdItem : IMfcArchiveSerialization
    {
        /// <summary>
        /// Edit state of an item; PanFile.Save leaves out items marked Deleted.
        /// </summary>
        public enum AnnotationActionFlag
        {
            None = 0,
            Modified,
            Deleted,
            New
        };

        public AnnotationActionFlag Action { get; set; }
        public String StreamName { get; set; }

        /// <summary>
        /// Excluded from XML, so an item built from XML takes the constructor's value 2 and is
        /// stored with PageNumber.
        /// </summary>
        [XmlIgnore]
        public int ItemVersion { get; set; }
        public AnnotationType ItemType { get; set; }
        public String ItemCaption { get; set; }
        public String ItemName { get; set; }
        public int ProcId { get; set; }
        public double ScaleCorrection { get; set; }
        public int PageNumber { get; set; }

        public PdItem()
        {
            ItemVersion = 2;
            ScaleCorrection = 1.0;
        }

        /// <summary>
        /// label PdItem_Serialize
        /// </summary>
        public virtual void Serialize(MfcArchive ar)
        {
            // Store and load must handle the same fields in the same order. Subclasses call this
            // first, so the base block always leads the record.
            if (ar.IsStoring())
            {
                // An empty caption is replaced on this object by a new GUID string before writing,
                // so every stored record has a caption. Loading below does the same.
                if (string.IsNullOrEmpty(ItemCaption))
                {
                    ItemCaption = System.Guid.NewGuid().ToString();
                }
                ar.Write(ItemVersion);
                ar.Write((int)ItemType);
                ar.Write(ItemCaption);
                ar.Write(ItemName);
                ar.Write(ProcId);
                ar.Write(ScaleCorrection);
                // PageNumber exists only from item version 2 on; a version-1 record read below
                // gets page 0.
                if (ItemVersion >= 2)
                {
                    ar.Write(PageNumber);
                }
            }
            else
            {
                ItemVersion = ar.ReadInt32();
                ItemType = (AnnotationType)ar.ReadInt32();
                ItemCaption = ar.ReadString();
                if (string.IsNullOrEmpty(ItemCaption))
                {
                    ItemCaption = System.Guid.NewGuid().ToString();
                }
                ItemName = ar.ReadString();
                ProcId = ar.ReadInt32();
                ScaleCorrection = ar.ReadDouble();
                if (ItemVersion >= 2)
                {
                    PageNumber = ar.ReadInt32();
                }
                else
                {
                    PageNumber = 0;
                }
            }
        }
    } // PdItem
} // Namespace
