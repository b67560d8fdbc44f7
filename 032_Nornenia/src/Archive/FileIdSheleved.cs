using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive
{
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
}
