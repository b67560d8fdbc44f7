using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantUserRemoveResponse", IsWrapped = true)]
    internal class TenantUserRemoveResponse
    {
    }
}
