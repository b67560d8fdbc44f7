using System.Runtime.Serialization;

namespace Nornenia.Archive.HybridStore
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public class HybridStoreScheme
    {
        [DataMember] public int SchemeId { get; set; }
        [DataMember] public string Name { get; set; }
    }
}
