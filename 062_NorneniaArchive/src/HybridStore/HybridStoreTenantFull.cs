using System.Runtime.Serialization;

namespace Nornenia.Archive.HybridStore
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public class HybridStoreTenantFull : HybridStoreTenant
    {
    }
}
