using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantLocationChangeResponse", IsWrapped = true)]
    internal class TenantLocationChangeResponse
    {
    }
}
