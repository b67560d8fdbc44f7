/*
 * Exposes a fixed block of unmanaged memory as a read-only, seekable Stream. Reads copy from the
 * pointer at the current position and advance it. Seek and the Position setter may move past the
 * end, and from there reads return 0 or -1 rather than failing. Close only clears the pointer, so
 * CanRead and CanSeek turn false. The memory itself is not freed here and stays with whoever
 * supplied it.
 */
namespace Interop {
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    // Read-only stream which wraps raw unsafe memory.  You use this when you
    // have a raw block of memory but you need to expose it as a stream.
    internal class PointerMemoryStream : Stream {
        private long length;         // Max length of the stream
        private unsafe byte* pointer;     // The start of the buffer
        private long position;         // Current position in the stream


        public unsafe PointerMemoryStream(byte* pointer, long length) {
            if (length < 0)
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6581), ResourceStrings.GetString(6594));
            this.pointer = pointer;
            this.length = length;
        }


        public override unsafe void Close() => pointer = (byte*)0;

        public override void Flush() {
        }

        /// <summary>
        /// Copies min(count, length - position) bytes. For example, with length 10, position 7 and
        /// count 5, it copies 3 bytes and leaves position at 10. Because the amount is clamped to
        /// count, the cast to int cannot overflow.
        /// </summary>
        public override unsafe int Read([In, Out] byte[] buffer, int offset, int count) {
            long pos = position;
            long remaining = length - pos;
            if (remaining > count)
                remaining = count;
            // A position at or past the end yields 0 here without touching the buffer.
            if (remaining <= 0)
                return 0;
            var bytesToCopy = (int)remaining;  // and is known to be non-negative

            if (bytesToCopy < 0)
                bytesToCopy = 0;

            fixed (byte* pData = &buffer[offset]) {
                NativeMethods.CopyMemory(new IntPtr(pData), new IntPtr(pointer + pos), bytesToCopy);
            }
            position = pos + remaining;
            return bytesToCopy;
        }

        public override unsafe int ReadByte() {
            long nextPos = position;
            if (nextPos >= length)
                return -1;
            position = nextPos + 1;
            return pointer[nextPos];
        }

        /// <summary>
        /// Seeking beyond the end is allowed; only a negative result throws, and the position is
        /// then left unchanged. For example, with length 10, Seek(-3, End) gives 7, while Seek(-11,
        /// End) throws. An unrecognised origin keeps the current position.
        /// </summary>
        public override long Seek(long offset, SeekOrigin loc) {
            long newPosition = position;
            switch (loc) {
                case SeekOrigin.Begin:
                    newPosition = offset;
                    break;
                case SeekOrigin.Current:
                    newPosition += offset;
                    break;
                case SeekOrigin.End:
                    newPosition = length + offset;
                    break;
            }
            if (newPosition < 0)
                throw new IOException();
            position = newPosition;
            return position;
        }

        public override void SetLength(long value) => throw new InvalidOperationException(ResourceStrings.GetString(6542));

        public override void Write(byte[] buffer, int offset, int count) => throw new InvalidOperationException(ResourceStrings.GetString(6542));

        public override void WriteByte(byte value) => throw new InvalidOperationException(ResourceStrings.GetString(6542));

        public override unsafe bool CanRead => pointer != (byte*)0;

        public override unsafe bool CanSeek => pointer != (byte*)0;

        public override bool CanWrite => false;

        public override long Length => length;

        public override long Position {
            get => position;
            // As in Seek, a negative value is rejected, but here with ArgumentOutOfRangeException;
            // values beyond length are accepted.
            set => position = value >= 0 ? value : throw new ArgumentOutOfRangeException(nameof(value));
        }
    }
}
