using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive.HybridStore
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public class HybridStoreTenant
    {
        [DataMember] public Guid ClientId { get; set; }
        [DataMember] public string Name { get; set; }
    }
}
