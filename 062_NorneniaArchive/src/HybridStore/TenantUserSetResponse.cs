using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantUserSetResponse", IsWrapped = true)]
    internal class TenantUserSetResponse
    {
    }
}
