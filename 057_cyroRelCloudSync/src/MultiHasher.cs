/*
 * Feeds the same byte stream into two hash algorithms at once, so a stream can be copied and
 * hashed in one pass. Callers push data through TransformBlock, finish with TransformFinalBlock,
 * and only then read the Hash properties. CopyStream runs this whole sequence itself.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace cyroRel.CloudSync
{
   class MultiHasher : IDisposable
   {
      HashAlgorithm hash1;
      HashAlgorithm hash2;

      public MultiHasher(HashAlgorithm h1, HashAlgorithm h2)
      {
         hash1 = h1;
         hash2 = h2;
      }

      /// <summary>
      /// Disposing also disposes both algorithms passed to the constructor; after this, every other
      /// member fails on the nulled fields.
      /// </summary>
      public void Dispose()
      {
         if (hash1 != null)
         {
            hash1.Dispose();
            hash1 = null;
         }

         if (hash2 != null)
         {
            hash2.Dispose();
            hash2 = null;
         }
      }

      public void TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
      {
         // CopyStream passes the input buffer as the output buffer, so the data is left unchanged.
         hash1.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
         hash2.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      }

      public void TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
      {
         hash1.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
         hash2.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
      }

      public string Hash1AsHex => BinaryToHex(hash1.Hash);
      public string Hash2AsHex => BinaryToHex(hash2.Hash);

      public byte[] Hash1AsBinary => hash1.Hash;
      public byte[] Hash2AsBinary => hash2.Hash;

      public string Hash1AsBase64 => Convert.ToBase64String(hash1.Hash);
      public string Hash2AsBase64 => Convert.ToBase64String(hash2.Hash);

      /// <summary>
      /// Writes each byte as two uppercase hex digits, e.g. {0x0A, 0xFF} becomes "0AFF".
      /// </summary>
      public static string BinaryToHex(byte[] data)
      {
         var sb = new StringBuilder(data.Length * 2);
         foreach (byte b in data)
         {
            sb.Append(b.ToString("X2"));
         }

         return sb.ToString();
      }

      public long CopyStream(Stream source, Stream target)
      {
         byte[] buffer = new byte[32768];
         int readCount;
         Int64 total = 0;
         // The loop stops after a read returns 0; that last pass writes and hashes zero bytes.
         do
         {
            readCount = source.Read(buffer, 0, buffer.Length);
            total += readCount;
            target.Write(buffer, 0, readCount);
            TransformBlock(buffer, 0, readCount, buffer, 0);
         }
         while (readCount > 0);
         // An empty final block completes both hashes, after which the Hash properties return
         // values; the result is the total number of bytes copied.
         TransformFinalBlock(buffer, 0, 0);

         return total;
      }
   }
}
