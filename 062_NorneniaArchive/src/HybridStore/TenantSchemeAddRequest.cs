// Added for the build (issue 14): the IHybridStoreConfig message contracts that src/HybridStore/HybridStore.cs
// (the svcutil-generated tenant administration contract) names but the repo lacks. Every request
// carries the tenant (clientId), as the generated Tenant* requests in src/HybridStore do; nothing in
// the repo reads other members of these messages, so no others are declared.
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
