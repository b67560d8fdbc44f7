/*
 * Holds a format's stored layout as bytes. The Layout property converts it to and from a string
 * through the GetString and GetBytes helpers on every get and set.
 */
using cyroRel.Utils;
using System;
using System.Xml.Serialization;

namespace Nornenia.Unify.Common
{
    public class ElementFormatLayout
    {
        public int FormatId { get; set; }

        public byte[] LayoutData { get; set; }
        public string Layout
        {
            get => LayoutData.GetString();
            set => LayoutData = value.GetBytes();
        }

        public DateTime LastModifiedDate { get; set; }

        public override string ToString()
        {
            return $"{nameof(ElementFormatLayout)}: FormatId='{FormatId}', LastModifiedDate='{LastModifiedDate}'";
        }
    }
}
