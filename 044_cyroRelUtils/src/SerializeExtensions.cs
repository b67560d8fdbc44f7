/*
 * Serializes objects to XML strings and back with DataContractSerializer, using the given Encoding
 * to turn the written bytes into text and the text back into bytes. The short overloads build a
 * serializer for T, and the longer ones accept one already configured. The BOM helpers detect, add
 * or strip the encoding's preamble in its decoded string form.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace cyroRel.Utils
{
    /// <summary>Additional extension methods for serializing/deserializing.</summary>
    public static class SerializeExtensions
    {
        public static string DcsSerialize<T>(this Encoding encoding, T instance)
            => encoding.DcsSerialize(instance, new DataContractSerializer(typeof (T)));

        public static string DcsSerialize<T>(this Encoding encoding, T instance, DataContractSerializer dcs
            , bool compact = false)
        {
            if (encoding == null)
                throw new ArgumentNullException("encoding");

            if (dcs == null)
                throw new ArgumentNullException("dcs");

            using (var m = new MemoryStream())
            {
                // compact writes the XML with no indentation; otherwise each nested element is
                // indented by a single space.
                var xws = compact
                    ? new XmlWriterSettings {Encoding = encoding, Indent = false, IndentChars = ""}
                    : new XmlWriterSettings {Encoding = encoding, Indent = true, IndentChars = " "};

                // Disposing the writer flushes its buffered output into the stream, so the bytes
                // are read only after this block ends.
                using (var xw = XmlWriter.Create(m, xws))
                {
                    dcs.WriteObject(xw, instance);
                }
                return encoding.GetString(m.ToArray());
            }
        }


        public static T DcsDeserialize<T>(this Encoding encoding, string value)
            => encoding.DcsDeserialize<T>(value, new DataContractSerializer(typeof (T)));

        public static T DcsDeserialize<T>(this Encoding encoding, string value, DataContractSerializer dcs)
        {
            if (encoding == null)
                throw new ArgumentNullException(nameof(encoding));

            if (dcs == null)
                throw new ArgumentNullException(nameof(dcs));

            using (var m = new MemoryStream(encoding.GetBytes(value)))
            using (var xr = XmlReader.Create(m))
            {
                // The explicit cast throws InvalidCastException when the deserialized object is
                // not a T.
                return (T) dcs.ReadObject(xr);
            }
        }

        #region BOM && IndexOf

        public static bool HasBOM(this string stringWithBOM, Encoding encoding, out string byteOrderMark)
        {
            if (encoding == null) throw new ArgumentNullException(nameof(encoding));

            // The preamble is decoded to text, so for UTF-8 with a preamble it becomes the single
            // character U+FEFF. An encoding with no preamble gives an empty mark, and the method
            // then always returns false.
            byteOrderMark = encoding.GetString(encoding.GetPreamble());
            if (String.IsNullOrEmpty(stringWithBOM) || stringWithBOM.Length < byteOrderMark.Length || byteOrderMark.Length == 0)
                return false;

            return stringWithBOM.StartsWith(byteOrderMark, StringComparison.Ordinal);
        }

        public static string AddBOM(this string stringWithoutBOM, Encoding encoding)
        {
            // Prepends the mark only when it is absent. With an empty preamble, bom is "", so the
            // text comes back unchanged.
            return stringWithoutBOM.HasBOM(encoding, out string bom) ? stringWithoutBOM : bom + stringWithoutBOM;
        }

        public static string KickBOM(this string stringWithBOM, Encoding encoding)
        {
            // Removes exactly bom.Length characters from the start, and only when the mark is
            // present.
            return stringWithBOM.HasBOM(encoding, out string bom) ? stringWithBOM.Remove(0, bom.Length) : stringWithBOM;
        }

        #endregion
    }
}
