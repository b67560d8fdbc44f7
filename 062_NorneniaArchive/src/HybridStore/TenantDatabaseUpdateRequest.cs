using System;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantDatabaseUpdate", IsWrapped = true)]
    internal class TenantDatabaseUpdateRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Guid clientId;

        public TenantDatabaseUpdateRequest()
        {
        }

        public TenantDatabaseUpdateRequest(Guid clientId)
        {
            this.clientId = clientId;
        }
    }
}
