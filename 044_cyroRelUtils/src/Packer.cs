using System;
using System.Linq;
using System.Text;

namespace cyroRel.Utils
{
    public class Packer : IDisposable
    {
        private System.IO.MemoryStream Stream { get; set; }

        private bool IsDisposed { get; set; }

        /// <summary>
        /// Initializes the packer.
        /// </summary>
        public Packer()
        {
            Stream = new System.IO.MemoryStream();
        }

        /// <summary>
        /// Packs an 8 bit unsigned integer into the buffer.
        /// </summary>
        /// <param name="b">The value.</param>
        /// <returns>Returns the packer.</returns>
        /// <remarks>The value is stored non-compressed.</remarks>
        public Packer Add(byte b)
        {
            return AddBytes(new byte[] { b });
        }

        /// <summary>
        /// Packs an 8 bit signed integer into the buffer.
        /// </summary>
        /// <param name="b">The value.</param>
        /// <returns>Returns the packer.</returns>
        /// <remarks>The value is stored non-compressed.</remarks>
        public Packer Add(sbyte b)
        {
            return AddBytes(new byte[] { (byte)b });
        }

        /// <summary>
        /// Packs a 16 bit signed integer into the buffer.
        /// </summary>
        /// <param name="s">The value.</param>
        /// <returns>Returns the packer.</returns>
        /// <remarks>The value is stored non-compressed in the system's byte order.</remarks>
        public Packer Add(short s)
        {
            return AddBytes(BitConverter.GetBytes(s));
        }

        /// <summary>
        /// Packs a 16 bit unsigned integer into the buffer.
        /// </summary>
        /// <param name="s">The value.</param>
        /// <returns>Returns the packer.</returns>
        /// <remarks>The value is stored non-compressed in the system's byte order.</remarks>
        public Packer Add(ushort s)
        {
            return AddBytes(BitConverter.GetBytes(s));
        }

        /// <summary>
        /// Packs a 32 bit signed integer into the buffer.
        /// </summary>
        /// <param name="i">The value.</param>
        /// <returns>Returns the packer.</returns>
        /// <remarks>The value is stored non-compressed in the system's byte order.</remarks>
        public Packer Add(int i)
        {
            return AddBytes(BitConverter.GetBytes(i));
        }

        /// <summary>
        /// Packs a 32 bit unsigned integer into the buffer.
        /// </summary>
        /// <param name="i">The value.</param>
        /// <returns>Returns the packer.</returns>
        /// <remarks>The value is stored non-compressed in the system's byte order.</remarks>
        public Packer Add(uint i)
        {
            return AddBytes(BitConverter.GetBytes(i));
        }

        /// <summary>
        /// Packs a 64 bit signed integer into the buffer.
        /// </summary>
        /// <param name="l">The value.</param>
        /// <returns>Returns the packer.</returns>
        /// <remarks>The value is stored non-compressed in the system's byte order.</remarks>
        public Packer Add(long l)
        {
            return AddBytes(BitConverter.GetBytes(l));
        }

        /// <summary>
        /// Packs a 64 bit unsigned integer into the buffer.
        /// </summary>
        /// <param name="l">The value.</param>
        /// <returns>Returns the packer.</returns>
        /// <remarks>The value is stored non-compressed in the system's byte order.</remarks>
        public Packer Add(ulong l)
        {
            return AddBytes(BitConverter.GetBytes(l));
        }

        /// <summary>
        /// Packs an byte array into the buffer.
        /// </summary>
        /// <param name="bytes">The value.</param>
        /// <returns>Returns the packer.</returns>
        public Packer Add(params byte[] bytes)
        {
            return AddBytes(bytes);
        }

        private Packer AddBytes(byte[] bytes)
        {
            if (Stream == null)
            {
                throw new ObjectDisposedException("Packer");
            }

            Stream.Write(bytes, 0, bytes.Length);

            return this;
        }


        /// <summary>
        /// Resets the reading of unpacking. Use it if you want to reread the packet.
        /// </summary>
        /// <returns>Returns the packer.</returns>
        public Packer Reset()
        {
            if (Stream == null)
            {
                throw new ObjectDisposedException("Packer");
            }

            Stream.Seek(0, System.IO.SeekOrigin.Begin);

            return this;
        }

        /// <summary>
        /// Unpacks an 8 bit unsigned integer from the packet.
        /// </summary>
        /// <param name="b">Variable to store the value into.</param>
        /// <returns>Returns the packer.</returns>
        public Packer Get(out byte b)
        {
            b = GetBytes(1)[0];
            return this;
        }

