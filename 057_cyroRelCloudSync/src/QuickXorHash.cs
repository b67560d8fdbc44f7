using System;
using System.Security.Cryptography;

namespace cyroRel.CloudSync
{
    /// <summary>
    /// OneDrive's QuickXorHash (the hash Graph reports in File.Hashes.QuickXorHash): a 160-bit
    /// XOR of the bytes, each shifted 11 bits further than the last, with the length XOR-ed
    /// into the last 64 bits, after the published algorithm. BackgroundSyncService.DownloadFile
    /// compares it, base64, with the server's value.
    /// </summary>
    public class QuickXorHash : HashAlgorithm
    {
        private const int BitsInLastCell = 32;
        private const byte Shift = 11;
        private const int WidthInBits = 160;

        private ulong[] data;
        private long lengthSoFar;
        private int shiftSoFar;

        public QuickXorHash()
        {
            HashSizeValue = WidthInBits;
            Initialize();
        }

        public override void Initialize()
        {
            data = new ulong[(WidthInBits - 1) / 64 + 1];
            shiftSoFar = 0;
            lengthSoFar = 0;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            int currentShift = shiftSoFar;

            // The bitvector where the next byte goes and the bit offset in it.
            int vectorArrayIndex = currentShift / 64;
            int vectorOffset = currentShift % 64;
            int iterations = Math.Min(cbSize, WidthInBits);

            for (int i = 0; i < iterations; i++)
            {
                bool isLastCell = vectorArrayIndex == data.Length - 1;
                int bitsInVectorCell = isLastCell ? BitsInLastCell : 64;

                // Every WidthInBits-th byte lands at the same bit position.
                if (vectorOffset <= bitsInVectorCell - 8)
                {
                    for (int j = ibStart + i; j < cbSize + ibStart; j += WidthInBits)
                    {
                        data[vectorArrayIndex] ^= (ulong)array[j] << vectorOffset;
                    }
                }
                else
                {
                    int index1 = vectorArrayIndex;
                    int index2 = isLastCell ? 0 : (vectorArrayIndex + 1);
                    byte low = (byte)(bitsInVectorCell - vectorOffset);

                    byte xoredByte = 0;
                    for (int j = ibStart + i; j < cbSize + ibStart; j += WidthInBits)
                    {
                        xoredByte ^= array[j];
                    }

                    data[index1] ^= (ulong)xoredByte << vectorOffset;
                    data[index2] ^= (ulong)xoredByte >> low;
                }

                vectorOffset += Shift;
                while (vectorOffset >= bitsInVectorCell)
                {
                    vectorArrayIndex = isLastCell ? 0 : vectorArrayIndex + 1;
                    vectorOffset -= bitsInVectorCell;
                }
            }

            // Where the next call starts.
            shiftSoFar = (int)((shiftSoFar + Shift * (cbSize % WidthInBits)) % WidthInBits);
            lengthSoFar += cbSize;
        }

        protected override byte[] HashFinal()
        {
            // The cells go out little-endian; the last cell gives only its low bytes.
            byte[] rgb = new byte[(WidthInBits - 1) / 8 + 1];
            for (int i = 0; i < data.Length - 1; i++)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(data[i]), 0, rgb, i * 8, 8);
            }

            Buffer.BlockCopy(BitConverter.GetBytes(data[data.Length - 1]), 0, rgb, (data.Length - 1) * 8, rgb.Length - (data.Length - 1) * 8);

            // The length goes into the last 64 bits.
            byte[] lengthBytes = BitConverter.GetBytes(lengthSoFar);
            for (int i = 0; i < lengthBytes.Length; i++)
            {
                rgb[WidthInBits / 8 - lengthBytes.Length + i] ^= lengthBytes[i];
            }

            return rgb;
        }
    }
}
