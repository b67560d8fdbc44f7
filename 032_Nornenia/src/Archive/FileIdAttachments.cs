// Added for the build (issue 12): the kinds of "other" file id that FileID.OtherID holds and that
// NorneniaArchiveAccess lists as known DataContract types; declared nowhere in the repo. Members
// are those the callers (032, 062) use.
using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive
{
    /// <summary>Placeholder id of a content or extension that has no stored file yet.</summary>
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class FileIdEmpty
    {
        public FileIdEmpty() { }

        public FileIdEmpty(EID eid, string conId, string extId)
        {
            Eid = eid?.TextEid;
            ConId = conId;
            ExtId = extId;
        }

        [DataMember(Order = 1)] public string Eid { get; set; }
        [DataMember(Order = 2)] public string ConId { get; set; }
        [DataMember(Order = 3)] public string ExtId { get; set; }

        public override string ToString() => Eid + "/" + ConId + "/" + ExtId;
    }

    /// <summary>A file in the Nornenia 3 file system (store, medium, path; optional Centera clip).</summary>
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class Nornenia3File
    {
        [DataMember(Order = 1)] public int Crc32 { get; set; }
        [DataMember(Order = 2)] public string Store { get; set; }
        [DataMember(Order = 3)] public int Med { get; set; }
        [DataMember(Order = 4)] public string Path { get; set; }
        [DataMember(Order = 5)] public string FileName { get; set; }
        [DataMember(Order = 6)] public string CenteraID { get; set; }

        public override string ToString() => Store + ":" + Med + ":" + Path;
    }

    /// <summary>A duplicate that stands for the file with another id.</summary>
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class FileIdDuplicate
    {
        public FileIdDuplicate() { }
        public FileIdDuplicate(FileID fileId) { FileID = fileId; }
        [DataMember(Order = 1)] public FileID FileID { get; set; }
        public override string ToString() => "duplicate of " + FileID;
    }

    /// <summary>A file kept on the shelf (a plain file path with its MD5).</summary>
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class FileIdSheleved
    {
        public FileIdSheleved() { }
        public FileIdSheleved(string filePath, Md5Value md5) { FilePath = filePath; Md5 = md5; }
        [DataMember(Order = 1)] public string FilePath { get; set; }
        [DataMember(Order = 2)] public Md5Value Md5 { get; set; }
        public override string ToString() => FilePath;
    }

    /// <summary>The gzip-compressed form of another file.</summary>
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class FileIdGZip
    {
        public FileIdGZip() { }
        public FileIdGZip(FileID primaryFile) { PrimaryFile = primaryFile; }
        [DataMember(Order = 1)] public FileID PrimaryFile { get; set; }
        public override string ToString() => "gzip of " + PrimaryFile;
    }

    /// <summary>A file in the hybrid store (its id there and the archive).</summary>
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class HybridStoreFile
    {
        public HybridStoreFile() { }
        public HybridStoreFile(long id, short archive) { Id = id; Archive = archive; }
        [DataMember(Order = 1)] public long Id { get; set; }
        [DataMember(Order = 2)] public short Archive { get; set; }

        public static FileID CreateFileId(long id, short archive) => new FileID(new HybridStoreFile(id, archive));

        /// <summary>The hybrid-store id of a file id, or 0 when it is no hybrid-store file.</summary>
        public static long GetHsFileId(FileID fileId) => (fileId.OtherID as HybridStoreFile)?.Id ?? 0L;

        public override string ToString() => "HS " + Archive + ":" + Id;
    }

    /// <summary>A file in the local storage directory.</summary>
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class NorneniaLocalStorage
    {
        public NorneniaLocalStorage() { }
        public NorneniaLocalStorage(string path) { Path = path; }
        [DataMember(Order = 1)] public string Path { get; set; }
        public override string ToString() => Path;
    }

    /// <summary>A file made of a primary file (mail or Office document) and its attachments.</summary>
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class FileIdAttachments
    {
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

        public override string ToString() => Type + " " + PrimaryFile + " +" + (Attachments?.Length ?? 0);
    }
}
