/*
 * FileID identifies an archived file by one of two kinds of key: a nonzero long or an arbitrary
 * object. The long-based constructor and the HsmID setter clear the object, and the object-based
 * constructor and the OtherID setter zero the long. ConvertToString serializes the struct to bytes
 * and makes them URL-token text, and ConvertFromString reverses both steps. CompareTo, Equals and
 * GetHashCode use IsHsm to decide which key counts.
 */
using System;
using System.Runtime.Serialization;
using System.Web;

namespace Nornenia.Archive
{
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public partial struct FileID: IComparable<FileID>
    {
        /// <summary>
        /// Zero here means no long key, because IsHsm tests for nonzero, so FileID(0) is empty.
        /// </summary>
        [DataMember(Order = 1)]
        internal long hsmID;
        [DataMember(Order = 2)]
        internal object otherID;

        public FileID(long id)
        {
            this.hsmID = id;
            this.otherID = null;
        }

        /// <summary>
        /// This constructor accepts null and then yields an empty id, whereas the OtherID setter
        /// rejects null.
        /// </summary>
        public FileID(object id)
        {
            this.hsmID = 0;
            this.otherID = id;
        }

        public static string ConvertToString(FileID fileId)
        {
            return HttpServerUtility.UrlTokenEncode(ConvertToBinary(fileId));
        }

        public static FileID ConvertFromString(string stringFileId)
        {
            return ConvertFromBinary(HttpServerUtility.UrlTokenDecode(stringFileId));
        }

        public static byte[] ConvertToBinary(FileID fileId)
        {
            return NorneniaArchiveAccess.SerializeToBinary<FileID>(fileId);
        }

        public static FileID ConvertFromBinary(byte[] binaryFileId)
        {
            return NorneniaArchiveAccess.DeserializeFromBinary<FileID>(binaryFileId);
        }

        /// <summary>
        /// Ids with a long key sort after object ids, and long keys compare numerically, so
        /// FileID(5) compared with FileID("a") returns 1.
        /// </summary>
        public int CompareTo(FileID other)
        {
            if (this.IsHsm())
            {
                if (other.IsHsm())
                {
                    return this.hsmID.CompareTo(other.hsmID);
                }
                else
                {
                    return 1;
                }
            }
            else 
            {
                if (other.IsHsm())
                {
                    return -1;
                }
                else
                {
                    // Comparable objects sort before non-comparable ones, so an otherID of "a"
                    // compared with a non-comparable otherID returns -1.
                    IComparable my = this.otherID as IComparable;
                    IComparable fr = other.otherID as IComparable;
                    if (my != null && fr != null)
                    {
                        return my.CompareTo(fr);
                    }
                    else if (my == null && fr == null)
                    {
                        // Two non-comparable or null objects fall back to the FileID hash codes,
                        // so two empty ids compare as 0.
                        return this.GetHashCode().CompareTo(other.GetHashCode());
                    }
                    else if (my == null)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
        }

        public override string ToString()
        {
            if (this.IsHsm())
            {
                return "HSM id: " + hsmID.ToString();
            }
            else if (this.otherID == null)
            {
                return "empty";
            }

            return this.otherID.GetType().Name + ": " + this.otherID.ToString();
        }

        public void Clear()
        {
            hsmID = 0;
            otherID = null;
        }

        public bool IsEmpty()
        {
            return hsmID == 0 && otherID == null;
        }

        public long HsmID
        {
            get
            {
                return hsmID;
            }
            set
            {
                hsmID = value;
                otherID = null;
            }
        }

        public object OtherID
        {
            get
            {
                return otherID;
            }
            // Null is refused here, and Clear is the route to an empty id.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                otherID = value;
                hsmID = 0;
            }
        }

        public bool IsHsm()
        {
            return hsmID != 0;
        }

        /// <summary>
        /// When either side has a long key, only the long keys are compared, so FileID(3) against
        /// FileID("x") compares 3 with 0 and returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            FileID fid = (FileID)obj;

            if (this.IsHsm() || fid.IsHsm())
            {
                return this.HsmID == fid.HsmID;
            } 

            // This reference check also covers two empty ids, so the Equals call below never sees
            // a null receiver.
            if (this.OtherID == fid.OtherID)
            {
                return true;
            }

            if (this.IsEmpty())
            {
                return false;
            }

            return this.OtherID.Equals(fid.OtherID);
        }

        /// <summary>
        /// For an id built by one constructor or setter, one operand is 0, because a long of 0
        /// hashes to 0, so the result equals the hash of the key that is set.
        /// </summary>
        public override int GetHashCode()
        {
            return
                this.HsmID.GetHashCode() |
                (this.OtherID != null ? this.OtherID.GetHashCode() : 0);
        }
    }
}
