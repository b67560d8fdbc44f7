using System.Runtime.Serialization;

namespace Nornenia.Archive.HybridStore
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public class HybridStoreLocation
    {
        [DataMember] public int LocationId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Path { get; set; }
    }
}
