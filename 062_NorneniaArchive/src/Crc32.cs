using System;

namespace Nornenia.Archive
{
    /// <summary>CRC-32 (IEEE 802.3, as zip uses it) of a stored file; held in FileID.OtherID next to the HSM id.</summary>
    [Serializable]
    public class Crc32
    {
        private static readonly uint[] Table = BuildTable();

        public Crc32()
        {
        }

        public Crc32(uint crc)
        {
            Crc = crc;
        }

        public uint Crc { get; set; }

        public override string ToString() => Crc.ToString("X8");

        public override bool Equals(object obj) => obj is Crc32 other && other.Crc == Crc;

        public override int GetHashCode() => (int)Crc;

        /// <summary>Continues a running CRC (start with 0) over count bytes.</summary>
        public static uint Update(uint crc, byte[] buffer, int offset, int count)
        {
            uint c = ~crc;
            for (int i = offset; i < offset + count; i++)
                c = Table[(c ^ buffer[i]) & 0xFF] ^ (c >> 8);
            return ~c;
        }

        private static uint[] BuildTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }
}
