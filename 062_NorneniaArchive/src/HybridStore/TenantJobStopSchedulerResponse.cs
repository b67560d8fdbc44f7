using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobStopSchedulerResponse", IsWrapped = true)]
    internal class TenantJobStopSchedulerResponse
    {
    }
}
