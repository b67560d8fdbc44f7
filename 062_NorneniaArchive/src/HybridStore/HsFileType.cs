using System.Runtime.Serialization;

namespace Nornenia.Archive.HybridStore
{
    /// <summary>File kind of a stored file.</summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public enum HsFileType
    {
        [EnumMember] World = 0,
        [EnumMember] Local = 1,
    }
}
