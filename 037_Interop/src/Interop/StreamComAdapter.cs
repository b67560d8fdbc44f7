/*
 * Adapts a managed Stream to the COM-style IByteStream interface, returning HRESULT codes instead
 * of throwing. Reading, seeking, statistics and Commit are forwarded to the inner stream. Locking,
 * cloning, copying, reverting, resizing and writing return E_NOTIMPL. A private position field
 * mirrors the inner stream's position: reads advance it, SeekPosition sets both, and SeekPosition
 * relies on it to skip seeks that would not move. CloseStream, also reached through
 * IDisposable.Dispose, closes and drops the inner stream.
 */
namespace Interop {
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    internal class StreamComAdapter : IByteStream, System.IDisposable {
        protected System.IO.Stream InnerStream;
        private long position;

        /// <summary>
        /// Leaves InnerStream null for a derived class to assign.
        /// </summary>
        protected StreamComAdapter() { position = 0; }

        public StreamComAdapter(System.IO.Stream stream) {
            position = 0;
            this.InnerStream = stream;
        }

        public int Duplicate(IntPtr clone)
            => NativeMethods.E_NOTIMPL;

        public int Commit(uint flags) {
            InnerStream.Flush();
            return 0;
        }

        public int CopyTo([MarshalAs(UnmanagedType.Interface), In] IByteStream target, ulong count, ref ulong bytesRead, ref ulong bytesWritten)
            => NativeMethods.E_NOTIMPL;

        protected static void ThrowFailure(string message) {
            ExternalException ee = new ExternalException(message, -2147467259);  // E_FAIL
            throw ee;
        }

        public int LockRange(ulong offset, ulong count, uint lockType)
            => NativeMethods.E_NOTIMPL;

        protected static void ThrowNotImplemented() {
            var ee = new ExternalException(ResourceStrings.GetString(6459), -2147467263);  // E_NOTIMPL
            throw ee;
        }

        // Reads fully from this stream into buffer
        public int ReadBytes(IntPtr buffer, uint count, ref uint bytesRead) {
            // Loops because a single Read may return fewer bytes than asked, and stops early only
            // when the inner stream returns 0. With count 100 and reads of 60 then 0, bytesRead
            // ends at 60 and the call still returns S_OK.
            bytesRead = 0;
            byte[] data = new byte[count];
            while (bytesRead < count) {
                int r = ReadBytes(data, (int)bytesRead, (int)(count - bytesRead));
                if (r == 0) break;
                bytesRead += (uint)r;
            }
            Marshal.Copy(data, 0, buffer, (int)bytesRead);
            return 0;
        }

        // Reads up to count bytes into buffer.
        public int ReadBytes(byte[] buffer, int offset, int count) {
            long read = InnerStream.Read(buffer, offset, count);
            position += read;
            return (int)read;
        }

        public int Revert() {
            return NativeMethods.E_NOTIMPL;
        }

        public unsafe int SeekPosition(long offset, int origin, ulong* newPosition) {
            try {
                switch (origin) {
                    case 0:  // STREAM_SEEK_SET
                        // Seeking to offset 0 while the mirrored position is already 0 leaves the
                        // inner stream untouched.
                        if (position != 0 || offset != 0) {
                            InnerStream.Position = offset;
                            position = offset;
                        }
                        break;
                    case 1:  // STREAM_SEEK_CUR
                        if (offset != 0) {
                            InnerStream.Position = position + offset;
                            position += offset;
                        }
                        break;
                    case 2:  // STREAM_SEEK_END
                        long pos = InnerStream.Length;
                        InnerStream.Position = pos + offset;
                        position = pos + offset;
                        break;
                }
                // The new position is written only when the caller passes a non-null pointer. Any
                // exception from the inner stream becomes E_FAIL. Because the inner position is
                // assigned first, a throwing assignment leaves the mirrored position unchanged.
                if (newPosition != (ulong*)0)
                    *newPosition = (ulong)position;
                return 0;
            } catch {
                return -2147467259;  // E_FAIL
            }
        }

        public int SetLength(ulong newSize) {
            return NativeMethods.E_NOTIMPL;
        }

        /// <summary>
        /// The flags argument is ignored, and the size comes from the inner stream's Length.
        /// </summary>
        public unsafe int GetStatistics(ChunkHeader* statistics, uint flags) {
            (*statistics).Type = 2;
            (*statistics).Size = (ulong)InnerStream.Length;
            (*statistics).LocksSupported = 2;
            return 0;
        }

        public int UnlockRange(ulong offset, ulong count, uint lockType)
            => NativeMethods.E_NOTIMPL;

        public int WriteBytes(IntPtr buffer, uint count, ref uint bytesWritten)
            => NativeMethods.E_NOTIMPL;

        /// <summary>
        /// The null check lets this run more than once.
        /// </summary>
        internal void CloseStream() {
            if (InnerStream != null) {
                InnerStream.Close();
                InnerStream = null;
            }
        }

        void IDisposable.Dispose() => CloseStream();
    }
}
