using System;
using System.IO;
using System.Linq;

namespace cyroRel.Utils
{
    /// <summary>
    /// Synchronized buffer that automatically increases its size as needed.<br/>
    /// Writing while reading works in any direction.
    /// </summary>
    public class StringBuffer : Buffer<char>, IStringBufferWriter, IStringBufferReader
    {
        /// <summary>
        /// Represents an EndOfData.
        /// </summary>
        public const char EndOfData = '\uFFFF'; // EndOfDataChar

        private readonly Object _lock = new Object();
        public StringBuffer(int initialSize)
            : base(initialSize)
        {
        }

        /// <summary>
        /// Increases the size of the buffer to fit the given reservation length.
        /// </summary>
        /// <param name="minWriteLength">The reservation length in items.</param>
        public void EnsureCapacity(int minWriteLength)
        {
            lock (_lock)
            {
                // Grows only when WritePos + minWriteLength is larger than the current length, and
                // never shrinks. Example: length 8, WritePos 6, minWriteLength 5 gives 11.
                // Positions stay valid because the old data is copied to the same indexes.
                int newSize = Math.Max(this.Data.Length, this.WritePos + minWriteLength);
                if (newSize == this.Data.Length)
                    return;

                char[] oldData = this.Data;
                char[] newData = new char[newSize];
                Array.Copy(oldData, newData, oldData.Length);
                this.Data = newData;
            }
        }

        public int Write(string data)
        {
            if (data == null)
                return 0;
            lock (_lock)
            {
                // Writes only what fits and returns that number. Example: WriteLength 3 and
                // "hello" writes "hel" and returns 3. Call EnsureCapacity first to write
                // everything.
                int writeAmount = Math.Min(this.WriteLength, data.Length);
                Array.Copy(data.ToCharArray(), 0, Data, WritePos, writeAmount);
                this.WritePos += writeAmount;
                return writeAmount;
            }
        }

        public int Write(TextReader reader)
        {
            if (reader == null)
                return 0;
            lock (_lock)
            {
                // Returns 0 when the reader is at its end or the buffer is full.
                int readLen = reader.Read(Data, WritePos, WriteLength);
                this.WritePos += readLen;
                return readLen;
            }
        }

        /// <summary>
        /// Finds the given string as maximum of <see cref="ReadLength"/> items.
        /// </summary>
        /// <param name="value">The string to find.</param>
        /// <returns>The zero-based index of the found string or -1 if the string is not found.</returns>
        public int IndexOf(string value)
        {
            // The result is relative to ReadPos. The search uses the current culture, and a null
            // value throws ArgumentNullException.
            string s = new string(this.Data, this.ReadPos, this.ReadLength);
            return s.IndexOf(value);
        }

        /// <summary>
        /// Reads an item at a given index.
        /// </summary>
        /// <param name="index">The zero-based index to read.</param>
        /// <param name="throwIndexOutOfRange">Whether to throw an <see cref="IndexOutOfRangeException"/> if the item is not in buffer range.</param>
        /// <returns>The requested item or <see cref="EndOfData"/> if <paramref name="index"/> is out of range and <paramref name="throwIndexOutOfRange"/> is <c>false</c>.</returns>
        /// <exception cref="IndexOutOfRangeException"><paramref name="index"/> is out of range and <paramref name="throwIndexOutOfRange"/> is <c>true</c>.</exception>
        public char this[int index, bool throwIndexOutOfRange = false]
        {
            get
            {
                if (index < 0)
                {
                    if (throwIndexOutOfRange)
                        throw new IndexOutOfRangeException(string.Format("Cannot read from index {0}: Can not be negative.", index));
                    else
                        return EndOfData;
                }

                // index counts from ReadPos. Positions at or beyond WritePos hold no data yet.
                int offset = ReadPos + index;
                if (offset >= WritePos)
                {
                    if (throwIndexOutOfRange)
                        throw new IndexOutOfRangeException(string.Format("Cannot read from index {0}: Only {1} items available.", index, ReadLength));
                    else
                        return EndOfData;
                }

                return Data[offset];
            }
        }

        /// <summary>
        /// Reads a maximum amount of items from the buffer and removes them from the buffer.
        /// </summary>
        /// <param name="length">The maximum amount of items to read.</param>
        /// <returns>The string with read items.</returns>
        public string Read(int length)
        {
            lock (_lock)
            {
                // length is capped at ReadLength. A negative length throws
                // ArgumentOutOfRangeException.
                string read = new string(Data, ReadPos, Math.Min(length, ReadLength));
                ReadPos += read.Length;
                return read;
            }
        }

        /// <summary>
        /// Frees unused read space.
        /// </summary>
        /// <returns><c>true</c> if space has been freed; <c>false</c> otherwise.</returns>
        public bool Free()
        {
            // Free keeps the same capacity and moves unread data to index 0. Example: length 10,
            // ReadPos 4, WritePos 7 becomes ReadPos 0, WritePos 3, WriteLength 7.
            if (ReadPos == 0)
                return false;

            lock (_lock)
            {
                char[] oldBuffer = Data;
                char[] newBuffer = new char[Data.Length];
                Array.Copy(oldBuffer, ReadPos, newBuffer, 0, oldBuffer.Length - ReadPos);

                this.Data = newBuffer;
                this.WritePos -= this.ReadPos;
                this.ReadPos = 0;
                return true;
            }
        }
    }
}
