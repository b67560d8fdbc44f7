using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobStartSchedulerResponse", IsWrapped = true)]
    internal class TenantJobStartSchedulerResponse
    {
    }
}
