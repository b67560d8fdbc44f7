using System;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantSchemeAdd", IsWrapped = true)]
    internal class TenantSchemeAddRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Guid clientId;

        public TenantSchemeAddRequest()
        {
        }

        public TenantSchemeAddRequest(Guid clientId)
        {
            this.clientId = clientId;
        }
    }
}
