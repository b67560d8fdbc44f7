using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantSchemeChangeResponse", IsWrapped = true)]
    internal class TenantSchemeChangeResponse
    {
    }
}
