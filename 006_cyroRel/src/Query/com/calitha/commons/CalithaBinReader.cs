/*
 * Extends BinaryReader with ReadUnicodeString, which reads little-endian 16-bit code units up to a
 * zero unit and returns them as a string, consuming the terminator.
 */
using System;
using System.Text;
using System.IO;

namespace Query.com.calitha.commons
{
    public class CalithaBinReader : BinaryReader
    {
        public CalithaBinReader(Stream input) : base(input)
        {
        }

        public CalithaBinReader(Stream input, Encoding encoding) : base(input, encoding)
        {
        }

        public String ReadUnicodeString()
        {
            StringBuilder datareader = new StringBuilder();
            // If the stream ends before a zero unit, ReadUInt16 throws EndOfStreamException.
            ushort value = ReadUInt16();
            while (value != 0)
            {
                datareader.Append((char)value);
                value = ReadUInt16();
            }
            return datareader.ToString();
        }
    }
    
}
