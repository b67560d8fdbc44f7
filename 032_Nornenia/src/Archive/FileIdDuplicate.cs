using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive
{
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
}
