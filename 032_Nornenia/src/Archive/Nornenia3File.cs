/*
 * Holds where one stored file lives as a data contract: store, medium number, path and file name,
 * plus a CRC-32 value and a CenteraID, serialised in the declared member order.
 */
using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive
{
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

        /// <summary>
        /// Joins only Store, Med and Path, so Store "S1", Med 3, Path "a/b" gives "S1:3:a/b".
        /// </summary>
        public override string ToString() => Store + ":" + Med + ":" + Path;
    }
}
