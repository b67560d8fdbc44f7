using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantSchemeAddResponse", IsWrapped = true)]
    internal class TenantSchemeAddResponse
    {
    }
}
