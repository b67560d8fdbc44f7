using System.IO;

namespace cyroRel.Utils
{
    /// <summary>
    /// The writing side of a StringBuffer.
    /// </summary>
    public interface IStringBufferWriter
    {
        int WritePos { get; }

        int WriteLength { get; }

        void EnsureCapacity(int minWriteLength);

        int Write(string data);

        int Write(TextReader reader);
    }

    /// <summary>
    /// The reading side of a StringBuffer.
    /// </summary>
    public interface IStringBufferReader
    {
        int ReadPos { get; }

        int ReadLength { get; }

        int IndexOf(string value);

        char this[int index, bool throwIndexOutOfRange = false] { get; }

        string Read(int length);

        bool Free();
    }
}
