/*
 * Wraps a stream given by the enclosing ChunkingHelper and passes every read, write, seek, length,
 * timeout and async call straight through to it. The only added behavior is at disposal: the
 * wrapper disposes the inner stream, then hands the block blob URI it was built with to the
 * helper's Clean. The helper, URI and inner stream are fixed at construction, and the inner
 * reference is cleared on the first disposal, so that cleanup runs at most once per wrapper.
 */
using System;
using System.IO;
 
namespace Nornenia
{
    public partial class ChunkingHelper : IDisposable
    {
        /// <summary>
        /// Nested without an access modifier, so it is private and only ChunkingHelper code can
        /// create it.
        /// </summary>
        class ChunkingWriterStream : Stream
        {
            /// <summary>
            /// Owning helper that receives blockBlobUri in Clean on disposal; this wrapper never
            /// disposes the helper itself.
            /// </summary>
            private ChunkingHelper chunker;
            private string blockBlobUri;
            /// <summary>
            /// Doubles as the "cleanup pending" flag: non-null until Dispose runs. Every forwarding
            /// member below dereferences it without a check, so they are usable only before
            /// disposal.
            /// </summary>
            private Stream outputStream;

            public ChunkingWriterStream(ChunkingHelper chunker, string blockBlobUri, Stream outputStream)
            {
                this.chunker = chunker;
                this.blockBlobUri = blockBlobUri;
                this.outputStream = outputStream;
            }
 
            /// <summary>
            /// Private read-only accessor; Dispose reads the field directly instead.
            /// </summary>
            string BlockBlobUri
            {
                get { return this.blockBlobUri; }
            }
 
            /// <summary>
            /// The IAsyncResult comes from the inner stream, so it must be finished through EndRead
            /// here, which hands it back to that same stream.
            /// </summary>
            public override IAsyncResult BeginRead(
                byte[] buffer, 
                int offset, 
                int count, 
                AsyncCallback callback, 
                object state)
            {
                return this.outputStream.BeginRead(buffer, offset, count, callback, state);
            }
 
            public override IAsyncResult BeginWrite(
                byte[] buffer, 
                int offset, 
                int count,
                AsyncCallback callback, 
                object state)
            {
                return this.outputStream.BeginWrite(buffer, offset, count, callback, state);
            }
 
            /// <summary>
            /// Capabilities are reported from the inner stream, so callers see exactly what it
            /// supports.
            /// </summary>
            public override bool CanRead
            {
                get { return this.outputStream.CanRead; }
            }
 
            public override bool CanSeek
            {
                get { return this.outputStream.CanSeek; }
            }
 
            public override bool CanTimeout
            {
                get { return this.outputStream.CanTimeout; }
            }
 
            public override bool CanWrite
            {
                get { return this.outputStream.CanWrite; }
            }
 
            /// <summary>
            /// Stream.Dispose ends in Close, so Close runs the same cleanup as Dispose. Dispose
            /// checks the field, which keeps Close harmless after Dispose has cleared it.
            /// </summary>
            public override void Close()
            {
                this.Dispose();
            }
 
            /// <summary>
            /// This hides Stream.Dispose rather than overriding it. A using block or call through a
            /// Stream reference goes to the base Dispose, which ends in Close, and Close calls
            /// this method.
            /// </summary>
            public new void Dispose()
            {
                if (this.outputStream != null)
                {
                    this.outputStream.Dispose();
                    // Runs after the inner stream is disposed, so Clean is only reached once
                    // writing through this wrapper has ended.
                    this.chunker.Clean(this.blockBlobUri);
                    // Cleared last; a second Dispose or Close then skips both the inner dispose
                    // and Clean.
                    this.outputStream = null;
                }
            }
 
            public override int EndRead(IAsyncResult asyncResult)
            {
                return this.outputStream.EndRead(asyncResult);
            }
 
            public override void EndWrite(IAsyncResult asyncResult)
            {
                this.outputStream.EndWrite(asyncResult);
            }
 
            public override void Flush()
            {
                this.outputStream.Flush();
            }
 
            public override long Length
            {
                get { return this.outputStream.Length; }
            }
 
            /// <summary>
            /// The wrapper keeps no position of its own; Position and Seek move the inner stream
            /// directly.
            /// </summary>
            public override long Position
            {
                get { return this.outputStream.Position; }
                set { this.outputStream.Position = value; }
            }
 
            public override int Read(byte[] buffer, int offset, int count)
            {
                return this.outputStream.Read(buffer, offset, count);
            }
 
            public override int ReadByte()
            {
                return this.outputStream.ReadByte();
            }
 
            public override int ReadTimeout
            {
                get
                {
                    return this.outputStream.ReadTimeout;
                }
                set
                {
                    this.outputStream.ReadTimeout = value;
                }
            }
 
            public override long Seek(long offset, SeekOrigin origin)
            {
                return this.outputStream.Seek(offset, origin);
            }
 
            public override void SetLength(long value)
            {
                this.outputStream.SetLength(value);
            }
 
            /// <summary>
            /// No buffering happens here, so Flush only needs to forward to the inner stream.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int count)
            {
                this.outputStream.Write(buffer, offset, count);
            }
 
            public override void WriteByte(byte value)
            {
                this.outputStream.WriteByte(value);
            }
 
            /// <summary>
            /// Get and set both go to the inner stream, as ReadTimeout does.
            /// </summary>
            public override int WriteTimeout
            {
                get
                {
                    return this.outputStream.WriteTimeout;
                }
                set
                {
                    this.outputStream.WriteTimeout = value;
                }
            }
        }
    }
}
