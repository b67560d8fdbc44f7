/*
 * Describes a file carried in a serialized message, either as inline bytes or as an external
 * handle with a size, plus a file name, an MD5 checksum and an action flag. The type is marked for
 * both DataContract and protobuf serialization. The checksum travels as a string through
 * CheckSumString, which converts to and from the Md5Value in CheckSum. Both data-carrying
 * constructors keep only the name part of the path and set the action to download.
 */
using System.Runtime.Serialization;
using Nornenia.Archive;
using ProtoBuf;

namespace cyroRel.Archive_copy.API
{
    [System.Obsolete("TODO This is a clone from cyroRel.API.Service.NorneniaFile which is a clone of cyroRel.Archive.API.NorneniaFile")]
    [DataContract]
    [ProtoContract]
    public class NorneniaFile
    {
        [DataMember]
        [ProtoMember(1)]
        public string FileName { get; set; }

        /// <summary>
        /// Check sum string, read from WebService
        /// </summary>
        [DataMember(Name = "CheckSum")]
        [ProtoMember(2)]
        public string CheckSumString
        {
            get
            {
                // With no Md5Value present the serialized checksum is null rather than an empty
                // string.
                if (CheckSum == null)
                    return null;
                else
                    return CheckSum.AsString;
            }
            set
            {
                // Null or empty input clears the checksum instead of building an Md5Value from it.
                if (string.IsNullOrEmpty(value))
                {
                    CheckSum = null;
                }
                else
                {
                    // An existing Md5Value is updated in place through AsString; only when none
                    // exists is a new one created from the string.
                    if (CheckSum==null)
                        CheckSum=new Md5Value(value);
                    else
                        CheckSum.AsString = value;
                }
            }
        }

        /// <summary>
        /// MD5 check sum of the file content.
        /// Not serializable. Accesser CheckSumString must be used for serializing or deserializing.
        /// </summary>
        [IgnoreDataMember]
        public Md5Value CheckSum { get; set; }

        /// <summary>
        /// Action for the inline byte array
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public ActionFlag Action { get; set; }

        public NorneniaFile()
        {
        }

        public NorneniaFile(string fullName, Md5Value checkSum, byte[] fileData)
        {
            // GetFileName drops the directory part, e.g. "data/a.pdf" becomes "a.pdf".
            FileName = System.IO.Path.GetFileName(fullName);
            CheckSum = checkSum;
            // The content travels inline here, so ExternalId stays null.
            InlineBytes = fileData;
            Action = ActionFlag.download;
        }

        public NorneniaFile(string fullName, Md5Value checkSum, cyroRel.Common.NorneniaFileHandle fileID, long size)
        {
            FileName = System.IO.Path.GetFileName(fullName);
            CheckSum = checkSum;
            // Only a handle and size are carried here; InlineBytes stays null.
            ExternalId = new NorneniaFileInfo(size, fileID);
            Action = ActionFlag.download;
        }

        [DataMember]
        [ProtoMember(4)]
        public byte[] InlineBytes { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public NorneniaFileInfo ExternalId { get; set; }

        /// <summary>
        /// Inline length and external size are each shown only when set, so a file with neither
        /// shows just its name.
        /// </summary>
        public override string ToString()
        {
            return
                $"WsFile: {(string.IsNullOrEmpty(FileName) ? "<no name>" : FileName)}|{(InlineBytes != null ? "InlineBytes: " + InlineBytes.Length.ToString() + "Bytes" : "")}{(ExternalId != null ? "ExternalId:  " + ExternalId.Size.ToString() + "Bytes" : "")}";

        }

        [DataContract]
        [ProtoContract]
        public class NorneniaFileInfo
        {
            public NorneniaFileInfo()
            {
                // A file info built without arguments reports size 0 and has no handle.
                Size = 0;
            }

            public NorneniaFileInfo(long size, cyroRel.Common.NorneniaFileHandle externalId)
            {
                ExternalId = externalId;
                Size = size;
            }

            [DataMember]
            [ProtoMember(1)]
            public long Size { get; set; }

            [DataMember]
            [ProtoMember(2)]
            public cyroRel.Common.NorneniaFileHandle ExternalId { get; set; }

            /// <summary>
            /// Carries neither DataMember nor ProtoMember, so this stream is never serialized and
            /// exists only in the local object.
            /// </summary>
            [IgnoreDataMember]
            public System.IO.Stream InlineData { get; set; }
        }

        /// <summary>
        /// DataContract serialization writes these members by name and protobuf by number, so
        /// renaming or renumbering them changes the serialized form.
        /// </summary>
        [DataContract]
        public enum ActionFlag
        {
            [EnumMember]
            none = 0,
            [EnumMember]
            upload = 1,
            [EnumMember]
            download = 2,
            [EnumMember]
            delete = 3
        }
    }
}
