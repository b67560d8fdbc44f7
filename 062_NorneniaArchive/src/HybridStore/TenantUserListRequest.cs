using System;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantUserList", IsWrapped = true)]
    internal class TenantUserListRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Guid clientId;

        public TenantUserListRequest()
        {
        }

        public TenantUserListRequest(Guid clientId)
        {
            this.clientId = clientId;
        }
    }
}
