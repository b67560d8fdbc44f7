using System;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantUserAdd", IsWrapped = true)]
    internal class TenantUserAddRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Guid clientId;

        public TenantUserAddRequest()
        {
        }

        public TenantUserAddRequest(Guid clientId)
        {
            this.clientId = clientId;
        }
    }
}
