/*
 * Reads text one line at a time, with an optional end-of-input callback, or returns all remaining
 * data.
 */
using System;

namespace cyroRel.Utils
{
    public interface ILineReader : IDisposable
    {
        string ReadLine(Action<LineReader> eofAction = null);

        string ReadRemainingData();
    }
}
