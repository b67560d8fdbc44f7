using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Nornenia.ArchiveFileAccess
{
    /// <summary>
    /// COM IStream over the .NET stream of a file to store, read once from the start by the HSM;
    /// with createCrc32 it computes the CRC-32 of the bytes read (Crc32() is null otherwise).
    /// </summary>
    internal class ISreamWrapper : IStream
    {
        private readonly Stream stream;
        private readonly string name;
        private readonly bool createCrc32;
        private uint crc;

        public ISreamWrapper(Stream stream, string name, bool createCrc32)
        {
            this.stream = stream;
            this.name = name;
            this.createCrc32 = createCrc32;
        }

        public Nornenia.Archive.Crc32 Crc32() => createCrc32 ? new Nornenia.Archive.Crc32(crc) : null;

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int read = stream.Read(pv, 0, cb);
            if (createCrc32)
                crc = Nornenia.Archive.Crc32.Update(crc, pv, 0, read);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, read);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long pos = stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, pos);
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new STATSTG
            {
                pwcsName = (grfStatFlag & 1) != 0 ? null : name,
                type = 2, // STGTY_STREAM
                cbSize = stream.CanSeek ? stream.Length : 0,
            };
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten) => throw new NotSupportedException();

        public void SetSize(long libNewSize) => throw new NotSupportedException();

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) => throw new NotSupportedException();

        public void Commit(int grfCommitFlags)
        {
        }

        public void Revert() => throw new NotSupportedException();

        public void LockRegion(long libOffset, long cb, int dwLockType) => throw new NotSupportedException();

        public void UnlockRegion(long libOffset, long cb, int dwLockType) => throw new NotSupportedException();

        public void Clone(out IStream ppstm) => throw new NotSupportedException();
    }
}
