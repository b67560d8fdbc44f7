using System.Runtime.Serialization;

namespace Nornenia.Archive.HybridStore
{
    /// <summary>The service operation a fault comes from (names as the service sends them).</summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public enum HybridStoreOperation
    {
        [EnumMember] unknown = 0,
        [EnumMember] writeFile,
        [EnumMember] readFile,
        [EnumMember] readFileRange,
        [EnumMember] infoFile,
        [EnumMember] verifyFile,
        [EnumMember] deleteFile,
        [EnumMember] duplicateFile,
        [EnumMember] changeRetentionTime,
        [EnumMember] listSchemes,
    }
}
