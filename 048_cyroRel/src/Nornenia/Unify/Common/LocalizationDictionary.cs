/*
 * Lets XmlSerializer read and write a culture-to-text dictionary: ReadXml replaces the contents
 * from the Localization child elements, and WriteXml emits one Localization element per entry
 * inside the wrapper element the serializer writes.
 */
using System.Xml;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Culture name to text, readable by XmlSerializer (a plain Dictionary is not):
    /// &lt;Localizations&gt;&lt;Localization Culture="de"&gt;text&lt;/Localization&gt;...&lt;/Localizations&gt;.
    /// </summary>
    [Serializable]
    public class LocalizationDictionary : Dictionary<string, string>, System.Xml.Serialization.IXmlSerializable
    {
        System.Xml.Schema.XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema() => null;

        void System.Xml.Serialization.IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Reading replaces the earlier entries rather than merging with them.
            Clear();
            // A self-closing wrapper has no end tag, so one Read consumes it; ReadStartElement
            // followed by ReadEndElement would fail on it.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                if (reader.LocalName == "Localization")
                {
                    // A missing Culture attribute files the text under the empty key, and a
                    // repeated culture keeps its last text.
                    var culture = reader.GetAttribute("Culture") ?? string.Empty;
                    this[culture] = reader.ReadElementContentAsString();
                }
                else
                {
                    // Unknown child elements are skipped so the loop still advances.
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        void System.Xml.Serialization.IXmlSerializable.WriteXml(XmlWriter writer)
        {
            foreach (var pair in this)
            {
                writer.WriteStartElement("Localization");
                writer.WriteAttributeString("Culture", pair.Key);
                // A null text is written empty and reads back as an empty string.
                writer.WriteString(pair.Value ?? string.Empty);
                writer.WriteEndElement();
            }
        }
    }
}
