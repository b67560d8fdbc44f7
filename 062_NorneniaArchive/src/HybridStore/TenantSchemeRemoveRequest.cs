using System;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantSchemeRemove", IsWrapped = true)]
    internal class TenantSchemeRemoveRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Guid clientId;

        public TenantSchemeRemoveRequest()
        {
        }

        public TenantSchemeRemoveRequest(Guid clientId)
        {
            this.clientId = clientId;
        }
    }
}
