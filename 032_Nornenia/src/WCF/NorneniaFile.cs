/*
 * Describes one file sent through the WCF service, carrying its content in one of two ways: as
 * bytes embedded in the message (InlineBytes) or as an external reference holding a size and a
 * file handle (ExternalId). The MD5 checksum travels on the wire as a string under the name
 * CheckSum, and CheckSumString converts between that string and the Md5Value kept in CheckSum.
 * Action carries one of none, upload, download or delete, and both filled constructors set it to
 * download. The nested NorneniaFileInfo also holds a Stream that is kept out of the serialized
 * data.
 */
namespace Nornenia.WCF
{
    using System;
    using System.Runtime.Serialization;
    using Nornenia.Archive;
    using Nornenia.API;
    using System.IO;
    using System.Security.Cryptography;

    [DataContract]
    public class NorneniaFile
    {
        /// <summary>
        /// Each value is an EnumMember, so it is serialized by its name.
        /// </summary>
        [DataContract]
        public enum ActionFlag
        {
            [EnumMember]
            none,
            [EnumMember]
            upload,
            [EnumMember]
            download,
            [EnumMember]
            delete
        }

        [DataContract]
        public class NorneniaFileInfo
        {
            private long _size;
            private NorneniaFileHandle _fileHandle;
            /// <summary>
            /// Excluded by IgnoreDataMember, so it is never sent and is null on a deserialized
            /// instance unless set locally.
            /// </summary>
            private Stream _stream = null;

            public NorneniaFileInfo()
            {
                Size = 0;
            }

            public NorneniaFileInfo(long size, NorneniaFileHandle externalId)
            {
                ExternalId = externalId;
                Size = size;
            }

            [DataMember]
            public long Size
            {
                get { return _size; }
                set { _size = value; }
            }

            [DataMember]
            public NorneniaFileHandle ExternalId
            {
                get { return _fileHandle; }
                set { _fileHandle = value; }
            }

            [IgnoreDataMember]
            public Stream InlineData
            {
                get { return _stream; }
                set { _stream = value; }
            }
        }

        private string _fileName;
        private Md5Value _checkSum;
        private ActionFlag _action;
        private byte[] _inlineBytes;
        private NorneniaFileInfo _fileInfo;

        public NorneniaFile()
        {
            
        }

        /// <summary>
        /// Keeps only the last path segment of fullName, so data/a.txt becomes a.txt, and embeds
        /// the bytes directly; ExternalId stays null.
        /// </summary>
        public NorneniaFile(string fullName, Md5Value checkSum, byte[] fileData)
        {
            FileName = Path.GetFileName(fullName);
            CheckSum = checkSum;
            InlineBytes = fileData;
            Action = ActionFlag.download;
        }

        /// <summary>
        /// Same name trimming, but points to content held elsewhere through the handle and size;
        /// InlineBytes stays null.
        /// </summary>
        public NorneniaFile(string fullName, Md5Value checkSum, NorneniaFileHandle fileID, long size)
        {
            FileName = Path.GetFileName(fullName);
            CheckSum = checkSum;
            ExternalId = new NorneniaFileInfo(size,fileID);
            Action = ActionFlag.download;
        }

        [DataMember]
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// The getter yields null when no checksum is set; the setter turns null or empty into a
        /// null CheckSum, creates an Md5Value on first assignment, and otherwise overwrites the
        /// existing object's string in place, so any other reference to that same Md5Value sees the
        /// change.
        /// </summary>
        [DataMember(Name = "CheckSum")]
        public string CheckSumString
        {
            get
            {
                if (CheckSum == null)
                    return null;
                else
                    return CheckSum.AsString;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    CheckSum = null;
                else
                {
                    if (CheckSum == null)
                        CheckSum = new Md5Value(value);
                    else
                        CheckSum.AsString = value;
                }
            }
        }

        /// <summary>
        /// Not serialized itself; it reaches the wire only through CheckSumString.
        /// </summary>
        [IgnoreDataMember]
        public Md5Value CheckSum
        {
            get { return _checkSum; }
            set { _checkSum = value; }
        }

        [DataMember]
        public ActionFlag Action
        {
            get { return _action; }
            set { _action = value; }
        }

        [DataMember]
        public byte[] InlineBytes
        {
            get { return _inlineBytes; }
            set { _inlineBytes = value; }
        }

        [DataMember]
        public NorneniaFileInfo ExternalId
        {
            get { return _fileInfo; }
            set { _fileInfo = value; }
        }

        /// <summary>
        /// Each storage note appears only when that part is set, so both can show; a 10-byte
        /// embedded file named a.txt prints "FileName: a.txt   &lt;embedded 10 bytes&gt;".
        /// </summary>
        public override string ToString()
        {
            string fileName = string.Format("FileName: {0}{1}{2}",
                !string.IsNullOrEmpty(FileName) ? FileName : "<no file name>", // 0
                null == InlineBytes ? "" : "   <embedded " + InlineBytes.Length.ToString() + " bytes>", // 1
                null == ExternalId ? "" : "   <External " + ExternalId.Size.ToString() + " bytes>"); // 2

            return fileName;
        }
    }
}
