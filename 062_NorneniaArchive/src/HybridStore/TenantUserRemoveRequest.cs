using System;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantUserRemove", IsWrapped = true)]
    internal class TenantUserRemoveRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Guid clientId;

        public TenantUserRemoveRequest()
        {
        }

        public TenantUserRemoveRequest(Guid clientId)
        {
            this.clientId = clientId;
        }
    }
}
