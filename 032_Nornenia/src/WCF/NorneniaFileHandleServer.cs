/*
 * Packs the server-side details behind a file handle (a cache file path, an optional archive
 * FileID and a creation time) into the opaque byte array carried by NorneniaFileHandle, and
 * unpacks them again. Create and Convert(NorneniaFileHandleServer) serialize through
 * ConvertToBinary; Convert(NorneniaFileHandle) reverses this through ConvertFromBinary, which must
 * read the fields in the same order they were written. The creation time's millisecond is written
 * again at the end and compared on reading as a consistency check.
 */
namespace Nornenia.WCF
{
    using Nornenia.Archive;
    using System;
    using System.IO;
    using System.Text;

    public class NorneniaFileHandleServer
    {
        private string _cacheFile;
        private FileID? _archFile;
        private DateTime _creationTime;

        public NorneniaFileHandleServer()
        {
            _creationTime = DateTime.Now;
        }

        public NorneniaFileHandleServer(string cacheFile)
        {
            _cacheFile = cacheFile;
            _creationTime = DateTime.Now;
        }

        public NorneniaFileHandleServer(string cacheFile, FileID archFile)
        {
            _cacheFile = cacheFile;
            _archFile = archFile;
            _creationTime = DateTime.Now;
        }

        /// <summary>
        /// Layout: Int64 creation time from ToBinary, length-prefixed UTF-8 cache path, Int32
        /// length of the FileID bytes followed by those bytes, then the Int32 millisecond of the
        /// creation time. CacheFile must not be null, since BinaryWriter cannot write a null
        /// string. The 350 is only the stream's starting capacity, and it grows as needed.
        /// </summary>
        private static byte[] ConvertToBinary(NorneniaFileHandleServer handle)
        {
            MemoryStream memoryStream = new MemoryStream(350);
            BinaryWriter writer = new BinaryWriter(memoryStream, Encoding.UTF8);
            writer.Write(handle.CreationTime.ToBinary());
            writer.Write(handle.CacheFile);

            if (handle.ArchFile.HasValue)
            {
                byte[] buffer = FileID.ConvertToBinary(handle.ArchFile.Value);
                writer.Write((int)buffer.Length);
                writer.Write(buffer);
            }
            else
            {
                // Writing an int 0 keeps the length slot the same size, so the reader sees 0 and
                // reads no FileID bytes.
                writer.Write(0);
            }

            writer.Write(handle.CreationTime.Millisecond);

            return memoryStream.ToArray();
        }

        public static NorneniaFileHandle Convert(NorneniaFileHandleServer handle)
        {
            byte[] data = ConvertToBinary(handle);

            return new NorneniaFileHandle() { Data = data };
        }

        /// <summary>
        /// Every failure, including a null or short buffer, bad FileID bytes and the millisecond
        /// mismatch itself, surfaces as the same ArgumentException. For example, a time written
        /// with millisecond 250 must be followed by the Int32 250.
        /// </summary>
        private static NorneniaFileHandleServer ConvertFromBinary(byte[] data)
        {
            try
            {
                BinaryReader reader = new BinaryReader(new MemoryStream(data, false), Encoding.UTF8);

                NorneniaFileHandleServer handle = new NorneniaFileHandleServer();

                handle.CreationTime = DateTime.FromBinary(reader.ReadInt64());
                handle.CacheFile = reader.ReadString();

                int len = reader.ReadInt32();

                // A zero or negative length means no archive file.
                if (len > 0)
                {
                    byte[] buffer = reader.ReadBytes(len);
                    handle.ArchFile = FileID.ConvertFromBinary(buffer);
                }
                else
                {
                    handle.ArchFile = null;
                }

                if (reader.ReadInt32() != handle.CreationTime.Millisecond)
                    throw new ArgumentException("Corrupted handle");

                return handle;
            }
            catch (Exception)
            {
                throw new ArgumentException("Corrupted handle");
            }
        }

        public static NorneniaFileHandleServer Convert(NorneniaFileHandle handle)
        {
            return ConvertFromBinary(handle.Data);
        }

        /// <summary>
        /// The constructor stamps the handle with the current local time before it is serialized.
        /// </summary>
        public static NorneniaFileHandle Create(string cacheFile)
        {
            return Convert(new NorneniaFileHandleServer(cacheFile));
        }

        public static NorneniaFileHandle Create(string cacheFile, FileID archFile)
        {
            return Convert(new NorneniaFileHandleServer(cacheFile, archFile));
        }

        public string CacheFile
        {
            get { return _cacheFile; }
            set { _cacheFile = value; }
        }

        public FileID? ArchFile
        {
            get { return _archFile; }
            set { _archFile = value; }
        }

        public DateTime CreationTime
        {
            get { return _creationTime; }
            set { _creationTime = value; }
        }

    }
}
