using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobRemoveResponse", IsWrapped = true)]
    internal class TenantJobRemoveResponse
    {
    }
}
