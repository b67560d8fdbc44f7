// Added for the build (issue 14): the IHybridStoreConfig message contracts that src/HybridStore/HybridStore.cs
// (the svcutil-generated tenant administration contract) names but the repo lacks. Every request
// carries the tenant (clientId), as the generated Tenant* requests in src/HybridStore do; nothing in
// the repo reads other members of these messages, so no others are declared.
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

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantDatabaseUpdateResponse", IsWrapped = true)]
    internal class TenantDatabaseUpdateResponse
    {
    }

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobChangeResponse", IsWrapped = true)]
    internal class TenantJobChangeResponse
    {
    }

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobRemoveResponse", IsWrapped = true)]
    internal class TenantJobRemoveResponse
    {
    }

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobStartSchedulerResponse", IsWrapped = true)]
    internal class TenantJobStartSchedulerResponse
    {
    }

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobStopSchedulerResponse", IsWrapped = true)]
    internal class TenantJobStopSchedulerResponse
    {
    }

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantLocationChangeResponse", IsWrapped = true)]
    internal class TenantLocationChangeResponse
    {
    }

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantLocationRemoveResponse", IsWrapped = true)]
    internal class TenantLocationRemoveResponse
    {
    }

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

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantSchemeAddResponse", IsWrapped = true)]
    internal class TenantSchemeAddResponse
    {
    }

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantSchemeChangeResponse", IsWrapped = true)]
    internal class TenantSchemeChangeResponse
    {
    }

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

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantSchemeListResponse", IsWrapped = true)]
    internal class TenantSchemeListResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public HybridStoreScheme[] TenantSchemeListResult;
    }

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

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantSchemeRemoveResponse", IsWrapped = true)]
    internal class TenantSchemeRemoveResponse
    {
    }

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

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantStatisticGetResponse", IsWrapped = true)]
    internal class TenantStatisticGetResponse
    {
    }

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

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantUserAddResponse", IsWrapped = true)]
    internal class TenantUserAddResponse
    {
    }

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

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantUserListResponse", IsWrapped = true)]
    internal class TenantUserListResponse
    {
    }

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

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantUserRemoveResponse", IsWrapped = true)]
    internal class TenantUserRemoveResponse
    {
    }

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

    [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantUserSetResponse", IsWrapped = true)]
    internal class TenantUserSetResponse
    {
    }

}
