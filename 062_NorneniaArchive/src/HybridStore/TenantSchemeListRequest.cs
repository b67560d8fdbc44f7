using System;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantSchemeList", IsWrapped = true)]
    internal class TenantSchemeListRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Guid clientId;

        public TenantSchemeListRequest()
        {
        }

        public TenantSchemeListRequest(Guid clientId)
        {
            this.clientId = clientId;
        }
    }
}
