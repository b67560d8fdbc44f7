using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantStatisticGetResponse", IsWrapped = true)]
    internal class TenantStatisticGetResponse
    {
    }
}
