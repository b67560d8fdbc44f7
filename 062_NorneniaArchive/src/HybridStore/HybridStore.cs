namespace Nornenia.Archive.HybridStore {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="HybridStore.IHybridStoreConfig")]
    internal interface IHybridStoreConfig {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantStatisticGet", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantStatisticGetResponse")]
        TenantStatisticGetResponse TenantStatisticGet(TenantStatisticGetRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantStatisticGet", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantStatisticGetResponse")]
        System.Threading.Tasks.Task<TenantStatisticGetResponse> TenantStatisticGetAsync(TenantStatisticGetRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantDatabaseUpdate", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantDatabaseUpdateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantDatabaseUpdateHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantDatabaseUpdateResponse TenantDatabaseUpdate(TenantDatabaseUpdateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantDatabaseUpdate", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantDatabaseUpdateResponse")]
        System.Threading.Tasks.Task<TenantDatabaseUpdateResponse> TenantDatabaseUpdateAsync(TenantDatabaseUpdateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantUserList", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantUserListResponse")]
        TenantUserListResponse TenantUserList(TenantUserListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantUserList", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantUserListResponse")]
        System.Threading.Tasks.Task<TenantUserListResponse> TenantUserListAsync(TenantUserListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantUserAdd", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantUserAddResponse")]
        TenantUserAddResponse TenantUserAdd(TenantUserAddRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantUserAdd", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantUserAddResponse")]
        System.Threading.Tasks.Task<TenantUserAddResponse> TenantUserAddAsync(TenantUserAddRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantUserRemove", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantUserRemoveResponse")]
        TenantUserRemoveResponse TenantUserRemove(TenantUserRemoveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantUserRemove", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantUserRemoveResponse")]
        System.Threading.Tasks.Task<TenantUserRemoveResponse> TenantUserRemoveAsync(TenantUserRemoveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantUserSet", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantUserSetResponse")]
        TenantUserSetResponse TenantUserSet(TenantUserSetRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantUserSet", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantUserSetResponse")]
        System.Threading.Tasks.Task<TenantUserSetResponse> TenantUserSetAsync(TenantUserSetRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantSchemeList", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantSchemeListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantSchemeListHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantSchemeListResponse TenantSchemeList(TenantSchemeListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantSchemeList", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantSchemeListResponse")]
        System.Threading.Tasks.Task<TenantSchemeListResponse> TenantSchemeListAsync(TenantSchemeListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantSchemeAdd", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantSchemeAddResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantSchemeAddHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantSchemeAddResponse TenantSchemeAdd(TenantSchemeAddRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantSchemeAdd", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantSchemeAddResponse")]
        System.Threading.Tasks.Task<TenantSchemeAddResponse> TenantSchemeAddAsync(TenantSchemeAddRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantSchemeRemove", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantSchemeRemoveResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantSchemeRemoveHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantSchemeRemoveResponse TenantSchemeRemove(TenantSchemeRemoveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantSchemeRemove", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantSchemeRemoveResponse")]
        System.Threading.Tasks.Task<TenantSchemeRemoveResponse> TenantSchemeRemoveAsync(TenantSchemeRemoveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantSchemeChange", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantSchemeChangeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantSchemeChangeHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantSchemeChangeResponse TenantSchemeChange(TenantSchemeChangeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantSchemeChange", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantSchemeChangeResponse")]
        System.Threading.Tasks.Task<TenantSchemeChangeResponse> TenantSchemeChangeAsync(TenantSchemeChangeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantLocationList", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantLocationListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantLocationListHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantLocationListResponse TenantLocationList(TenantLocationListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantLocationList", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantLocationListResponse")]
        System.Threading.Tasks.Task<TenantLocationListResponse> TenantLocationListAsync(TenantLocationListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantLocationAdd", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantLocationAddResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantLocationAddHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantLocationAddResponse TenantLocationAdd(TenantLocationAddRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantLocationAdd", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantLocationAddResponse")]
        System.Threading.Tasks.Task<TenantLocationAddResponse> TenantLocationAddAsync(TenantLocationAddRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantLocationRemove", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantLocationRemoveResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantLocationRemoveHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantLocationRemoveResponse TenantLocationRemove(TenantLocationRemoveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantLocationRemove", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantLocationRemoveResponse")]
        System.Threading.Tasks.Task<TenantLocationRemoveResponse> TenantLocationRemoveAsync(TenantLocationRemoveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantLocationChange", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantLocationChangeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantLocationChangeHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantLocationChangeResponse TenantLocationChange(TenantLocationChangeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantLocationChange", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantLocationChangeResponse")]
        System.Threading.Tasks.Task<TenantLocationChangeResponse> TenantLocationChangeAsync(TenantLocationChangeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobList", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantJobListHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantJobListResponse TenantJobList(TenantJobListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobList", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobListResponse")]
        System.Threading.Tasks.Task<TenantJobListResponse> TenantJobListAsync(TenantJobListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobFind", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobFindResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantJobFindHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantJobFindResponse TenantJobFind(TenantJobFindRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobFind", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobFindResponse")]
        System.Threading.Tasks.Task<TenantJobFindResponse> TenantJobFindAsync(TenantJobFindRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobAdd", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobAddResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantJobAddHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantJobAddResponse TenantJobAdd(TenantJobAddRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobAdd", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobAddResponse")]
        System.Threading.Tasks.Task<TenantJobAddResponse> TenantJobAddAsync(TenantJobAddRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobRemove", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobRemoveResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantJobRemoveHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantJobRemoveResponse TenantJobRemove(TenantJobRemoveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobRemove", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobRemoveResponse")]
        System.Threading.Tasks.Task<TenantJobRemoveResponse> TenantJobRemoveAsync(TenantJobRemoveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobChange", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobChangeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantJobChangeHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantJobChangeResponse TenantJobChange(TenantJobChangeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobChange", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobChangeResponse")]
        System.Threading.Tasks.Task<TenantJobChangeResponse> TenantJobChangeAsync(TenantJobChangeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobGetStatus", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobGetStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantJobGetStatusHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantJobGetStatusResponse TenantJobGetStatus(TenantJobGetStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobGetStatus", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobGetStatusResponse")]
        System.Threading.Tasks.Task<TenantJobGetStatusResponse> TenantJobGetStatusAsync(TenantJobGetStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobStartScheduler", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobStartSchedulerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantJobStartSchedulerHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantJobStartSchedulerResponse TenantJobStartScheduler(TenantJobStartSchedulerRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobStartScheduler", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobStartSchedulerResponse")]
        System.Threading.Tasks.Task<TenantJobStartSchedulerResponse> TenantJobStartSchedulerAsync(TenantJobStartSchedulerRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobStopScheduler", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobStopSchedulerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HybridStoreFault1), Action="http://tempuri.org/IHybridStoreConfig/TenantJobStopSchedulerHybridStoreFaultFault", Name="HybridStoreFault", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        TenantJobStopSchedulerResponse TenantJobStopScheduler(TenantJobStopSchedulerRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/TenantJobStopScheduler", ReplyAction="http://tempuri.org/IHybridStoreConfig/TenantJobStopSchedulerResponse")]
        System.Threading.Tasks.Task<TenantJobStopSchedulerResponse> TenantJobStopSchedulerAsync(TenantJobStopSchedulerRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/AdminListTenants", ReplyAction="http://tempuri.org/IHybridStoreConfig/AdminListTenantsResponse")]
        AdminListTenantsResponse AdminListTenants(AdminListTenantsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/AdminListTenants", ReplyAction="http://tempuri.org/IHybridStoreConfig/AdminListTenantsResponse")]
        System.Threading.Tasks.Task<AdminListTenantsResponse> AdminListTenantsAsync(AdminListTenantsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/AdminGetTenant", ReplyAction="http://tempuri.org/IHybridStoreConfig/AdminGetTenantResponse")]
        AdminGetTenantResponse AdminGetTenant(AdminGetTenantRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/AdminGetTenant", ReplyAction="http://tempuri.org/IHybridStoreConfig/AdminGetTenantResponse")]
        System.Threading.Tasks.Task<AdminGetTenantResponse> AdminGetTenantAsync(AdminGetTenantRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/AdminCreateTenant", ReplyAction="http://tempuri.org/IHybridStoreConfig/AdminCreateTenantResponse")]
        AdminCreateTenantResponse AdminCreateTenant(AdminCreateTenantRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHybridStoreConfig/AdminCreateTenant", ReplyAction="http://tempuri.org/IHybridStoreConfig/AdminCreateTenantResponse")]
        System.Threading.Tasks.Task<AdminCreateTenantResponse> AdminCreateTenantAsync(AdminCreateTenantRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobDays", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API.Config")]
    internal enum JobDays : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Monday = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tuesday = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Wednesday = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Thursday = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Friday = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Saturday = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sunday = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllDays = 127,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Weekdays = 31,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Weekend = 96,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobStatus", Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API.Config")]
    internal enum JobStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopped = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sleeping = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Working = 3,
    }
}
