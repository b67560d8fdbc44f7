/*
 * Reads lines from a StreamReader through an internal StringBuffer, cutting each line at an
 * end-of-line sequence and returning it without that sequence. Once the stream has ended,
 * ReadRemainingData hands back whatever is left in the buffer.
 */
using System;
using System.IO;
using System.Linq;

namespace cyroRel.Utils
{
    public class LineReader : ILineReader, IDisposable
    {
        private readonly StreamReader _reader;
        private readonly StringBuffer _buffer;
        private readonly int _bufferRaise;
        private readonly String[] _eol;
        private readonly int _eolMaxLen;
        private readonly char[] _eolChars;

        public LineReader(StreamReader reader, int initialBufferSize = 1024, int bufferRaise = 1024)
        {
            _reader = reader ?? throw new ArgumentNullException(nameof(reader));
            _buffer = new StringBuffer(initialBufferSize);
            // Growth step used when no line end has been found yet; it is at least 1 character.
            _bufferRaise = Math.Max(bufferRaise, 1);
            _eol = new[]{ "\r\n", "\n", "\r" };
            _eolMaxLen = _eol.Select(a => a.Length).Max();
            _eolChars = _eol.SelectMany(a => a).Distinct().ToArray();
        }

        #region Dispose
        /// <summary>
        /// Dispose all resources
        /// </summary>
        public void Dispose()
        {   
            // dispose all resources
            Dispose(true);
            GC.SuppressFinalize(this);   
        }

        private bool _isDisposed;

        /// <summary>
        /// Only marks the object disposed. The StreamReader is not disposed here and stays owned by
        /// the caller.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed) return;
            _isDisposed = true;
        }

        ~LineReader()
        {
            Dispose(false);
        }
        #endregion Dispose

        /// <summary>
        /// Reads the next line from the stream. At the end of the stream
        /// eofAction is called, or an EndOfStreamException is thrown
        /// when no eofAction is given.
        /// </summary>
        /// <returns>
        /// The line without the EOL sequence
        /// </returns>
        public string ReadLine(Action<LineReader> eofAction = null)
        {
            while(true){
                _buffer.Write(_reader);
                // Only the first entry of _eol, "\r\n", is searched for here.
                var eol = _eol[0];
                var eolIndex = _buffer.IndexOf(eol);
                if (eolIndex >= 0){
                    // The first Read takes the text before the line end; the second discards the
                    // line end itself.
                    var result = _buffer.Read(eolIndex);
                    _buffer.Read(eol.Length);
                    _buffer.Free();
                    return result;
                }
                // At end of stream with no line end found, eofAction runs and the loop retries, so
                // the action has to change the state or throw. Without an action,
                // EndOfStreamException is thrown.
                if (_reader.EndOfStream){
                    if (eofAction != null){
                        eofAction(this);
                    } else {
                        throw new EndOfStreamException();
                    }
                    continue;
                }
                _buffer.EnsureCapacity(_bufferRaise);
                _buffer.Write(_reader);
            }
        }

        /// <summary>
        /// Returns null while the stream still has data; after the end it returns everything still
        /// buffered.
        /// </summary>
        public string? ReadRemainingData(){
            if (_reader.EndOfStream){
                return _buffer.Read(_buffer.ReadLength);
            }
            return null;
        }
    }
}
