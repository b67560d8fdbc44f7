using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantDatabaseUpdateResponse", IsWrapped = true)]
    internal class TenantDatabaseUpdateResponse
    {
    }
}
