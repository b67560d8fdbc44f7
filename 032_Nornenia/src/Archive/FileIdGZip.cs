/*
 * Wraps the id of the uncompressed file. ToString prefixes that id with "gzip of ", and the
 * parameterless constructor serves the serializer.
 */
using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive
{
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
}
