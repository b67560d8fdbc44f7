using System;
using System.IO;

namespace Nornenia.Archive
{
    /// <summary>A file read from the archive: its stream, MD5 and size. Disposing closes the stream.</summary>
    public struct FileOut : IDisposable
    {
        public FileOut(Stream file, Md5Value md5, long fileSize)
        {
            File = file;
            Md5 = md5;
            FileSize = fileSize;
        }

        public Stream File { get; set; }
        public Md5Value Md5 { get; set; }
        public long FileSize { get; set; }
        public string FileName { get; set; }

        /// <summary>The known size, else the length of a seekable stream, else -1.</summary>
        public long GetSize()
        {
            if (FileSize > 0 || File == null)
                return FileSize;
            return File.CanSeek ? File.Length : -1;
        }

        public void Dispose()
        {
            File?.Dispose();
            File = null;
        }
    }
}
