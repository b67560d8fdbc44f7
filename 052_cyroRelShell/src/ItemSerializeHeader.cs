using System;
using System.IO;

namespace cyroRel.Shell
{
	public class ItemSerializeHeader
	{
		/// <summary>
		/// Sentinel stored in place of a null or empty string, so an empty string is read back as
		/// the caller's defaultValue, which is null when none is given.
		/// </summary>
		private const string NoValue = "<!>";

		public ItemType TypeOfItem { get; private set; }
		public byte Version { get; private set; }

		public static string ReadString(BinaryReader reader, string defaultValue = null)
		{
			string value = reader.ReadString();
			// Ordinal match, so only the exact sentinel is replaced, and a stored value that
			// really is "<!>" also comes back as defaultValue.
			return (String.Equals(value, NoValue, StringComparison.Ordinal)) ? defaultValue : value;
		}

		public static void WriteString(BinaryWriter writer, string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				writer.Write(NoValue);
				return;
			}

			writer.Write(value);
		}

		public static void WriteHeader(BinaryWriter writer, IcyroRelNSEItem item)
		{
			// The type is written as 16 bits before the version, so ReadHeader must read an Int16
			// and then a byte, in that order.
			writer.Write((short)item.TypeOfItem);
			writer.Write(item.SerializeVersion);
		}

		public static ItemSerializeHeader ReadHeader(BinaryReader reader)
		{
			var header = new ItemSerializeHeader();

			header.TypeOfItem = (ItemType)reader.ReadInt16();
			// WriteHeader always writes the version byte, whatever the type.
			header.Version = reader.ReadByte();
			return header;
		}

		public override string ToString()
		{
			return string.Format("Type: {0},Version: {1}", TypeOfItem, Version);
		}
	}
}
