/*
 * Options of an archive call, carried as a WCF data contract.
 */
using System.Runtime.Serialization;

namespace Nornenia.WCF
{
    [DataContract]
    public class ArchiveOptions
    {
        /// <summary>
        /// Nullable, so a missing retention differs from zero months.
        /// </summary>
        [DataMember]
        public int? ExplicitRetentionTimeMonths { get; set; }

        [DataMember]
        public int ExplicitStorageSchemeId { get; set; }

        [DataMember]
        public bool RawMode { get; set; }
    }
}
