/*
 * Describes a composite file: one primary file id, its kind, and an array of attachment entries,
 * each pointing to its own stored file. The DataMember orders fix the serialized field sequence,
 * and the parameterless constructors let a serializer create instances before filling their
 * properties.
 */
using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive
{
    /// <summary>A file made of a primary file (mail or Office document) and its attachments.</summary>
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class FileIdAttachments
    {
        /// <summary>
        /// DataContractSerializer writes these values by name, so renaming a member changes the
        /// serialized form.
        /// </summary>
        public enum PrimaryFileType
        {
            EmlFile,
            MicrosoftFile,
            MsgFile
        }

        [Serializable]
        [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
        public class AttachmentFile
        {
            public AttachmentFile() { }

            /// <summary>
            /// This constructor leaves AttachmentPath unset, so it stays null until it is assigned.
            /// </summary>
            public AttachmentFile(FileID file, int attachmentIndex, DateTime modificationTime)
            {
                File = file;
                AttachmentIndex = attachmentIndex;
                ModificationTime = modificationTime;
            }

            [DataMember(Order = 1)] public FileID File { get; set; }
            [DataMember(Order = 2)] public int AttachmentIndex { get; set; }
            [DataMember(Order = 3)] public DateTime ModificationTime { get; set; }
            [DataMember(Order = 4)] public string AttachmentPath { get; set; }
        }

        public FileIdAttachments() { }

        public FileIdAttachments(FileID primaryFile, PrimaryFileType type, AttachmentFile[] attachments)
        {
            PrimaryFile = primaryFile;
            Type = type;
            Attachments = attachments;
        }

        [DataMember(Order = 1)] public FileID PrimaryFile { get; set; }
        [DataMember(Order = 2)] public PrimaryFileType Type { get; set; }
        [DataMember(Order = 3)] public AttachmentFile[] Attachments { get; set; }

        /// <summary>
        /// Gives the kind, the primary id and the attachment count, for example "MsgFile &lt;id&gt;
        /// +3". A null array counts as 0.
        /// </summary>
        public override string ToString() => Type + " " + PrimaryFile + " +" + (Attachments?.Length ?? 0);
    }
}
