using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive
{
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
}
