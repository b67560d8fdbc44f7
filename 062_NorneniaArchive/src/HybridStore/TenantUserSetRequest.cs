using System;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantUserSet", IsWrapped = true)]
    internal class TenantUserSetRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Guid clientId;

        public TenantUserSetRequest()
        {
        }

        public TenantUserSetRequest(Guid clientId)
        {
            this.clientId = clientId;
        }
    }
}
