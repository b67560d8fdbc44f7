/*
 * Serializes an item header, a 16-bit type code followed by its serialize version, and writes
 * strings with null or empty values replaced by a marker.
 */
using System.IO;

namespace cyroRel.Shell.Common
{
    public class ItemSerializeHeader
    {
        public ItemType TypeOfItem { get; private set; }
        public byte Version { get; private set; }

        /// <summary>
        /// Stands in for null or empty strings, and ReadString maps it back to the caller's
        /// defaultValue.
        /// </summary>
        private const string NoValue = "<!>";

        public static string ReadString(BinaryReader reader, string defaultValue = null)
        {
            var result = reader.ReadString();
            // Stored text that literally equals the marker also reads back as defaultValue.
            return string.Equals(result, NoValue) ? defaultValue : result;
        }

        public static void WriteString(BinaryWriter writer, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                writer.Write(NoValue);
            }
            else
            {
                writer.Write(value);
            }
        }

        public static void WriteHeader(BinaryWriter writer, IcyroRelNSEItem item)
        {
            // The type is written first as a short, so ReadHeader must read an Int16 before the
            // version.
            writer.Write((short)item.TypeOfItem);
            writer.Write(item.SerializeVersion);
        }

        public static ItemSerializeHeader ReadHeader(BinaryReader reader)
        {
            var result = new ItemSerializeHeader();
            result.TypeOfItem = (ItemType)reader.ReadInt16();
            // WriteHeader always writes the version byte, whatever the type.
            result.Version = reader.ReadByte();

            return result;
        }

        public override string ToString()
        {
            return $"Type: {TypeOfItem},Version: {Version}";
        }
    }
}
