/*
 * Holds the annotations of one document as a list of PdItem objects. The XmlInclude attributes let
 * an XML serializer write and read the derived item kinds inside that list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Nornenia.Archive.Annotation
{
    [Serializable]
    [XmlInclude(typeof(PdiNoteIntern))]
    [XmlInclude(typeof(PdiStamp))]
    [XmlInclude(typeof(PdiFLine))]
    [XmlInclude(typeof(PdiHilite))]
    [XmlInclude(typeof(PdiSNote))]
    [XmlInclude(typeof(PdItem))]
    [XmlInclude(typeof(PdiLine))]
    [XmlInclude(typeof(PdiNote))]
    [XmlInclude(typeof(PdiText))]
    [XmlInclude(typeof(PdiTypedText))]
    public class AnnotationList
    {
        public List <PdItem > Annotations { get; set; }

        public AnnotationList()
        {
            Annotations = new List<PdItem>();
        }

        public AnnotationList(List<PdItem> items)
        {
            // The caller's list object is kept as it is, so changes through either reference are
            // seen by both. The array form below copies the items into a new list instead.
            Annotations = items;
        }

        public AnnotationList(PdItem[] items)
        {
            Annotations = new List<PdItem>(items);
        }
    }
}
