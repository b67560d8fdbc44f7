using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantSchemeRemoveResponse", IsWrapped = true)]
    internal class TenantSchemeRemoveResponse
    {
    }
}
