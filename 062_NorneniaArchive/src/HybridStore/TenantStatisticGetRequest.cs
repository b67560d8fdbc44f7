using System;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantStatisticGet", IsWrapped = true)]
    internal class TenantStatisticGetRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Guid clientId;

        public TenantStatisticGetRequest()
        {
        }

        public TenantStatisticGetRequest(Guid clientId)
        {
            this.clientId = clientId;
        }
    }
}
