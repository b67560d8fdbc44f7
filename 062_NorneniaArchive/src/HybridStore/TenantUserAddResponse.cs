using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantUserAddResponse", IsWrapped = true)]
    internal class TenantUserAddResponse
    {
    }
}
