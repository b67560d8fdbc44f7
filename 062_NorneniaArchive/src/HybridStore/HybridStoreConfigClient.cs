namespace Nornenia.Archive.HybridStore {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class HybridStoreConfigClient : System.ServiceModel.ClientBase<IHybridStoreConfig>, IHybridStoreConfig {
        public HybridStoreConfigClient() {
        }

        public HybridStoreConfigClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public HybridStoreConfigClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public HybridStoreConfigClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public HybridStoreConfigClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public TenantStatisticGetResponse TenantStatisticGet(TenantStatisticGetRequest request) {
            return base.Channel.TenantStatisticGet(request);
        }

        public System.Threading.Tasks.Task<TenantStatisticGetResponse> TenantStatisticGetAsync(TenantStatisticGetRequest request) {
            return base.Channel.TenantStatisticGetAsync(request);
        }

        public TenantDatabaseUpdateResponse TenantDatabaseUpdate(TenantDatabaseUpdateRequest request) {
            return base.Channel.TenantDatabaseUpdate(request);
        }

        public System.Threading.Tasks.Task<TenantDatabaseUpdateResponse> TenantDatabaseUpdateAsync(TenantDatabaseUpdateRequest request) {
            return base.Channel.TenantDatabaseUpdateAsync(request);
        }

        public TenantUserListResponse TenantUserList(TenantUserListRequest request) {
            return base.Channel.TenantUserList(request);
        }

        public System.Threading.Tasks.Task<TenantUserListResponse> TenantUserListAsync(TenantUserListRequest request) {
            return base.Channel.TenantUserListAsync(request);
        }

        public TenantUserAddResponse TenantUserAdd(TenantUserAddRequest request) {
            return base.Channel.TenantUserAdd(request);
        }

        public System.Threading.Tasks.Task<TenantUserAddResponse> TenantUserAddAsync(TenantUserAddRequest request) {
            return base.Channel.TenantUserAddAsync(request);
        }

        public TenantUserRemoveResponse TenantUserRemove(TenantUserRemoveRequest request) {
            return base.Channel.TenantUserRemove(request);
        }

        public System.Threading.Tasks.Task<TenantUserRemoveResponse> TenantUserRemoveAsync(TenantUserRemoveRequest request) {
            return base.Channel.TenantUserRemoveAsync(request);
        }

        public TenantUserSetResponse TenantUserSet(TenantUserSetRequest request) {
            return base.Channel.TenantUserSet(request);
        }

        public System.Threading.Tasks.Task<TenantUserSetResponse> TenantUserSetAsync(TenantUserSetRequest request) {
            return base.Channel.TenantUserSetAsync(request);
        }

        public TenantSchemeListResponse TenantSchemeList(TenantSchemeListRequest request) {
            return base.Channel.TenantSchemeList(request);
        }

        public System.Threading.Tasks.Task<TenantSchemeListResponse> TenantSchemeListAsync(TenantSchemeListRequest request) {
            return base.Channel.TenantSchemeListAsync(request);
        }

        public TenantSchemeAddResponse TenantSchemeAdd(TenantSchemeAddRequest request) {
            return base.Channel.TenantSchemeAdd(request);
        }

        public System.Threading.Tasks.Task<TenantSchemeAddResponse> TenantSchemeAddAsync(TenantSchemeAddRequest request) {
            return base.Channel.TenantSchemeAddAsync(request);
        }

        public TenantSchemeRemoveResponse TenantSchemeRemove(TenantSchemeRemoveRequest request) {
            return base.Channel.TenantSchemeRemove(request);
        }

        public System.Threading.Tasks.Task<TenantSchemeRemoveResponse> TenantSchemeRemoveAsync(TenantSchemeRemoveRequest request) {
            return base.Channel.TenantSchemeRemoveAsync(request);
        }

        public TenantSchemeChangeResponse TenantSchemeChange(TenantSchemeChangeRequest request) {
            return base.Channel.TenantSchemeChange(request);
        }

        public System.Threading.Tasks.Task<TenantSchemeChangeResponse> TenantSchemeChangeAsync(TenantSchemeChangeRequest request) {
            return base.Channel.TenantSchemeChangeAsync(request);
        }

        public TenantLocationListResponse TenantLocationList(TenantLocationListRequest request) {
            return base.Channel.TenantLocationList(request);
        }

        public System.Threading.Tasks.Task<TenantLocationListResponse> TenantLocationListAsync(TenantLocationListRequest request) {
            return base.Channel.TenantLocationListAsync(request);
        }

        public TenantLocationAddResponse TenantLocationAdd(TenantLocationAddRequest request) {
            return base.Channel.TenantLocationAdd(request);
        }

        public System.Threading.Tasks.Task<TenantLocationAddResponse> TenantLocationAddAsync(TenantLocationAddRequest request) {
            return base.Channel.TenantLocationAddAsync(request);
        }

        public TenantLocationRemoveResponse TenantLocationRemove(TenantLocationRemoveRequest request) {
            return base.Channel.TenantLocationRemove(request);
        }

        public System.Threading.Tasks.Task<TenantLocationRemoveResponse> TenantLocationRemoveAsync(TenantLocationRemoveRequest request) {
            return base.Channel.TenantLocationRemoveAsync(request);
        }

        public TenantLocationChangeResponse TenantLocationChange(TenantLocationChangeRequest request) {
            return base.Channel.TenantLocationChange(request);
        }

        public System.Threading.Tasks.Task<TenantLocationChangeResponse> TenantLocationChangeAsync(TenantLocationChangeRequest request) {
            return base.Channel.TenantLocationChangeAsync(request);
        }

        public TenantJobListResponse TenantJobList(TenantJobListRequest request) {
            return base.Channel.TenantJobList(request);
        }

        public System.Threading.Tasks.Task<TenantJobListResponse> TenantJobListAsync(TenantJobListRequest request) {
            return base.Channel.TenantJobListAsync(request);
        }

        public TenantJobFindResponse TenantJobFind(TenantJobFindRequest request) {
            return base.Channel.TenantJobFind(request);
        }

        public System.Threading.Tasks.Task<TenantJobFindResponse> TenantJobFindAsync(TenantJobFindRequest request) {
            return base.Channel.TenantJobFindAsync(request);
        }

        public TenantJobAddResponse TenantJobAdd(TenantJobAddRequest request) {
            return base.Channel.TenantJobAdd(request);
        }

        public System.Threading.Tasks.Task<TenantJobAddResponse> TenantJobAddAsync(TenantJobAddRequest request) {
            return base.Channel.TenantJobAddAsync(request);
        }

        public TenantJobRemoveResponse TenantJobRemove(TenantJobRemoveRequest request) {
            return base.Channel.TenantJobRemove(request);
        }

        public System.Threading.Tasks.Task<TenantJobRemoveResponse> TenantJobRemoveAsync(TenantJobRemoveRequest request) {
            return base.Channel.TenantJobRemoveAsync(request);
        }

        public TenantJobChangeResponse TenantJobChange(TenantJobChangeRequest request) {
            return base.Channel.TenantJobChange(request);
        }

        public System.Threading.Tasks.Task<TenantJobChangeResponse> TenantJobChangeAsync(TenantJobChangeRequest request) {
            return base.Channel.TenantJobChangeAsync(request);
        }

        public TenantJobGetStatusResponse TenantJobGetStatus(TenantJobGetStatusRequest request) {
            return base.Channel.TenantJobGetStatus(request);
        }

        public System.Threading.Tasks.Task<TenantJobGetStatusResponse> TenantJobGetStatusAsync(TenantJobGetStatusRequest request) {
            return base.Channel.TenantJobGetStatusAsync(request);
        }

        public TenantJobStartSchedulerResponse TenantJobStartScheduler(TenantJobStartSchedulerRequest request) {
            return base.Channel.TenantJobStartScheduler(request);
        }

        public System.Threading.Tasks.Task<TenantJobStartSchedulerResponse> TenantJobStartSchedulerAsync(TenantJobStartSchedulerRequest request) {
            return base.Channel.TenantJobStartSchedulerAsync(request);
        }

        public TenantJobStopSchedulerResponse TenantJobStopScheduler(TenantJobStopSchedulerRequest request) {
            return base.Channel.TenantJobStopScheduler(request);
        }

        public System.Threading.Tasks.Task<TenantJobStopSchedulerResponse> TenantJobStopSchedulerAsync(TenantJobStopSchedulerRequest request) {
            return base.Channel.TenantJobStopSchedulerAsync(request);
        }

        public AdminListTenantsResponse AdminListTenants(AdminListTenantsRequest request) {
            return base.Channel.AdminListTenants(request);
        }

        public System.Threading.Tasks.Task<AdminListTenantsResponse> AdminListTenantsAsync(AdminListTenantsRequest request) {
            return base.Channel.AdminListTenantsAsync(request);
        }

        public AdminGetTenantResponse AdminGetTenant(AdminGetTenantRequest request) {
            return base.Channel.AdminGetTenant(request);
        }

        public System.Threading.Tasks.Task<AdminGetTenantResponse> AdminGetTenantAsync(AdminGetTenantRequest request) {
            return base.Channel.AdminGetTenantAsync(request);
        }

        public AdminCreateTenantResponse AdminCreateTenant(AdminCreateTenantRequest request) {
            return base.Channel.AdminCreateTenant(request);
        }

        public System.Threading.Tasks.Task<AdminCreateTenantResponse> AdminCreateTenantAsync(AdminCreateTenantRequest request) {
            return base.Channel.AdminCreateTenantAsync(request);
        }
    }
}