        /// <summary>
        /// Unpacks an 8 bit signed integer from the packet.
        /// </summary>
        /// <param name="b">Variable to store the value into.</param>
        /// <returns>Returns the packer.</returns>
        public Packer Get(out sbyte b)
        {
            b = (sbyte)GetBytes(1)[0];
            return this;
        }

        /// <summary>
        /// Unpacks a 16 bit signed integer from the packet.
        /// </summary>
        /// <param name="s">Variable to store the value into.</param>
        /// <returns>Returns the packer.</returns>
        public Packer Get(out short s)
        {
            s = BitConverter.ToInt16(GetBytes(2), 0);
            return this;
        }

        /// <summary>
        /// Unpacks a 16 bit unsigned integer from the packet.
        /// </summary>
        /// <param name="s">Variable to store the value into.</param>
        /// <returns>Returns the packer.</returns>
        public Packer Get(out ushort s)
        {
            s = (ushort)BitConverter.ToInt16(GetBytes(2), 0);
            return this;
        }

        /// <summary>
        /// Unpacks a 32 bit signed integer from the packet.
        /// </summary>
        /// <param name="i">Variable to store the value into.</param>
        /// <returns>Returns the packer.</returns>
        public Packer Get(out int i)
        {
            i = BitConverter.ToInt32(GetBytes(4), 0);
            return this;
        }

        /// <summary>
        /// Unpacks a 32 bit unsigned integer from the packet.
        /// </summary>
        /// <param name="i">Variable to store the value into.</param>
        /// <returns>Returns the packer.</returns>
        public Packer Get(out uint i)
        {
            i = (uint)BitConverter.ToInt32(GetBytes(4), 0);
            return this;
        }

        /// <summary>
        /// Unpacks a 64 bit signed integer from the packet.
        /// </summary>
        /// <param name="l">Variable to store the value into.</param>
        /// <returns>Returns the packer.</returns>
        public Packer Get(out long l)
        {
            l = BitConverter.ToInt64(GetBytes(8), 0);
            return this;
        }

        /// <summary>
        /// Unpacks a 64 bit usigned integer from the packet.
        /// </summary>
        /// <param name="l">Variable to store the value into.</param>
        /// <returns>Returns the packer.</returns>
        public Packer Get(out ulong l)
        {
            l = (ulong)BitConverter.ToInt64(GetBytes(8), 0);
            return this;
        }

        /// <summary>
        /// Gets the length of the packet.
        /// </summary>
        /// <returns>Returns the length of the packet.</returns>
        /// <remarks>The packet is actually a System.IO.MemroyStream, so it returns the same values.</remarks>
        public int Length
        {
            get
            {
                if (Stream == null)
                {
                    throw new ObjectDisposedException("Packer");
                }

                return (int)Stream.Length;
            }
        }

        /// <summary>
        /// Gets all remaining bytes in the buffer.
        /// </summary>
        /// <returns>Returns a byte array of all remaining bytes.</returns>
        public byte[] GetRemainingBytes()
        {
            if (Stream == null)
            {
                throw new ObjectDisposedException("Packer");
            }

            return GetBytes(Convert.ToInt32(Stream.Length - Stream.Position));
        }

        private byte[] GetBytes(int count)
        {
            if (Stream == null)
            {
                throw new ObjectDisposedException("Packer");
            }

            byte[] ret = new byte[count];
            var red = Stream.Read(ret, 0, count);
            if (red != count)
            {
                throw new System.InvalidOperationException(string.Format("Out of data: Expected {0} additional bytes but got only {1}", count, red));
            }
            return ret;
        }

        /// <summary>
        /// Validates if the whole buffer was read.
        /// </summary>
        /// <returns>Returns true, in case all values were read from the buffer.</returns>
        public bool ValidateDone()
        {
            if (Stream == null)
            {
                throw new ObjectDisposedException("Packer");
            }

            return Stream.Position == Stream.Length;
        }


        /// <summary>
        /// Ends the packing process and frees all resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Ends the packing process and frees all resources.
        /// </summary>
        /// <param name="disposing">Manged dispose state.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (!ValidateDone())
                {
                    throw new System.InvalidOperationException(string.Format("Too much data: The buffer has {0} unread of total {1} bytes.", Stream?.Length - Stream?.Position, Stream?.Length));
                }
                Stream?.Dispose();
                Stream = null;
            }
            IsDisposed = true;
        }

        /// <summary>
        /// Ends the packing process and frees all resources.
        /// </summary>
        ~Packer()
        {
            Dispose(false);
        }

    }

    public static class PackerExtensions
    {
        public static Packer Get(this Packer self, System.Action<short> action)
        {
            if (self == null)
            {
                throw new System.ArgumentNullException(nameof(self));
            }

            var ret = self.Get(out short s);
            action?.Invoke(s);
            return ret;
        }
    }
}
