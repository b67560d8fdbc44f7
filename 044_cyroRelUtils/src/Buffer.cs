using System;

namespace cyroRel.Utils
{
    /// <summary>
    /// Unread items lie between ReadPos and WritePos, with 0 &lt;= ReadPos &lt;= WritePos &lt;=
    /// Data.Length. Example: length 10, ReadPos 2, WritePos 7 gives ReadLength 5 and WriteLength 3.
    /// </summary>
    public abstract class Buffer<T>
    {
        protected T[] Data;

        // --- Read Functions ---------------------

        // R1                        R2
        // |=========================|            : Current Buffer Size
        // ..........                    : ReadPos
        // ..........|============|    : ReadLength

        /// <summary>
        /// Gets the position where data will be read next.
        /// </summary>
        public int ReadPos { get; protected set; } // where can we read next time from?
        /// <summary>
        /// Gets the number of items that can be read right now.
        /// </summary>
        public int ReadLength { get { return this.WritePos - ReadPos; } } // how much is there for us to read

        // --- Write Functions ---------------------

        // R1                    R2              R1           R2
        // |=====================|               |============|  : Old & New Buffer Size
        //           ..........  |               |   .........|  : WritePos
        //           |           |               |   |          | : WriteLength
        /// <summary>
        /// Gets the position where data will be written next.
        /// </summary>
        public int WritePos { get; protected set; } // next writing position
        /// <summary>
        /// Gets the number of items that can be written right now.
        /// </summary>
        public int WriteLength { get { return this.Data.Length - WritePos; } } // how many new items can we write ?

        // --- Constructors ---------------------

        public Buffer(int initialSize)
        {
            // A size of 0 is allowed. A negative size throws OverflowException.
            this.Data = new T[initialSize];
        }

        public override string ToString()
        {
            return string.Format("{0}(Read={1}, Write={2}, Length={3} of {4}, Remaining={5})",
                typeof(T).Name,
                ReadPos, WritePos,
                ReadLength, Data.Length,
                WriteLength);
        }
    }
}
