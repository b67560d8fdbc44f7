using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantLocationRemoveResponse", IsWrapped = true)]
    internal class TenantLocationRemoveResponse
    {
    }
}
