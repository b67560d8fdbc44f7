/*
 * Tests for the UTF-16 little-endian byte order mark FF FE, either at a stream's current position
 * or at the start of a named file.
 */
using System;
using System.IO;

namespace Query.com.calitha.commons
{
    public sealed class FileUtil
    {
        private FileUtil()
        {
        }

        public static bool IsUTF16LE(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            byte[] bom = new byte[2];
            // Reads up to two bytes and does not restore the position. A short read returns false.
            int readBytes = stream.Read(bom, 0, bom.Length);
            return readBytes == 2 && bom[0] == 0xFF && bom[1] == 0xFE;
        }

        public static bool IsUTF16LE(string filename)
        {
            // FileMode.Open throws if the file does not exist.
            FileStream file = new FileStream(filename, System.IO.FileMode.Open);
            bool result = IsUTF16LE(file);
            file.Close();
            return result;
        }
    }
    
}
