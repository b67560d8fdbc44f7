/*
 * Wraps a 16-byte MD5 digest, with factory methods that hash a stream, a byte array or a file, and
 * conversions to and from 32-character hex text and raw bytes. Equality, ordering and hashing work
 * on the byte contents, not on references. Binary serialization stores only the byte array under
 * the key "Md5", and XML serialization uses the hex form as element HexMd5.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization;

using NorneniaStopWatch;

namespace Nornenia.Archive
{
    [Serializable]
    public class Md5Value : IComparable<Md5Value>, ISerializable
    {
        /// <summary>
        /// Starts as a 16-byte array of zeros until a constructor or setter replaces or fills it.
        /// </summary>
        private byte[] md5 = new byte[16];

        public Md5Value()
        {
        }

        public Md5Value(string hex)
        {
            AsString = hex;
        }

        public Md5Value(byte[] md5)
        {
            AsBinary = md5;
        }

        internal Md5Value(SerializationInfo info, StreamingContext ctxt)
        {
            this.md5 = (byte[])info.GetValue("Md5", typeof(byte[]));
        }

        public static Md5Value EmptyFileMd5
        {
            // Each call parses EmptyFileHex into a new instance; the constant is uppercase while
            // AsString prints lowercase, so ToString does not give back the constant's exact text.
            get { return new Md5Value(EmptyFileHex); }
        }

        /// <summary>
        /// Rewinds the stream to position 0 before hashing, so the stream must support seeking and
        /// the hash covers the whole stream; the 16-byte result becomes an Md5Value through the
        /// implicit conversion.
        /// </summary>
        public static Md5Value CreateMD5(Stream file)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(s_log, "CreateMD5(stream)"))
            {
                MD5 md5 = MD5.Create();
                file.Position = 0;
                return (Md5Value)md5.ComputeHash(file);
            }
        }

        /// <summary>
        /// With resetPosition false the hash covers only the bytes from the current position to the
        /// end.
        /// </summary>
        public static Md5Value CreateMD5(Stream file, bool resetPosition)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(s_log, "CreateMD5(stream)"))
            {
                MD5 md5 = MD5.Create();
                if (resetPosition)
                {
                    file.Position = 0;
                }
                return (Md5Value)md5.ComputeHash(file);
            }
        }

        public static Md5Value CreateMD5(byte[] data)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(s_log, "CreateMD5(stream)"))
            {
                MD5 md5 = MD5.Create();
                return (Md5Value)md5.ComputeHash(data);
            }
        }

        /// <summary>
        /// FileShare.ReadWrite lets other processes keep the file open for writing while it is
        /// hashed.
        /// </summary>
        public static Md5Value CreateMD5(string filePath)
        {
            using (Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return CreateMD5(stream);
            }
        }

        public override string ToString()
        {
            return AsString;
        }

        /// <summary>
        /// Returns the internal array itself, so changing the returned bytes changes this value.
        /// </summary>
        public static implicit operator byte[](Md5Value val)
        {
            return val.AsBinary;
        }

        public static implicit operator Md5Value(byte[] val)
        {
            return new Md5Value(val);
        }

        [XmlElement("HexMd5")]
        public string AsString
        {
            get
            {
                StringBuilder text = new StringBuilder(32);
                foreach (byte b in md5)
                {
                    text = text.Append(b.ToString("x2"));
                }
                return text.ToString();
            }
            set
            {
                // Each pair of characters is parsed as base 16, so "0a" gives byte 10; upper and
                // lower case are both accepted, and the bytes are written into the current array
                // in place.
                if (value.Length != 32)
                {
                    throw new System.ArgumentException();
                }
                for (int i = 0; i < md5.Length; ++i)
                {
                    md5[i] = Convert.ToByte(value.Substring(i * 2, 2), 16);
                }
            }
        }

        [XmlIgnore]
        public byte[] AsBinary
        {
            get
            {
                return md5;
            }
            set
            {
                // The array is stored by reference, not copied.
                if (value.Length != 16)
                {
                    throw new System.ArgumentException();
                }
                md5 = value;
            }
        }

        public override int GetHashCode()
        {
            // Packs the first four bytes big-endian, so bytes 01 02 03 04 give 0x01020304; a first
            // byte of 0x80 or more makes the result negative.
            return ((md5[0] << 8 | md5[1]) << 8 | md5[2]) << 8 | md5[3];
        }

        public static bool operator !=(Md5Value a, Md5Value b)
        {
            return !(a == b);
        }

        public static bool operator ==(Md5Value a, Md5Value b)
        {
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }
            if ( ((object)a) == null )
            {
                return false;
            }

            // b is typed Md5Value here, so this call binds to Equals(Md5Value).
            return a.Equals(b);
        }

        public override bool Equals(object obj)
        {
            Md5Value cmp = obj as Md5Value;
            if (cmp == ((Md5Value)null))
            {
                return false;
            }
            return ((IComparable<Md5Value>)this).CompareTo(cmp) == 0;
        }

        public bool Equals(Md5Value cmp)
        {
            return ((IComparable<Md5Value>)this).CompareTo(cmp) == 0;
        }

        int IComparable<Md5Value>.CompareTo(Md5Value other)
        {
            if (other == null)
            {
                return 1;
            }

            // Lengths are compared first, then bytes in order as unsigned values, so a digest
            // starting with 0x10 sorts after one starting with 0x0F.
            int rel = md5.Length.CompareTo(other.md5.Length);
            if (rel != 0)
            {
                return rel;
            }
            for (int i = 0; i < md5.Length; ++i)
            {
                rel = md5[i].CompareTo(other.md5[i]);
                if (rel != 0)
                {
                    return rel;
                }
            }

            return 0;
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("Md5", md5);
        }

        public const string EmptyFileHex = "D41D8CD98F00B204E9800998ECF8427E";
        private static readonly SwLog s_log = new SwLog("nornenia.archive");
    }
}
