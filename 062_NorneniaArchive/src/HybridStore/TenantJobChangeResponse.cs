using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobChangeResponse", IsWrapped = true)]
    internal class TenantJobChangeResponse
    {
    }
}
