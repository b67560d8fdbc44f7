using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantSchemeListResponse", IsWrapped = true)]
    internal class TenantSchemeListResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public HybridStoreScheme[] TenantSchemeListResult;
    }
}
