/*
 * Wraps a COM stream object behind the .NET Stream API, forwarding length queries, positioning and
 * writes to the native interface and turning failing HRESULTs into exceptions. The wrapped handle
 * is the only state. Close releases it and sets it to null. After that, every member that calls
 * EnsureNotClosed throws ObjectDisposedException and the Can properties report false.
 */
namespace Interop {
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    internal partial class ComStream : Stream {

        private IComStreamHandle stream;

        public ComStream(IComStreamHandle stream) {
            if (stream == null)
                throw new ArgumentNullException(ResourceStrings.GetString(6529));
            this.stream = stream;
        }

        /// <summary>
        /// GetObjectForIUnknown takes its own reference for the runtime wrapper, so releasing the
        /// pointer afterwards hands the caller's reference over to it. If the object does not
        /// implement IComStreamHandle, the field stays null and the instance behaves as closed.
        /// </summary>
        public ComStream(IntPtr pointer) {
            if (pointer == IntPtr.Zero)
                throw new ArgumentNullException(ResourceStrings.GetString(6529));
            stream = Marshal.GetObjectForIUnknown(pointer) as IComStreamHandle;
            int refCount = Marshal.Release(pointer);
        }

        public override void Close() {
            if (stream != null)
                Marshal.ReleaseComObject(stream);
            stream = null;
            base.Close();
        }

        private void EnsureNotClosed() {
            if (stream == null)
                throw new ObjectDisposedException(GetType().Name);
        }
        public override bool CanRead {
            get { return stream != null; }
        }

        public override bool CanSeek {
            get { return stream != null; }
        }

        public override bool CanWrite {
            get { return stream != null; }
        }

        public override long Length {
            get {
                EnsureNotClosed();
                STATSTG stat;
                stream.GetStatistics(out stat, 1);  // STATFLAG_NONAME
                return stat.cbSize;
            }
        }

        /// <summary>
        /// Both accessors go through Seek: reading seeks by zero from the current position, and
        /// writing seeks from the beginning.
        /// </summary>
        public override long Position {
            get {
                EnsureNotClosed();
                return Seek(0, SeekOrigin.Current);
            }
            set {
                EnsureNotClosed();
                long pos = Seek(value, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Writes are forwarded directly and nothing is buffered on this side, so flushing only
        /// checks that the stream is open.
        /// </summary>
        public override void Flush() => EnsureNotClosed();

        public override void SetLength(long value) {
            EnsureNotClosed();
            throw new NotSupportedException();
        }

        public override unsafe void Write(byte[] buffer, int offset, int count) {
            EnsureNotClosed();
            ValidateBufferArguments(buffer, offset, count);
            if (count == 0)
                return;
            fixed (byte* p = buffer) {
                // The buffer is pinned so the native call sees a stable address at offset. The
                // bytes-written argument is passed as IntPtr.Zero, so only the returned HRESULT is
                // checked.
                int hr = stream.WriteBytes(new IntPtr(p + offset), count, IntPtr.Zero);
                Marshal.ThrowExceptionForHR(hr);
            }
        }

    }
}
