using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantUserListResponse", IsWrapped = true)]
    internal class TenantUserListResponse
    {
    }
}
