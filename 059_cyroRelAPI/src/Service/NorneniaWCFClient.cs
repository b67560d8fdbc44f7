namespace cyroRel.API.Service
{
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class NorneniaWCFClient : System.ServiceModel.ClientBase<INorneniaWCF>, INorneniaWCF
    {
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(
            System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, 
            System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        public NorneniaWCFClient() : 
                base(GetDefaultBinding(), GetDefaultEndpointAddress())
        {
            this.Endpoint.Name = EndpointConfiguration.WSHttpBinding_INorneniaWCF.ToString();
            ConfigureEndpoint(
                this.Endpoint, 
                this.ClientCredentials);
        }
        
        public NorneniaWCFClient(EndpointConfiguration endpointConfiguration) : 
                base(GetBindingForEndpoint(endpointConfiguration), GetEndpointAddress(endpointConfiguration))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(
                this.Endpoint, 
                this.ClientCredentials);
        }
        
        public NorneniaWCFClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(
                this.Endpoint, 
                this.ClientCredentials);
        }
        
        public NorneniaWCFClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(GetBindingForEndpoint(endpointConfiguration), remoteAddress)
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(
                this.Endpoint, 
                this.ClientCredentials);
        }
        
        public NorneniaWCFClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }


        public System.Collections.Generic.Dictionary<string, int> GetFolderTemplateLimits()
        {
            return base.Channel.GetFolderTemplateLimits();
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, int>> GetFolderTemplateLimitsAsync()
        {
            return base.Channel.GetFolderTemplateLimitsAsync();
        }

        public cyroRel.Common.FolderTemplates.FolderTemplateResult GetFolderTemplates(cyroRel.Common.FolderTemplates.FolderTemplateFilter filter)
        {
            return base.Channel.GetFolderTemplates(filter);
        }

        public System.Threading.Tasks.Task<cyroRel.Common.FolderTemplates.FolderTemplateResult> GetFolderTemplatesAsync(cyroRel.Common.FolderTemplates.FolderTemplateFilter filter)
        {
            return base.Channel.GetFolderTemplatesAsync(filter);
        }

        public cyroRel.Common.FolderTemplates.FolderTemplateResult CreateFolderTemplate(cyroRel.Common.FolderTemplates.FolderTemplate template, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack)
        {
            return base.Channel.CreateFolderTemplate(template, readBack);
        }

        public System.Threading.Tasks.Task<cyroRel.Common.FolderTemplates.FolderTemplateResult> CreateFolderTemplateAsync(cyroRel.Common.FolderTemplates.FolderTemplate template, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack)
        {
            return base.Channel.CreateFolderTemplateAsync(template, readBack);
        }

        public cyroRel.Common.FolderTemplates.FolderTemplateResult UpdateFolderTemplate(cyroRel.Common.FolderTemplates.FolderTemplate template, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack)
        {
            return base.Channel.UpdateFolderTemplate(template, readBack);
        }

        public System.Threading.Tasks.Task<cyroRel.Common.FolderTemplates.FolderTemplateResult> UpdateFolderTemplateAsync(cyroRel.Common.FolderTemplates.FolderTemplate template, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack)
        {
            return base.Channel.UpdateFolderTemplateAsync(template, readBack);
        }

        public cyroRel.Common.FolderTemplates.FolderTemplateResult DeleteFolderTemplate(System.Guid folderTemplateId, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack)
        {
            return base.Channel.DeleteFolderTemplate(folderTemplateId, readBack);
        }

        public System.Threading.Tasks.Task<cyroRel.Common.FolderTemplates.FolderTemplateResult> DeleteFolderTemplateAsync(System.Guid folderTemplateId, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack)
        {
            return base.Channel.DeleteFolderTemplateAsync(folderTemplateId, readBack);
        }

        public System.Collections.Generic.List<Nornenia.API.CustomAction> GetActionsByDepartment(string pagelet, int tenantId, int userId)
        {
            return base.Channel.GetActionsByDepartment(pagelet, tenantId, userId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.CustomAction>> GetActionsByDepartmentAsync(string pagelet, int tenantId, int userId)
        {
            return base.Channel.GetActionsByDepartmentAsync(pagelet, tenantId, userId);
        }

        public System.Collections.Generic.List<Nornenia.API.CustomAction> GetActionsMultiple(System.Collections.Generic.List<string> pagelets, int userId)
        {
            return base.Channel.GetActionsMultiple(pagelets, userId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.CustomAction>> GetActionsMultipleAsync(System.Collections.Generic.List<string> pagelets, int userId)
        {
            return base.Channel.GetActionsMultipleAsync(pagelets, userId);
        }

        public int ActionCreate(Nornenia.API.CustomAction customAction)
        {
            return base.Channel.ActionCreate(customAction);
        }

        public System.Threading.Tasks.Task<int> ActionCreateAsync(Nornenia.API.CustomAction customAction)
        {
            return base.Channel.ActionCreateAsync(customAction);
        }

        public void ActionUpdate(Nornenia.API.CustomAction customAction)
        {
            base.Channel.ActionUpdate(customAction);
        }

        public System.Threading.Tasks.Task ActionUpdateAsync(Nornenia.API.CustomAction customAction)
        {
            return base.Channel.ActionUpdateAsync(customAction);
        }

        public void ActionDelete(Nornenia.API.CustomAction customAction)
        {
            base.Channel.ActionDelete(customAction);
        }

        public System.Threading.Tasks.Task ActionDeleteAsync(Nornenia.API.CustomAction customAction)
        {
            return base.Channel.ActionDeleteAsync(customAction);
        }

        public void ActionDeleteAll(string pagelet, string htmlId, bool includeDefault)
        {
            base.Channel.ActionDeleteAll(pagelet, htmlId, includeDefault);
        }

        public System.Threading.Tasks.Task ActionDeleteAllAsync(string pagelet, string htmlId, bool includeDefault)
        {
            return base.Channel.ActionDeleteAllAsync(pagelet, htmlId, includeDefault);
        }

        public void ActionReset(string pagelet, int tenantId)
        {
            base.Channel.ActionReset(pagelet, tenantId);
        }

        public System.Threading.Tasks.Task ActionResetAsync(string pagelet, int tenantId)
        {
            return base.Channel.ActionResetAsync(pagelet, tenantId);
        }

        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> AdminGetLookupTableRepositoriesSummary()
        {
            return base.Channel.AdminGetLookupTableRepositoriesSummary();
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>>> AdminGetLookupTableRepositoriesSummaryAsync()
        {
            return base.Channel.AdminGetLookupTableRepositoriesSummaryAsync();
        }

        public void AdminUpdateRepositories(short archiveId, System.Nullable<short> archiveUnitId)
        {
            base.Channel.AdminUpdateRepositories(archiveId, archiveUnitId);
        }

        public System.Threading.Tasks.Task AdminUpdateRepositoriesAsync(short archiveId, System.Nullable<short> archiveUnitId)
        {
            return base.Channel.AdminUpdateRepositoriesAsync(archiveId, archiveUnitId);
        }

        public int AdminCreateAURepository(AURepository aURepository)
        {
            return base.Channel.AdminCreateAURepository(aURepository);
        }

        public System.Threading.Tasks.Task<int> AdminCreateAURepositoryAsync(AURepository aURepository)
        {
            return base.Channel.AdminCreateAURepositoryAsync(aURepository);
        }

        public void AdminModifyRepository(int repositoryId, string repositoryName, string repositoryDesc, string componentId, int tenantId, int defaultAclId, ComponentStatus status)
        {
            base.Channel.AdminModifyRepository(repositoryId, repositoryName, repositoryDesc, componentId, tenantId, defaultAclId, status);
        }

        public System.Threading.Tasks.Task AdminModifyRepositoryAsync(int repositoryId, string repositoryName, string repositoryDesc, string componentId, int tenantId, int defaultAclId, ComponentStatus status)
        {
            return base.Channel.AdminModifyRepositoryAsync(repositoryId, repositoryName, repositoryDesc, componentId, tenantId, defaultAclId, status);
        }

        public void AdminDeleteRepository(int repositoryId)
        {
            base.Channel.AdminDeleteRepository(repositoryId);
        }

        public System.Threading.Tasks.Task AdminDeleteRepositoryAsync(int repositoryId)
        {
            return base.Channel.AdminDeleteRepositoryAsync(repositoryId);
        }

        public System.Collections.Generic.List<AURepository> AdminGetAURepositories(int tenantId)
        {
            return base.Channel.AdminGetAURepositories(tenantId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<AURepository>> AdminGetAURepositoriesAsync(int tenantId)
        {
            return base.Channel.AdminGetAURepositoriesAsync(tenantId);
        }

        public System.Collections.Generic.List<GsrRepository> AdminListGSRs(int tenantId, string siteName)
        {
            return base.Channel.AdminListGSRs(tenantId, siteName);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<GsrRepository>> AdminListGSRsAsync(int tenantId, string siteName)
        {
            return base.Channel.AdminListGSRsAsync(tenantId, siteName);
        }

        public System.Collections.Generic.List<DocumentRepository> AdminGetDocumentRepositories(int tenantId)
        {
            return base.Channel.AdminGetDocumentRepositories(tenantId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<DocumentRepository>> AdminGetDocumentRepositoriesAsync(int tenantId)
        {
            return base.Channel.AdminGetDocumentRepositoriesAsync(tenantId);
        }

        public System.Collections.Generic.List<FolderRepository> AdminGetFolderRepositories(int tenantId)
        {
            return base.Channel.AdminGetFolderRepositories(tenantId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<FolderRepository>> AdminGetFolderRepositoriesAsync(int tenantId)
        {
            return base.Channel.AdminGetFolderRepositoriesAsync(tenantId);
        }

        public AURepository AdminGetAURepository(int repositoryId)
        {
            return base.Channel.AdminGetAURepository(repositoryId);
        }

        public System.Threading.Tasks.Task<AURepository> AdminGetAURepositoryAsync(int repositoryId)
        {
            return base.Channel.AdminGetAURepositoryAsync(repositoryId);
        }

        public DocumentRepository AdminGetDocumentRepository(int repositoryId)
        {
            return base.Channel.AdminGetDocumentRepository(repositoryId);
        }

        public System.Threading.Tasks.Task<DocumentRepository> AdminGetDocumentRepositoryAsync(int repositoryId)
        {
            return base.Channel.AdminGetDocumentRepositoryAsync(repositoryId);
        }

        public System.Collections.Generic.List<SecurityInfoForArchiveUnit> AdminGetUsedSecurityForArchiveUnit(System.Nullable<short> archiveId, System.Collections.Generic.List<short> archiveUnitIds)
        {
            return base.Channel.AdminGetUsedSecurityForArchiveUnit(archiveId, archiveUnitIds);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<SecurityInfoForArchiveUnit>> AdminGetUsedSecurityForArchiveUnitAsync(System.Nullable<short> archiveId, System.Collections.Generic.List<short> archiveUnitIds)
        {
            return base.Channel.AdminGetUsedSecurityForArchiveUnitAsync(archiveId, archiveUnitIds);
        }

        public System.Collections.Generic.List<TableDetails> AdminGetLookupCandidates()
        {
            return base.Channel.AdminGetLookupCandidates();
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<TableDetails>> AdminGetLookupCandidatesAsync()
        {
            return base.Channel.AdminGetLookupCandidatesAsync();
        }

        public int AdminCreateLookupRepository(LookupRepository lookupRepository)
        {
            return base.Channel.AdminCreateLookupRepository(lookupRepository);
        }

        public System.Threading.Tasks.Task<int> AdminCreateLookupRepositoryAsync(LookupRepository lookupRepository)
        {
            return base.Channel.AdminCreateLookupRepositoryAsync(lookupRepository);
        }

        public int AdminImportLookupRepository(LookupRepository lookupRepository)
        {
            return base.Channel.AdminImportLookupRepository(lookupRepository);
        }

        public System.Threading.Tasks.Task<int> AdminImportLookupRepositoryAsync(LookupRepository lookupRepository)
        {
            return base.Channel.AdminImportLookupRepositoryAsync(lookupRepository);
        }

        public System.Collections.Generic.List<LookupRepository> AdminGetLookupRepositories(int tenantId)
        {
            return base.Channel.AdminGetLookupRepositories(tenantId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<LookupRepository>> AdminGetLookupRepositoriesAsync(int tenantId)
        {
            return base.Channel.AdminGetLookupRepositoriesAsync(tenantId);
        }

        public LookupRepository AdminGetLookupRepository(int repositoryId)
        {
            return base.Channel.AdminGetLookupRepository(repositoryId);
        }

        public System.Threading.Tasks.Task<LookupRepository> AdminGetLookupRepositoryAsync(int repositoryId)
        {
            return base.Channel.AdminGetLookupRepositoryAsync(repositoryId);
        }

        public System.Collections.Generic.List<ColumnInfo> AdminGetLookupColumns(int repositoryId)
        {
            return base.Channel.AdminGetLookupColumns(repositoryId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<ColumnInfo>> AdminGetLookupColumnsAsync(int repositoryId)
        {
            return base.Channel.AdminGetLookupColumnsAsync(repositoryId);
        }

        public void AdminAddLookupColumns(int repositoryId, System.Collections.Generic.List<ColumnInfo> columnsToAdd)
        {
            base.Channel.AdminAddLookupColumns(repositoryId, columnsToAdd);
        }

        public System.Threading.Tasks.Task AdminAddLookupColumnsAsync(int repositoryId, System.Collections.Generic.List<ColumnInfo> columnsToAdd)
        {
            return base.Channel.AdminAddLookupColumnsAsync(repositoryId, columnsToAdd);
        }

        public void AdminDropLookupColumns(int repositoryId, System.Collections.Generic.List<string> columnsToDrop)
        {
            base.Channel.AdminDropLookupColumns(repositoryId, columnsToDrop);
        }

        public System.Threading.Tasks.Task AdminDropLookupColumnsAsync(int repositoryId, System.Collections.Generic.List<string> columnsToDrop)
        {
            return base.Channel.AdminDropLookupColumnsAsync(repositoryId, columnsToDrop);
        }

        public System.Collections.Generic.List<ColumnInfo> AdminListValidColumnTypes()
        {
            return base.Channel.AdminListValidColumnTypes();
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<ColumnInfo>> AdminListValidColumnTypesAsync()
        {
            return base.Channel.AdminListValidColumnTypesAsync();
        }

        public System.Collections.Generic.List<string> AdminGetLookupColumnVisibility(int repositoryId)
        {
            return base.Channel.AdminGetLookupColumnVisibility(repositoryId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> AdminGetLookupColumnVisibilityAsync(int repositoryId)
        {
            return base.Channel.AdminGetLookupColumnVisibilityAsync(repositoryId);
        }

        public int AdminSetLookupColumnVisibility(int repositoryId, System.Collections.Generic.List<string> visibleColumnNames)
        {
            return base.Channel.AdminSetLookupColumnVisibility(repositoryId, visibleColumnNames);
        }

        public System.Threading.Tasks.Task<int> AdminSetLookupColumnVisibilityAsync(int repositoryId, System.Collections.Generic.List<string> visibleColumnNames)
        {
            return base.Channel.AdminSetLookupColumnVisibilityAsync(repositoryId, visibleColumnNames);
        }

        public void AdminDeleteLookup(int repositoryId, bool dropTableOrView)
        {
            base.Channel.AdminDeleteLookup(repositoryId, dropTableOrView);
        }

        public System.Threading.Tasks.Task AdminDeleteLookupAsync(int repositoryId, bool dropTableOrView)
        {
            return base.Channel.AdminDeleteLookupAsync(repositoryId, dropTableOrView);
        }

        public int AdminCreateHierarchy(HierarchyInfo hierarchyInfo)
        {
            return base.Channel.AdminCreateHierarchy(hierarchyInfo);
        }

        public System.Threading.Tasks.Task<int> AdminCreateHierarchyAsync(HierarchyInfo hierarchyInfo)
        {
            return base.Channel.AdminCreateHierarchyAsync(hierarchyInfo);
        }

        public void AdminModifyHierarchy(int hierarchyId, string hierarchyName, string description, string componentId, int tenantId, bool fulltext, ComponentStatus status)
        {
            base.Channel.AdminModifyHierarchy(hierarchyId, hierarchyName, description, componentId, tenantId, fulltext, status);
        }

        public System.Threading.Tasks.Task AdminModifyHierarchyAsync(int hierarchyId, string hierarchyName, string description, string componentId, int tenantId, bool fulltext, ComponentStatus status)
        {
            return base.Channel.AdminModifyHierarchyAsync(hierarchyId, hierarchyName, description, componentId, tenantId, fulltext, status);
        }

        public void AdminDeleteHierarchy(int hierarchyId)
        {
            base.Channel.AdminDeleteHierarchy(hierarchyId);
        }

        public System.Threading.Tasks.Task AdminDeleteHierarchyAsync(int hierarchyId)
        {
            return base.Channel.AdminDeleteHierarchyAsync(hierarchyId);
        }

        public HierarchyInfo AdminGetHierarchy(int hierarchyId)
        {
            return base.Channel.AdminGetHierarchy(hierarchyId);
        }

        public System.Threading.Tasks.Task<HierarchyInfo> AdminGetHierarchyAsync(int hierarchyId)
        {
            return base.Channel.AdminGetHierarchyAsync(hierarchyId);
        }

        public System.Collections.Generic.List<HierarchyInfo> AdminGetAllHierarchies(System.Nullable<int> tenantId, System.Nullable<int> repositoryId)
        {
            return base.Channel.AdminGetAllHierarchies(tenantId, repositoryId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<HierarchyInfo>> AdminGetAllHierarchiesAsync(System.Nullable<int> tenantId, System.Nullable<int> repositoryId)
        {
            return base.Channel.AdminGetAllHierarchiesAsync(tenantId, repositoryId);
        }

        public int AdminCreateACL(string aclName, string aclDescription, AclObjectType aclType, string componentId, int tenantId, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            return base.Channel.AdminCreateACL(aclName, aclDescription, aclType, componentId, tenantId, rights);
        }

        public System.Threading.Tasks.Task<int> AdminCreateACLAsync(string aclName, string aclDescription, AclObjectType aclType, string componentId, int tenantId, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            return base.Channel.AdminCreateACLAsync(aclName, aclDescription, aclType, componentId, tenantId, rights);
        }

        public void AdminModifyACL(int aclId, string aclName, string aclDescription, string componentId, int tenantId, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            base.Channel.AdminModifyACL(aclId, aclName, aclDescription, componentId, tenantId, rights);
        }

        public System.Threading.Tasks.Task AdminModifyACLAsync(int aclId, string aclName, string aclDescription, string componentId, int tenantId, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            return base.Channel.AdminModifyACLAsync(aclId, aclName, aclDescription, componentId, tenantId, rights);
        }

        public void AdminDeleteACL(int aclId)
        {
            base.Channel.AdminDeleteACL(aclId);
        }

        public System.Threading.Tasks.Task AdminDeleteACLAsync(int aclId)
        {
            return base.Channel.AdminDeleteACLAsync(aclId);
        }

        public AccessControlList AdminGetACL(int aclId)
        {
            return base.Channel.AdminGetACL(aclId);
        }

        public System.Threading.Tasks.Task<AccessControlList> AdminGetACLAsync(int aclId)
        {
            return base.Channel.AdminGetACLAsync(aclId);
        }

        public System.Collections.Generic.List<Tenant> AdminGetTenants()
        {
            return base.Channel.AdminGetTenants();
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Tenant>> AdminGetTenantsAsync()
        {
            return base.Channel.AdminGetTenantsAsync();
        }

        public void AdminReloadRepository(int repositoryId)
        {
            base.Channel.AdminReloadRepository(repositoryId);
        }

        public System.Threading.Tasks.Task AdminReloadRepositoryAsync(int repositoryId)
        {
            return base.Channel.AdminReloadRepositoryAsync(repositoryId);
        }

        public void AdminReloadHierarchy(int hierarchyId)
        {
            base.Channel.AdminReloadHierarchy(hierarchyId);
        }

        public System.Threading.Tasks.Task AdminReloadHierarchyAsync(int hierarchyId)
        {
            return base.Channel.AdminReloadHierarchyAsync(hierarchyId);
        }

        public int AdSyncImportOrUpdateUser(System.Guid userGuid)
        {
            return base.Channel.AdSyncImportOrUpdateUser(userGuid);
        }

        public System.Threading.Tasks.Task<int> AdSyncImportOrUpdateUserAsync(System.Guid userGuid)
        {
            return base.Channel.AdSyncImportOrUpdateUserAsync(userGuid);
        }

        public int AdSyncImportOrUpdateGroup(System.Guid groupGuid)
        {
            return base.Channel.AdSyncImportOrUpdateGroup(groupGuid);
        }

        public System.Threading.Tasks.Task<int> AdSyncImportOrUpdateGroupAsync(System.Guid groupGuid)
        {
            return base.Channel.AdSyncImportOrUpdateGroupAsync(groupGuid);
        }

        public string AdSyncCreateJob(JobDescription jobDesc, AdSyncJobSettings jobSettings)
        {
            return base.Channel.AdSyncCreateJob(jobDesc, jobSettings);
        }

        public System.Threading.Tasks.Task<string> AdSyncCreateJobAsync(JobDescription jobDesc, AdSyncJobSettings jobSettings)
        {
            return base.Channel.AdSyncCreateJobAsync(jobDesc, jobSettings);
        }

        public void AdSyncUpdateJob(JobDescription jobDesc, AdSyncJobSettings jobSettings)
        {
            base.Channel.AdSyncUpdateJob(jobDesc, jobSettings);
        }

        public System.Threading.Tasks.Task AdSyncUpdateJobAsync(JobDescription jobDesc, AdSyncJobSettings jobSettings)
        {
            return base.Channel.AdSyncUpdateJobAsync(jobDesc, jobSettings);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AdSyncGetJobResponse INorneniaWCF.AdSyncGetJob(AdSyncGetJobRequest request)
        {
            return base.Channel.AdSyncGetJob(request);
        }
        
        public JobDescription AdSyncGetJob(string jobId, out AdSyncJobSettings jobSettings)
        {
            AdSyncGetJobRequest inValue = new AdSyncGetJobRequest();
            inValue.jobId = jobId;
            AdSyncGetJobResponse retVal = ((INorneniaWCF)(this)).AdSyncGetJob(inValue);
            jobSettings = retVal.jobSettings;
            return retVal.AdSyncGetJobResult;
        }
        
        public System.Threading.Tasks.Task<AdSyncGetJobResponse> AdSyncGetJobAsync(AdSyncGetJobRequest request)
        {
            return base.Channel.AdSyncGetJobAsync(request);
        }

        public void JobsClearLog(string jobId)
        {
            base.Channel.JobsClearLog(jobId);
        }

        public System.Threading.Tasks.Task JobsClearLogAsync(string jobId)
        {
            return base.Channel.JobsClearLogAsync(jobId);
        }

        public string JobsCreate(JobDescription job)
        {
            return base.Channel.JobsCreate(job);
        }

        public System.Threading.Tasks.Task<string> JobsCreateAsync(JobDescription job)
        {
            return base.Channel.JobsCreateAsync(job);
        }

        public bool JobsDelete(string jobId)
        {
            return base.Channel.JobsDelete(jobId);
        }

        public System.Threading.Tasks.Task<bool> JobsDeleteAsync(string jobId)
        {
            return base.Channel.JobsDeleteAsync(jobId);
        }

        public JobDescription JobsGetJob(string jobId)
        {
            return base.Channel.JobsGetJob(jobId);
        }

        public System.Threading.Tasks.Task<JobDescription> JobsGetJobAsync(string jobId)
        {
            return base.Channel.JobsGetJobAsync(jobId);
        }

        public System.Collections.Generic.List<LogEntry> JobsGetLog(string jobId)
        {
            return base.Channel.JobsGetLog(jobId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<LogEntry>> JobsGetLogAsync(string jobId)
        {
            return base.Channel.JobsGetLogAsync(jobId);
        }

        public System.Collections.Generic.List<JobDescription> JobsListAllJobs(Product norneniaProduct)
        {
            return base.Channel.JobsListAllJobs(norneniaProduct);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<JobDescription>> JobsListAllJobsAsync(Product norneniaProduct)
        {
            return base.Channel.JobsListAllJobsAsync(norneniaProduct);
        }

        public System.Collections.Generic.List<JobDescription> JobsListRunningJobs(Product norneniaProduct)
        {
            return base.Channel.JobsListRunningJobs(norneniaProduct);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<JobDescription>> JobsListRunningJobsAsync(Product norneniaProduct)
        {
            return base.Channel.JobsListRunningJobsAsync(norneniaProduct);
        }

        public void JobsSetStatus(string jobId, bool active)
        {
            base.Channel.JobsSetStatus(jobId, active);
        }

        public System.Threading.Tasks.Task JobsSetStatusAsync(string jobId, bool active)
        {
            return base.Channel.JobsSetStatusAsync(jobId, active);
        }

        public void JobsStart(string jobId)
        {
            base.Channel.JobsStart(jobId);
        }

        public System.Threading.Tasks.Task JobsStartAsync(string jobId)
        {
            return base.Channel.JobsStartAsync(jobId);
        }

        public bool JobsStop(string jobId)
        {
            return base.Channel.JobsStop(jobId);
        }

        public System.Threading.Tasks.Task<bool> JobsStopAsync(string jobId)
        {
            return base.Channel.JobsStopAsync(jobId);
        }

        public void JobsUpdate(JobDescription job)
        {
            base.Channel.JobsUpdate(job);
        }

        public System.Threading.Tasks.Task JobsUpdateAsync(JobDescription job)
        {
            return base.Channel.JobsUpdateAsync(job);
        }

        public bool IsDocumentOperationAllowed(string user, Nornenia.Security.DocumentRights right, string docUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties)
        {
            return base.Channel.IsDocumentOperationAllowed(user, right, docUri, properties);
        }

        public System.Threading.Tasks.Task<bool> IsDocumentOperationAllowedAsync(string user, Nornenia.Security.DocumentRights right, string docUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties)
        {
            return base.Channel.IsDocumentOperationAllowedAsync(user, right, docUri, properties);
        }

        public System.Collections.Generic.List<object> DocumentVersions(string textUri, bool excludeContentInfo)
        {
            return base.Channel.DocumentVersions(textUri, excludeContentInfo);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<object>> DocumentVersionsAsync(string textUri, bool excludeContentInfo)
        {
            return base.Channel.DocumentVersionsAsync(textUri, excludeContentInfo);
        }

        public Nornenia.WCF.DocumentDeleteResult.FailedPurgedItem DocumentCleanupVersion(string documentItemUri, System.Collections.Generic.List<int> keepVersions)
        {
            return base.Channel.DocumentCleanupVersion(documentItemUri, keepVersions);
        }

        public System.Threading.Tasks.Task<Nornenia.WCF.DocumentDeleteResult.FailedPurgedItem> DocumentCleanupVersionAsync(string documentItemUri, System.Collections.Generic.List<int> keepVersions)
        {
            return base.Channel.DocumentCleanupVersionAsync(documentItemUri, keepVersions);
        }

        public byte[] GetDocumentThumbnail(string textUri)
        {
            return base.Channel.GetDocumentThumbnail(textUri);
        }

        public System.Threading.Tasks.Task<byte[]> GetDocumentThumbnailAsync(string textUri)
        {
            return base.Channel.GetDocumentThumbnailAsync(textUri);
        }

        public System.Collections.Generic.Dictionary<string, string> CloudItemFind(string itemUri)
        {
            return base.Channel.CloudItemFind(itemUri);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, string>> CloudItemFindAsync(string itemUri)
        {
            return base.Channel.CloudItemFindAsync(itemUri);
        }

        public cyroRel.Common.NameUnique ValidateItemNameForCreate(string webDavName, string parentElementItemUri, Nornenia.Unify.Common.ElementFormat elementFormat, bool forElement)
        {
            return base.Channel.ValidateItemNameForCreate(webDavName, parentElementItemUri, elementFormat, forElement);
        }

        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateItemNameForCreateAsync(string webDavName, string parentElementItemUri, Nornenia.Unify.Common.ElementFormat elementFormat, bool forElement)
        {
            return base.Channel.ValidateItemNameForCreateAsync(webDavName, parentElementItemUri, elementFormat, forElement);
        }

        public Nornenia.Security.DocumentRightList DocumentRights(string itemUri)
        {
            return base.Channel.DocumentRights(itemUri);
        }

        public System.Threading.Tasks.Task<Nornenia.Security.DocumentRightList> DocumentRightsAsync(string itemUri)
        {
            return base.Channel.DocumentRightsAsync(itemUri);
        }

        public Nornenia.WCF.DocumentDeleteResult DocumentDelete(System.Collections.Generic.List<string> docTextUris, bool purge)
        {
            return base.Channel.DocumentDelete(docTextUris, purge);
        }

        public System.Threading.Tasks.Task<Nornenia.WCF.DocumentDeleteResult> DocumentDeleteAsync(System.Collections.Generic.List<string> docTextUris, bool purge)
        {
            return base.Channel.DocumentDeleteAsync(docTextUris, purge);
        }

        public string MarkItemForDeleteDefinite(string itemUri)
        {
            return base.Channel.MarkItemForDeleteDefinite(itemUri);
        }

        public System.Threading.Tasks.Task<string> MarkItemForDeleteDefiniteAsync(string itemUri)
        {
            return base.Channel.MarkItemForDeleteDefiniteAsync(itemUri);
        }

        public void DocumentRestoreLogical(System.Collections.Generic.List<string> docTextUris)
        {
            base.Channel.DocumentRestoreLogical(docTextUris);
        }

        public System.Threading.Tasks.Task DocumentRestoreLogicalAsync(System.Collections.Generic.List<string> docTextUris)
        {
            return base.Channel.DocumentRestoreLogicalAsync(docTextUris);
        }

        public void DocumentDeleteLogical(System.Collections.Generic.List<string> docTextUris)
        {
            base.Channel.DocumentDeleteLogical(docTextUris);
        }

        public System.Threading.Tasks.Task DocumentDeleteLogicalAsync(System.Collections.Generic.List<string> docTextUris)
        {
            return base.Channel.DocumentDeleteLogicalAsync(docTextUris);
        }

        public NorneniaFileHandle FileUploadStart(byte[] data)
        {
            return base.Channel.FileUploadStart(data);
        }

        public System.Threading.Tasks.Task<NorneniaFileHandle> FileUploadStartAsync(byte[] data)
        {
            return base.Channel.FileUploadStartAsync(data);
        }

        public void FileUploadPart(NorneniaFileHandle id, byte[] data)
        {
            base.Channel.FileUploadPart(id, data);
        }

        public System.Threading.Tasks.Task FileUploadPartAsync(NorneniaFileHandle id, byte[] data)
        {
            return base.Channel.FileUploadPartAsync(id, data);
        }

        public void FileUploadPartOffset(NorneniaFileHandle id, long offset, byte[] data)
        {
            base.Channel.FileUploadPartOffset(id, offset, data);
        }

        public System.Threading.Tasks.Task FileUploadPartOffsetAsync(NorneniaFileHandle id, long offset, byte[] data)
        {
            return base.Channel.FileUploadPartOffsetAsync(id, offset, data);
        }

        public void FileDeletePart(NorneniaFileHandle id)
        {
            base.Channel.FileDeletePart(id);
        }

        public System.Threading.Tasks.Task FileDeletePartAsync(NorneniaFileHandle id)
        {
            return base.Channel.FileDeletePartAsync(id);
        }

        public byte[] FileDownloadPart(NorneniaFileHandle id, long offset, int length)
        {
            return base.Channel.FileDownloadPart(id, offset, length);
        }

        public System.Threading.Tasks.Task<byte[]> FileDownloadPartAsync(NorneniaFileHandle id, long offset, int length)
        {
            return base.Channel.FileDownloadPartAsync(id, offset, length);
        }

        public string FileDownloadGetCheckSum(NorneniaFileHandle id)
        {
            return base.Channel.FileDownloadGetCheckSum(id);
        }

        public System.Threading.Tasks.Task<string> FileDownloadGetCheckSumAsync(NorneniaFileHandle id)
        {
            return base.Channel.FileDownloadGetCheckSumAsync(id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileDownloadPartAndCheckSumResponse INorneniaWCF.FileDownloadPartAndCheckSum(FileDownloadPartAndCheckSumRequest request)
        {
            return base.Channel.FileDownloadPartAndCheckSum(request);
        }
        
        public byte[] FileDownloadPartAndCheckSum(NorneniaFileHandle id, long offset, int length, out string checkSum)
        {
            FileDownloadPartAndCheckSumRequest inValue = new FileDownloadPartAndCheckSumRequest();
            inValue.id = id;
            inValue.offset = offset;
            inValue.length = length;
            FileDownloadPartAndCheckSumResponse retVal = ((INorneniaWCF)(this)).FileDownloadPartAndCheckSum(inValue);
            checkSum = retVal.checkSum;
            return retVal.FileDownloadPartAndCheckSumResult;
        }
        
        public System.Threading.Tasks.Task<FileDownloadPartAndCheckSumResponse> FileDownloadPartAndCheckSumAsync(FileDownloadPartAndCheckSumRequest request)
        {
            return base.Channel.FileDownloadPartAndCheckSumAsync(request);
        }

        public NorneniaDocument DocumentRetrieve(string itemTextUri, string textEid, bool includeContentInfo, RetrieveOptions options)
        {
            return base.Channel.DocumentRetrieve(itemTextUri, textEid, includeContentInfo, options);
        }

        public System.Threading.Tasks.Task<NorneniaDocument> DocumentRetrieveAsync(string itemTextUri, string textEid, bool includeContentInfo, RetrieveOptions options)
        {
            return base.Channel.DocumentRetrieveAsync(itemTextUri, textEid, includeContentInfo, options);
        }

        public NorneniaDocument DocumentRetrieveBySearch(int hierarchyId, string searchField, object searchValue, RetrieveOptions options)
        {
            return base.Channel.DocumentRetrieveBySearch(hierarchyId, searchField, searchValue, options);
        }

        public System.Threading.Tasks.Task<NorneniaDocument> DocumentRetrieveBySearchAsync(int hierarchyId, string searchField, object searchValue, RetrieveOptions options)
        {
            return base.Channel.DocumentRetrieveBySearchAsync(hierarchyId, searchField, searchValue, options);
        }

        public bool DocumentEnsurePdf(string textItemUri)
        {
            return base.Channel.DocumentEnsurePdf(textItemUri);
        }

        public System.Threading.Tasks.Task<bool> DocumentEnsurePdfAsync(string textItemUri)
        {
            return base.Channel.DocumentEnsurePdfAsync(textItemUri);
        }

        public Nornenia.WCF.RetrieveAsPdfResult DocumentRetrieveAsPdf(string textItemUri, string continueId)
        {
            return base.Channel.DocumentRetrieveAsPdf(textItemUri, continueId);
        }

        public System.Threading.Tasks.Task<Nornenia.WCF.RetrieveAsPdfResult> DocumentRetrieveAsPdfAsync(string textItemUri, string continueId)
        {
            return base.Channel.DocumentRetrieveAsPdfAsync(textItemUri, continueId);
        }

        public string DocumentCreate(string itemTextUri, NorneniaDocument webDoc, ArchiveOptions options)
        {
            return base.Channel.DocumentCreate(itemTextUri, webDoc, options);
        }

        public System.Threading.Tasks.Task<string> DocumentCreateAsync(string itemTextUri, NorneniaDocument webDoc, ArchiveOptions options)
        {
            return base.Channel.DocumentCreateAsync(itemTextUri, webDoc, options);
        }

        public void DocumentModify(string itemTextUri, NorneniaDocument webDoc, ArchiveOptions options)
        {
            base.Channel.DocumentModify(itemTextUri, webDoc, options);
        }

        public System.Threading.Tasks.Task DocumentModifyAsync(string itemTextUri, NorneniaDocument webDoc, ArchiveOptions options)
        {
            return base.Channel.DocumentModifyAsync(itemTextUri, webDoc, options);
        }

        public void DocumentLock(string itemTextUri, string userMachineName)
        {
            base.Channel.DocumentLock(itemTextUri, userMachineName);
        }

        public System.Threading.Tasks.Task DocumentLockAsync(string itemTextUri, string userMachineName)
        {
            return base.Channel.DocumentLockAsync(itemTextUri, userMachineName);
        }

        public void DocumentUnlock(string itemTextUri)
        {
            base.Channel.DocumentUnlock(itemTextUri);
        }

        public System.Threading.Tasks.Task DocumentUnlockAsync(string itemTextUri)
        {
            return base.Channel.DocumentUnlockAsync(itemTextUri);
        }

        public bool DocumentRestoreVersion(string documentItemUriWithVersion, ArchiveOptions options)
        {
            return base.Channel.DocumentRestoreVersion(documentItemUriWithVersion, options);
        }

        public System.Threading.Tasks.Task<bool> DocumentRestoreVersionAsync(string documentItemUriWithVersion, ArchiveOptions options)
        {
            return base.Channel.DocumentRestoreVersionAsync(documentItemUriWithVersion, options);
        }

        public string DocumentCopy(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument newWebDoc, ArchiveOptions options)
        {
            return base.Channel.DocumentCopy(sourceDocumentItemURI, targetFolderItemURI, newWebDoc, options);
        }

        public System.Threading.Tasks.Task<string> DocumentCopyAsync(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument newWebDoc, ArchiveOptions options)
        {
            return base.Channel.DocumentCopyAsync(sourceDocumentItemURI, targetFolderItemURI, newWebDoc, options);
        }

        public string DocumentMove(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument newWebDoc, ArchiveOptions options)
        {
            return base.Channel.DocumentMove(sourceDocumentItemURI, targetFolderItemURI, newWebDoc, options);
        }

        public System.Threading.Tasks.Task<string> DocumentMoveAsync(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument newWebDoc, ArchiveOptions options)
        {
            return base.Channel.DocumentMoveAsync(sourceDocumentItemURI, targetFolderItemURI, newWebDoc, options);
        }

        public bool DocumentCopyMultiple(System.Collections.Generic.List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options)
        {
            return base.Channel.DocumentCopyMultiple(sourceDocumentItemURIs, targetFolderItemURI, options);
        }

        public System.Threading.Tasks.Task<bool> DocumentCopyMultipleAsync(System.Collections.Generic.List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options)
        {
            return base.Channel.DocumentCopyMultipleAsync(sourceDocumentItemURIs, targetFolderItemURI, options);
        }

        public bool DocumentMoveMultiple(System.Collections.Generic.List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options)
        {
            return base.Channel.DocumentMoveMultiple(sourceDocumentItemURIs, targetFolderItemURI, options);
        }

        public System.Threading.Tasks.Task<bool> DocumentMoveMultipleAsync(System.Collections.Generic.List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options)
        {
            return base.Channel.DocumentMoveMultipleAsync(sourceDocumentItemURIs, targetFolderItemURI, options);
        }

        public System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueEx> DocumentListProperties(string itemTextUri)
        {
            return base.Channel.DocumentListProperties(itemTextUri);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueEx>> DocumentListPropertiesAsync(string itemTextUri)
        {
            return base.Channel.DocumentListPropertiesAsync(itemTextUri);
        }

        public System.Collections.Generic.List<StorageSchemeInfo> DocumentListStorageSchemes(string itemTextUri)
        {
            return base.Channel.DocumentListStorageSchemes(itemTextUri);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<StorageSchemeInfo>> DocumentListStorageSchemesAsync(string itemTextUri)
        {
            return base.Channel.DocumentListStorageSchemesAsync(itemTextUri);
        }

        public string RepositoryCreateItem(string itemUriParent, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> masterItemFields)
        {
            return base.Channel.RepositoryCreateItem(itemUriParent, masterItemFields);
        }

        public System.Threading.Tasks.Task<string> RepositoryCreateItemAsync(string itemUriParent, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> masterItemFields)
        {
            return base.Channel.RepositoryCreateItemAsync(itemUriParent, masterItemFields);
        }

        public string RepositoryModifyItem(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> masterItemFields)
        {
            return base.Channel.RepositoryModifyItem(itemUri, masterItemFields);
        }

        public System.Threading.Tasks.Task<string> RepositoryModifyItemAsync(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> masterItemFields)
        {
            return base.Channel.RepositoryModifyItemAsync(itemUri, masterItemFields);
        }

        public bool RepositoryDeleteItem(string itemUri)
        {
            return base.Channel.RepositoryDeleteItem(itemUri);
        }

        public System.Threading.Tasks.Task<bool> RepositoryDeleteItemAsync(string itemUri)
        {
            return base.Channel.RepositoryDeleteItemAsync(itemUri);
        }

        public string RepositoryMoveItem(string sourceItemUri, string targetItemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> masterItemFields)
        {
            return base.Channel.RepositoryMoveItem(sourceItemUri, targetItemUri, masterItemFields);
        }

        public System.Threading.Tasks.Task<string> RepositoryMoveItemAsync(string sourceItemUri, string targetItemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> masterItemFields)
        {
            return base.Channel.RepositoryMoveItemAsync(sourceItemUri, targetItemUri, masterItemFields);
        }

        public int RepositoryLevelCountItem(string itemUri)
        {
            return base.Channel.RepositoryLevelCountItem(itemUri);
        }

        public System.Threading.Tasks.Task<int> RepositoryLevelCountItemAsync(string itemUri)
        {
            return base.Channel.RepositoryLevelCountItemAsync(itemUri);
        }

        public VerifyLevelCountResult VerifyLevelCount(string sourceFolderItemUri, int targetLevelCount)
        {
            return base.Channel.VerifyLevelCount(sourceFolderItemUri, targetLevelCount);
        }

        public System.Threading.Tasks.Task<VerifyLevelCountResult> VerifyLevelCountAsync(string sourceFolderItemUri, int targetLevelCount)
        {
            return base.Channel.VerifyLevelCountAsync(sourceFolderItemUri, targetLevelCount);
        }

        public void RepositoryLogicalDeleteItem(string itemUri)
        {
            base.Channel.RepositoryLogicalDeleteItem(itemUri);
        }

        public System.Threading.Tasks.Task RepositoryLogicalDeleteItemAsync(string itemUri)
        {
            return base.Channel.RepositoryLogicalDeleteItemAsync(itemUri);
        }

        public void RepositoryLogicalRestoreItem(string itemUri)
        {
            base.Channel.RepositoryLogicalRestoreItem(itemUri);
        }

        public System.Threading.Tasks.Task RepositoryLogicalRestoreItemAsync(string itemUri)
        {
            return base.Channel.RepositoryLogicalRestoreItemAsync(itemUri);
        }

        public string HierarchyShareItem(int hierarchyId, string shareName, string uri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, System.DateTime expiration)
        {
            return base.Channel.HierarchyShareItem(hierarchyId, shareName, uri, rights, expiration);
        }

        public System.Threading.Tasks.Task<string> HierarchyShareItemAsync(int hierarchyId, string shareName, string uri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, System.DateTime expiration)
        {
            return base.Channel.HierarchyShareItemAsync(hierarchyId, shareName, uri, rights, expiration);
        }

        public string HierarchyShareDocument(int hierarchyId, string shareName, string uri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, System.DateTime expiration)
        {
            return base.Channel.HierarchyShareDocument(hierarchyId, shareName, uri, rights, expiration);
        }

        public System.Threading.Tasks.Task<string> HierarchyShareDocumentAsync(int hierarchyId, string shareName, string uri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, System.DateTime expiration)
        {
            return base.Channel.HierarchyShareDocumentAsync(hierarchyId, shareName, uri, rights, expiration);
        }

        public bool HierarchyRemoveShare(string shareUri)
        {
            return base.Channel.HierarchyRemoveShare(shareUri);
        }

        public System.Threading.Tasks.Task<bool> HierarchyRemoveShareAsync(string shareUri)
        {
            return base.Channel.HierarchyRemoveShareAsync(shareUri);
        }

        public bool IsItemOperationAllowed(string user, Nornenia.Security.FolderRights right, string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties)
        {
            return base.Channel.IsItemOperationAllowed(user, right, itemUri, properties);
        }

        public System.Threading.Tasks.Task<bool> IsItemOperationAllowedAsync(string user, Nornenia.Security.FolderRights right, string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties)
        {
            return base.Channel.IsItemOperationAllowedAsync(user, right, itemUri, properties);
        }

        public Nornenia.Security.FolderDocumentRights HierarchyFolderRights(string itemUri)
        {
            return base.Channel.HierarchyFolderRights(itemUri);
        }

        public System.Threading.Tasks.Task<Nornenia.Security.FolderDocumentRights> HierarchyFolderRightsAsync(string itemUri)
        {
            return base.Channel.HierarchyFolderRightsAsync(itemUri);
        }

        public System.Collections.Generic.List<cyroRel.Common.ElementLink> HierarchyShareListAllowed()
        {
            return base.Channel.HierarchyShareListAllowed();
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.ElementLink>> HierarchyShareListAllowedAsync()
        {
            return base.Channel.HierarchyShareListAllowedAsync();
        }

        public void ItemClearContents(string textUri)
        {
            base.Channel.ItemClearContents(textUri);
        }

        public System.Threading.Tasks.Task ItemClearContentsAsync(string textUri)
        {
            return base.Channel.ItemClearContentsAsync(textUri);
        }

        public string ItemResolveSimpleUri(string simpleItemuri, bool resolveLink)
        {
            return base.Channel.ItemResolveSimpleUri(simpleItemuri, resolveLink);
        }

        public System.Threading.Tasks.Task<string> ItemResolveSimpleUriAsync(string simpleItemuri, bool resolveLink)
        {
            return base.Channel.ItemResolveSimpleUriAsync(simpleItemuri, resolveLink);
        }

        public int LocalizationSet(int id, string area, string language, string value)
        {
            return base.Channel.LocalizationSet(id, area, language, value);
        }

        public System.Threading.Tasks.Task<int> LocalizationSetAsync(int id, string area, string language, string value)
        {
            return base.Channel.LocalizationSetAsync(id, area, language, value);
        }

        public System.Collections.Generic.List<LocalizationValue> LocalizationSetAll(string area, string language, System.Collections.Generic.List<LocalizationValue> localizations)
        {
            return base.Channel.LocalizationSetAll(area, language, localizations);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<LocalizationValue>> LocalizationSetAllAsync(string area, string language, System.Collections.Generic.List<LocalizationValue> localizations)
        {
            return base.Channel.LocalizationSetAllAsync(area, language, localizations);
        }

        public string LocalizationGetArea(int localizationId)
        {
            return base.Channel.LocalizationGetArea(localizationId);
        }

        public System.Threading.Tasks.Task<string> LocalizationGetAreaAsync(int localizationId)
        {
            return base.Channel.LocalizationGetAreaAsync(localizationId);
        }

        public string LocalizationGet(int id, string language, bool allowDefault)
        {
            return base.Channel.LocalizationGet(id, language, allowDefault);
        }

        public System.Threading.Tasks.Task<string> LocalizationGetAsync(int id, string language, bool allowDefault)
        {
            return base.Channel.LocalizationGetAsync(id, language, allowDefault);
        }

        public System.Collections.Generic.List<LocalizationValue> LocalizationGetAll(string area, string language, bool allowDefault)
        {
            return base.Channel.LocalizationGetAll(area, language, allowDefault);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<LocalizationValue>> LocalizationGetAllAsync(string area, string language, bool allowDefault)
        {
            return base.Channel.LocalizationGetAllAsync(area, language, allowDefault);
        }

        public void LocalizationDelete(string area, string language)
        {
            base.Channel.LocalizationDelete(area, language);
        }

        public System.Threading.Tasks.Task LocalizationDeleteAsync(string area, string language)
        {
            return base.Channel.LocalizationDeleteAsync(area, language);
        }

        public System.Collections.Generic.List<LocalizationCopy> LocalizationCopyArea(string sourceArea, string targetArea)
        {
            return base.Channel.LocalizationCopyArea(sourceArea, targetArea);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<LocalizationCopy>> LocalizationCopyAreaAsync(string sourceArea, string targetArea)
        {
            return base.Channel.LocalizationCopyAreaAsync(sourceArea, targetArea);
        }

        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetMasterLinkRows(int masterRepId, int linkRepId, string linkRepValue, Nornenia.API.SearchOptions searchOptions)
        {
            return base.Channel.LookupGetMasterLinkRows(masterRepId, linkRepId, linkRepValue, searchOptions);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetMasterLinkRowsAsync(int masterRepId, int linkRepId, string linkRepValue, Nornenia.API.SearchOptions searchOptions)
        {
            return base.Channel.LookupGetMasterLinkRowsAsync(masterRepId, linkRepId, linkRepValue, searchOptions);
        }

        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetFilteredMasterLinkRows(int masterRepId, int linkRepId, string linkRepValue, Nornenia.API.LookupOptions lookupOptions)
        {
            return base.Channel.LookupGetFilteredMasterLinkRows(masterRepId, linkRepId, linkRepValue, lookupOptions);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetFilteredMasterLinkRowsAsync(int masterRepId, int linkRepId, string linkRepValue, Nornenia.API.LookupOptions lookupOptions)
        {
            return base.Channel.LookupGetFilteredMasterLinkRowsAsync(masterRepId, linkRepId, linkRepValue, lookupOptions);
        }

        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetRows(int repositoryId, string value, Nornenia.API.SearchOptions searchOptions)
        {
            return base.Channel.LookupGetRows(repositoryId, value, searchOptions);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetRowsAsync(int repositoryId, string value, Nornenia.API.SearchOptions searchOptions)
        {
            return base.Channel.LookupGetRowsAsync(repositoryId, value, searchOptions);
        }

        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetFilteredRows(int repositoryId, string value, Nornenia.API.LookupOptions lookupOptions)
        {
            return base.Channel.LookupGetFilteredRows(repositoryId, value, lookupOptions);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetFilteredRowsAsync(int repositoryId, string value, Nornenia.API.LookupOptions lookupOptions)
        {
            return base.Channel.LookupGetFilteredRowsAsync(repositoryId, value, lookupOptions);
        }

        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetRowsFiltered(int repositoryId, Nornenia.API.LookupOptionsWithFilters lookupOptions)
        {
            return base.Channel.LookupGetRowsFiltered(repositoryId, lookupOptions);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetRowsFilteredAsync(int repositoryId, Nornenia.API.LookupOptionsWithFilters lookupOptions)
        {
            return base.Channel.LookupGetRowsFilteredAsync(repositoryId, lookupOptions);
        }

        public System.Collections.Generic.List<Nornenia.WCF.LookupUpdateMultipleRows> LookupUpdateMultipleRows(string itemUriText, int repositoryId, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> values)
        {
            return base.Channel.LookupUpdateMultipleRows(itemUriText, repositoryId, values);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.WCF.LookupUpdateMultipleRows>> LookupUpdateMultipleRowsAsync(string itemUriText, int repositoryId, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> values)
        {
            return base.Channel.LookupUpdateMultipleRowsAsync(itemUriText, repositoryId, values);
        }

        public bool LookupDeleteRows(string itemUriText, int repositoryId, System.Collections.Generic.List<int> seqIds)
        {
            return base.Channel.LookupDeleteRows(itemUriText, repositoryId, seqIds);
        }

        public System.Threading.Tasks.Task<bool> LookupDeleteRowsAsync(string itemUriText, int repositoryId, System.Collections.Generic.List<int> seqIds)
        {
            return base.Channel.LookupDeleteRowsAsync(itemUriText, repositoryId, seqIds);
        }

        public System.Collections.Generic.List<HierarchyCommon.RepositoryField> LookupGetFields(int repositoryId)
        {
            return base.Channel.LookupGetFields(repositoryId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<HierarchyCommon.RepositoryField>> LookupGetFieldsAsync(int repositoryId)
        {
            return base.Channel.LookupGetFieldsAsync(repositoryId);
        }

        public Report NotificationGetReport()
        {
            return base.Channel.NotificationGetReport();
        }

        public System.Threading.Tasks.Task<Report> NotificationGetReportAsync()
        {
            return base.Channel.NotificationGetReportAsync();
        }

        public System.Guid NotificationSendEmail(string senderName, string senderAddress, string source, System.Collections.Generic.List<string> objectIds, string recipientId, string recipientName, string recipientAddress, AddressType recipientType, string title, string body, MessageFormat format, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence, System.DateTime expiration)
        {
            return base.Channel.NotificationSendEmail(senderName, senderAddress, source, objectIds, recipientId, recipientName, recipientAddress, recipientType, title, body, format, priority, delivery, reoccurrence, expiration);
        }

        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<string> objectIds, string recipientId, string recipientName, string recipientAddress, AddressType recipientType, string title, string body, MessageFormat format, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence, System.DateTime expiration)
        {
            return base.Channel.NotificationSendEmailAsync(senderName, senderAddress, source, objectIds, recipientId, recipientName, recipientAddress, recipientType, title, body, format, priority, delivery, reoccurrence, expiration);
        }

        public System.Guid NotificationSendEmailWithAttachment(string senderName, string senderAddress, string source, string recipients, string title, string body, System.Collections.Generic.List<string> attachments)
        {
            return base.Channel.NotificationSendEmailWithAttachment(senderName, senderAddress, source, recipients, title, body, attachments);
        }

        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailWithAttachmentAsync(string senderName, string senderAddress, string source, string recipients, string title, string body, System.Collections.Generic.List<string> attachments)
        {
            return base.Channel.NotificationSendEmailWithAttachmentAsync(senderName, senderAddress, source, recipients, title, body, attachments);
        }

        public System.Guid NotificationSendEmailWithAttachmentDocument(string senderName, string senderAddress, string source, string recipients, string title, string body, System.Collections.Generic.List<string> textItemUris, bool sendPdfExtension)
        {
            return base.Channel.NotificationSendEmailWithAttachmentDocument(senderName, senderAddress, source, recipients, title, body, textItemUris, sendPdfExtension);
        }

        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailWithAttachmentDocumentAsync(string senderName, string senderAddress, string source, string recipients, string title, string body, System.Collections.Generic.List<string> textItemUris, bool sendPdfExtension)
        {
            return base.Channel.NotificationSendEmailWithAttachmentDocumentAsync(senderName, senderAddress, source, recipients, title, body, textItemUris, sendPdfExtension);
        }

        public System.Guid NotificationSendEmailAsHtml(string senderName, string senderAddress, string source, string recipientId, string recipientName, string recipientAddress, string title, string body, Priority priority, System.DateTime delivery)
        {
            return base.Channel.NotificationSendEmailAsHtml(senderName, senderAddress, source, recipientId, recipientName, recipientAddress, title, body, priority, delivery);
        }

        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailAsHtmlAsync(string senderName, string senderAddress, string source, string recipientId, string recipientName, string recipientAddress, string title, string body, Priority priority, System.DateTime delivery)
        {
            return base.Channel.NotificationSendEmailAsHtmlAsync(senderName, senderAddress, source, recipientId, recipientName, recipientAddress, title, body, priority, delivery);
        }

        public System.Guid NotificationSendEmailAsText(string senderName, string senderAddress, string source, string recipientId, string recipientName, string recipientAddress, string title, string body, Priority priority, System.DateTime delivery)
        {
            return base.Channel.NotificationSendEmailAsText(senderName, senderAddress, source, recipientId, recipientName, recipientAddress, title, body, priority, delivery);
        }

        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailAsTextAsync(string senderName, string senderAddress, string source, string recipientId, string recipientName, string recipientAddress, string title, string body, Priority priority, System.DateTime delivery)
        {
            return base.Channel.NotificationSendEmailAsTextAsync(senderName, senderAddress, source, recipientId, recipientName, recipientAddress, title, body, priority, delivery);
        }

        public System.Guid NotificationSendEmailsAsHtml(string senderName, string senderAddress, string source, System.Collections.Generic.List<Recipient> recipients, string title, string body, Priority priority, System.DateTime delivery)
        {
            return base.Channel.NotificationSendEmailsAsHtml(senderName, senderAddress, source, recipients, title, body, priority, delivery);
        }

        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsAsHtmlAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<Recipient> recipients, string title, string body, Priority priority, System.DateTime delivery)
        {
            return base.Channel.NotificationSendEmailsAsHtmlAsync(senderName, senderAddress, source, recipients, title, body, priority, delivery);
        }

        public System.Guid NotificationSendEmailsAsHtmlReoccurring(string senderName, string senderAddress, string source, System.Collections.Generic.List<Recipient> recipients, string title, string body, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence)
        {
            return base.Channel.NotificationSendEmailsAsHtmlReoccurring(senderName, senderAddress, source, recipients, title, body, priority, delivery, reoccurrence);
        }

        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsAsHtmlReoccurringAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<Recipient> recipients, string title, string body, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence)
        {
            return base.Channel.NotificationSendEmailsAsHtmlReoccurringAsync(senderName, senderAddress, source, recipients, title, body, priority, delivery, reoccurrence);
        }

        public System.Guid NotificationSendEmailsAsText(string senderName, string senderAddress, string source, System.Collections.Generic.List<EmailRecipient> recipients, string title, string body, Priority priority, System.DateTime delivery)
        {
            return base.Channel.NotificationSendEmailsAsText(senderName, senderAddress, source, recipients, title, body, priority, delivery);
        }

        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsAsTextAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<EmailRecipient> recipients, string title, string body, Priority priority, System.DateTime delivery)
        {
            return base.Channel.NotificationSendEmailsAsTextAsync(senderName, senderAddress, source, recipients, title, body, priority, delivery);
        }

        public System.Guid NotificationSendEmailsAsTextReoccurring(string senderName, string senderAddress, string source, System.Collections.Generic.List<EmailRecipient> recipients, string title, string body, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence)
        {
            return base.Channel.NotificationSendEmailsAsTextReoccurring(senderName, senderAddress, source, recipients, title, body, priority, delivery, reoccurrence);
        }

        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsAsTextReoccurringAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<EmailRecipient> recipients, string title, string body, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence)
        {
            return base.Channel.NotificationSendEmailsAsTextReoccurringAsync(senderName, senderAddress, source, recipients, title, body, priority, delivery, reoccurrence);
        }

        public System.Guid NotificationSendEmailsByIdAsHtml(string senderName, string senderAddress, string source, System.Collections.Generic.List<RecipientById> recipients, string title, string body, Priority priority, System.DateTime delivery)
        {
            return base.Channel.NotificationSendEmailsByIdAsHtml(senderName, senderAddress, source, recipients, title, body, priority, delivery);
        }

        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsByIdAsHtmlAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<RecipientById> recipients, string title, string body, Priority priority, System.DateTime delivery)
        {
            return base.Channel.NotificationSendEmailsByIdAsHtmlAsync(senderName, senderAddress, source, recipients, title, body, priority, delivery);
        }

        public System.Collections.Generic.List<Delivery> NotificationGetErrors()
        {
            return base.Channel.NotificationGetErrors();
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetErrorsAsync()
        {
            return base.Channel.NotificationGetErrorsAsync();
        }

        public System.Collections.Generic.List<Delivery> NotificationGetUnDeliverable()
        {
            return base.Channel.NotificationGetUnDeliverable();
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetUnDeliverableAsync()
        {
            return base.Channel.NotificationGetUnDeliverableAsync();
        }

        public System.Collections.Generic.List<Delivery> NotificationGetDeliveryByUserId(string userId)
        {
            return base.Channel.NotificationGetDeliveryByUserId(userId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetDeliveryByUserIdAsync(string userId)
        {
            return base.Channel.NotificationGetDeliveryByUserIdAsync(userId);
        }

        public System.Collections.Generic.List<Delivery> NotificationGetDeliveriesByObjectId(string objectId)
        {
            return base.Channel.NotificationGetDeliveriesByObjectId(objectId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetDeliveriesByObjectIdAsync(string objectId)
        {
            return base.Channel.NotificationGetDeliveriesByObjectIdAsync(objectId);
        }

        public System.Collections.Generic.List<Delivery> NotificationGetDeliveriesUpcoming(string userId, int timespanInMinutes)
        {
            return base.Channel.NotificationGetDeliveriesUpcoming(userId, timespanInMinutes);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetDeliveriesUpcomingAsync(string userId, int timespanInMinutes)
        {
            return base.Channel.NotificationGetDeliveriesUpcomingAsync(userId, timespanInMinutes);
        }

        public System.Collections.Generic.List<Delivery> NotificationGetDeliveriesReoccurring(string userId)
        {
            return base.Channel.NotificationGetDeliveriesReoccurring(userId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetDeliveriesReoccurringAsync(string userId)
        {
            return base.Channel.NotificationGetDeliveriesReoccurringAsync(userId);
        }

        public User NotificationGetUser(string userId)
        {
            return base.Channel.NotificationGetUser(userId);
        }

        public System.Threading.Tasks.Task<User> NotificationGetUserAsync(string userId)
        {
            return base.Channel.NotificationGetUserAsync(userId);
        }

        public void NotificationSetUserIntervalConfig(string userId, string source, Priority priority, Interval interval)
        {
            base.Channel.NotificationSetUserIntervalConfig(userId, source, priority, interval);
        }

        public System.Threading.Tasks.Task NotificationSetUserIntervalConfigAsync(string userId, string source, Priority priority, Interval interval)
        {
            return base.Channel.NotificationSetUserIntervalConfigAsync(userId, source, priority, interval);
        }

        public System.Collections.Generic.List<User> NotificationGetUsers()
        {
            return base.Channel.NotificationGetUsers();
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<User>> NotificationGetUsersAsync()
        {
            return base.Channel.NotificationGetUsersAsync();
        }

        public void NotificationCleanUp()
        {
            base.Channel.NotificationCleanUp();
        }

        public System.Threading.Tasks.Task NotificationCleanUpAsync()
        {
            return base.Channel.NotificationCleanUpAsync();
        }

        public void NotificationDeleteUndeliverable()
        {
            base.Channel.NotificationDeleteUndeliverable();
        }

        public System.Threading.Tasks.Task NotificationDeleteUndeliverableAsync()
        {
            return base.Channel.NotificationDeleteUndeliverableAsync();
        }

        public void NotificationResetRetry()
        {
            base.Channel.NotificationResetRetry();
        }

        public System.Threading.Tasks.Task NotificationResetRetryAsync()
        {
            return base.Channel.NotificationResetRetryAsync();
        }

        public void NotificationDeliverAll()
        {
            base.Channel.NotificationDeliverAll();
        }

        public System.Threading.Tasks.Task NotificationDeliverAllAsync()
        {
            return base.Channel.NotificationDeliverAllAsync();
        }

        public void NotificationDeliverInterval(Interval interval)
        {
            base.Channel.NotificationDeliverInterval(interval);
        }

        public System.Threading.Tasks.Task NotificationDeliverIntervalAsync(Interval interval)
        {
            return base.Channel.NotificationDeliverIntervalAsync(interval);
        }

        public void NotificationDeliverIntervalDB(IntervalDB interval)
        {
            base.Channel.NotificationDeliverIntervalDB(interval);
        }

        public System.Threading.Tasks.Task NotificationDeliverIntervalDBAsync(IntervalDB interval)
        {
            return base.Channel.NotificationDeliverIntervalDBAsync(interval);
        }

        public System.Collections.Generic.List<IntervalDB> NotificationGetIntervals()
        {
            return base.Channel.NotificationGetIntervals();
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<IntervalDB>> NotificationGetIntervalsAsync()
        {
            return base.Channel.NotificationGetIntervalsAsync();
        }

        public FixInterval NotificationGetImmediateIntervalId()
        {
            return base.Channel.NotificationGetImmediateIntervalId();
        }

        public System.Threading.Tasks.Task<FixInterval> NotificationGetImmediateIntervalIdAsync()
        {
            return base.Channel.NotificationGetImmediateIntervalIdAsync();
        }

        public void NotificationDeleteErrors()
        {
            base.Channel.NotificationDeleteErrors();
        }

        public System.Threading.Tasks.Task NotificationDeleteErrorsAsync()
        {
            return base.Channel.NotificationDeleteErrorsAsync();
        }

        public void NotificationDelete(System.Guid messageId)
        {
            base.Channel.NotificationDelete(messageId);
        }

        public System.Threading.Tasks.Task NotificationDeleteAsync(System.Guid messageId)
        {
            return base.Channel.NotificationDeleteAsync(messageId);
        }

        public void NotificationDeleteByMessageId(string messageId)
        {
            base.Channel.NotificationDeleteByMessageId(messageId);
        }

        public System.Threading.Tasks.Task NotificationDeleteByMessageIdAsync(string messageId)
        {
            return base.Channel.NotificationDeleteByMessageIdAsync(messageId);
        }

        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> GetLookupValues(int lookupRepositoryID, string keyword, string parentKeyword)
        {
            return base.Channel.GetLookupValues(lookupRepositoryID, keyword, parentKeyword);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> GetLookupValuesAsync(int lookupRepositoryID, string keyword, string parentKeyword)
        {
            return base.Channel.GetLookupValuesAsync(lookupRepositoryID, keyword, parentKeyword);
        }

        public int CreateForm(SearchBoxCommon.BasicForm form)
        {
            return base.Channel.CreateForm(form);
        }

        public System.Threading.Tasks.Task<int> CreateFormAsync(SearchBoxCommon.BasicForm form)
        {
            return base.Channel.CreateFormAsync(form);
        }

        public void UpdateForm(SearchBoxCommon.BasicForm form)
        {
            base.Channel.UpdateForm(form);
        }

        public System.Threading.Tasks.Task UpdateFormAsync(SearchBoxCommon.BasicForm form)
        {
            return base.Channel.UpdateFormAsync(form);
        }

        public void DeleteForm(int formID)
        {
            base.Channel.DeleteForm(formID);
        }

        public System.Threading.Tasks.Task DeleteFormAsync(int formID)
        {
            return base.Channel.DeleteFormAsync(formID);
        }

        public ItemResult GetItem(string textUri)
        {
            return base.Channel.GetItem(textUri);
        }

        public System.Threading.Tasks.Task<ItemResult> GetItemAsync(string textUri)
        {
            return base.Channel.GetItemAsync(textUri);
        }

        public FolderResult GetFilteredFolderItems(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, Nornenia.API.SearchOptions searchOptions)
        {
            return base.Channel.GetFilteredFolderItems(itemTextUri, searchParams, searchOptions);
        }

        public System.Threading.Tasks.Task<FolderResult> GetFilteredFolderItemsAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, Nornenia.API.SearchOptions searchOptions)
        {
            return base.Channel.GetFilteredFolderItemsAsync(itemTextUri, searchParams, searchOptions);
        }

        public DocumentResult GetFilteredDocuments(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, Nornenia.API.SearchOptions searchOptions)
        {
            return base.Channel.GetFilteredDocuments(itemTextUri, searchParams, searchOptions);
        }

        public System.Threading.Tasks.Task<DocumentResult> GetFilteredDocumentsAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, Nornenia.API.SearchOptions searchOptions)
        {
            return base.Channel.GetFilteredDocumentsAsync(itemTextUri, searchParams, searchOptions);
        }

        public int HierarchyGetElementCount(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams)
        {
            return base.Channel.HierarchyGetElementCount(itemTextUri, searchParams);
        }

        public System.Threading.Tasks.Task<int> HierarchyGetElementCountAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams)
        {
            return base.Channel.HierarchyGetElementCountAsync(itemTextUri, searchParams);
        }

        public ObjectPosition HierarchyGetElementPosition(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> elementPositionSearchParams, Nornenia.API.SearchOptions searchOptions)
        {
            return base.Channel.HierarchyGetElementPosition(itemTextUri, searchParams, elementPositionSearchParams, searchOptions);
        }

        public System.Threading.Tasks.Task<ObjectPosition> HierarchyGetElementPositionAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> elementPositionSearchParams, Nornenia.API.SearchOptions searchOptions)
        {
            return base.Channel.HierarchyGetElementPositionAsync(itemTextUri, searchParams, elementPositionSearchParams, searchOptions);
        }

        public int HierarchyGetDocumentCount(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams)
        {
            return base.Channel.HierarchyGetDocumentCount(itemTextUri, searchParams);
        }

        public System.Threading.Tasks.Task<int> HierarchyGetDocumentCountAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams)
        {
            return base.Channel.HierarchyGetDocumentCountAsync(itemTextUri, searchParams);
        }

        public ObjectPosition HierarchyGetDocumentPosition(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> docPositionSearchParams, Nornenia.API.SearchOptions searchOptions)
        {
            return base.Channel.HierarchyGetDocumentPosition(itemTextUri, searchParams, docPositionSearchParams, searchOptions);
        }

        public System.Threading.Tasks.Task<ObjectPosition> HierarchyGetDocumentPositionAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> docPositionSearchParams, Nornenia.API.SearchOptions searchOptions)
        {
            return base.Channel.HierarchyGetDocumentPositionAsync(itemTextUri, searchParams, docPositionSearchParams, searchOptions);
        }

        public System.Collections.Generic.List<Nornenia.API.Result.DavHierarchyItem> WebDavListHierarchyItemsByUri(string uri)
        {
            return base.Channel.WebDavListHierarchyItemsByUri(uri);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.Result.DavHierarchyItem>> WebDavListHierarchyItemsByUriAsync(string uri)
        {
            return base.Channel.WebDavListHierarchyItemsByUriAsync(uri);
        }

        public string WebDavResolveHierarchyPath(string path)
        {
            return base.Channel.WebDavResolveHierarchyPath(path);
        }

        public System.Threading.Tasks.Task<string> WebDavResolveHierarchyPathAsync(string path)
        {
            return base.Channel.WebDavResolveHierarchyPathAsync(path);
        }

        public string WebDavResolveUriToFullPath(string uri)
        {
            return base.Channel.WebDavResolveUriToFullPath(uri);
        }

        public System.Threading.Tasks.Task<string> WebDavResolveUriToFullPathAsync(string uri)
        {
            return base.Channel.WebDavResolveUriToFullPathAsync(uri);
        }

        public string WebDavResolveFullPathToUri(string path)
        {
            return base.Channel.WebDavResolveFullPathToUri(path);
        }

        public System.Threading.Tasks.Task<string> WebDavResolveFullPathToUriAsync(string path)
        {
            return base.Channel.WebDavResolveFullPathToUriAsync(path);
        }

        public System.Collections.Generic.List<Nornenia.API.Result.WebDavDocument> WebDavGetDocuments(string uri)
        {
            return base.Channel.WebDavGetDocuments(uri);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.Result.WebDavDocument>> WebDavGetDocumentsAsync(string uri)
        {
            return base.Channel.WebDavGetDocumentsAsync(uri);
        }

        public System.Collections.Generic.List<Nornenia.API.Result.WebDavDocument> WebDavGetDocumentsEx(string uri, string docProperty, string docPropertyValue)
        {
            return base.Channel.WebDavGetDocumentsEx(uri, docProperty, docPropertyValue);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.Result.WebDavDocument>> WebDavGetDocumentsExAsync(string uri, string docProperty, string docPropertyValue)
        {
            return base.Channel.WebDavGetDocumentsExAsync(uri, docProperty, docPropertyValue);
        }

        public System.Collections.Generic.List<Nornenia.Security.AssignedRights> RepositoryGetAssignedRights(int aclId)
        {
            return base.Channel.RepositoryGetAssignedRights(aclId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Security.AssignedRights>> RepositoryGetAssignedRightsAsync(int aclId)
        {
            return base.Channel.RepositoryGetAssignedRightsAsync(aclId);
        }

        public void RepositoryResetSecurity(string itemUri)
        {
            base.Channel.RepositoryResetSecurity(itemUri);
        }

        public System.Threading.Tasks.Task RepositoryResetSecurityAsync(string itemUri)
        {
            return base.Channel.RepositoryResetSecurityAsync(itemUri);
        }

        public System.Collections.Generic.List<Nornenia.Security.SecurityRule> RepositoryGetElementFormatSecurityRules(int formatId)
        {
            return base.Channel.RepositoryGetElementFormatSecurityRules(formatId);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Security.SecurityRule>> RepositoryGetElementFormatSecurityRulesAsync(int formatId)
        {
            return base.Channel.RepositoryGetElementFormatSecurityRulesAsync(formatId);
        }

        public Nornenia.Security.AclInfo RepositoryGetSecurity(string itemUri)
        {
            return base.Channel.RepositoryGetSecurity(itemUri);
        }

        public System.Threading.Tasks.Task<Nornenia.Security.AclInfo> RepositoryGetSecurityAsync(string itemUri)
        {
            return base.Channel.RepositoryGetSecurityAsync(itemUri);
        }

        public void RepositorySetSecurity(string itemUri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, bool overwriteDifferentChildAcls)
        {
            base.Channel.RepositorySetSecurity(itemUri, rights, overwriteDifferentChildAcls);
        }

        public System.Threading.Tasks.Task RepositorySetSecurityAsync(string itemUri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, bool overwriteDifferentChildAcls)
        {
            return base.Channel.RepositorySetSecurityAsync(itemUri, rights, overwriteDifferentChildAcls);
        }

        public void RepositorySetExtendedSecurity(Nornenia.Security.ExtendedAcl extendedAcl)
        {
            base.Channel.RepositorySetExtendedSecurity(extendedAcl);
        }

        public System.Threading.Tasks.Task RepositorySetExtendedSecurityAsync(Nornenia.Security.ExtendedAcl extendedAcl)
        {
            return base.Channel.RepositorySetExtendedSecurityAsync(extendedAcl);
        }

        public Nornenia.Security.ExtendedAcl RepositoryGetExtendedSecurity(int tenantId, Nornenia.Security.ItemType itemType, string itemUri)
        {
            return base.Channel.RepositoryGetExtendedSecurity(tenantId, itemType, itemUri);
        }

        public System.Threading.Tasks.Task<Nornenia.Security.ExtendedAcl> RepositoryGetExtendedSecurityAsync(int tenantId, Nornenia.Security.ItemType itemType, string itemUri)
        {
            return base.Channel.RepositoryGetExtendedSecurityAsync(tenantId, itemType, itemUri);
        }

        public void RepositoryReevaluateSecurity(string itemUri)
        {
            base.Channel.RepositoryReevaluateSecurity(itemUri);
        }

        public System.Threading.Tasks.Task RepositoryReevaluateSecurityAsync(string itemUri)
        {
            return base.Channel.RepositoryReevaluateSecurityAsync(itemUri);
        }

        public void RepositoryReevaluateFromatRuleSecurity(string itemUri, int formatId)
        {
            base.Channel.RepositoryReevaluateFromatRuleSecurity(itemUri, formatId);
        }

        public System.Threading.Tasks.Task RepositoryReevaluateFromatRuleSecurityAsync(string itemUri, int formatId)
        {
            return base.Channel.RepositoryReevaluateFromatRuleSecurityAsync(itemUri, formatId);
        }

        public void RepositorySetPreprocessedSecurity(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> preprocessedProperties, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, int aclId)
        {
            base.Channel.RepositorySetPreprocessedSecurity(itemUri, preprocessedProperties, rights, aclId);
        }

        public System.Threading.Tasks.Task RepositorySetPreprocessedSecurityAsync(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> preprocessedProperties, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, int aclId)
        {
            return base.Channel.RepositorySetPreprocessedSecurityAsync(itemUri, preprocessedProperties, rights, aclId);
        }

        public int RepositoryCreateItemSecurityRule(string itemUri, string Name, string Description)
        {
            return base.Channel.RepositoryCreateItemSecurityRule(itemUri, Name, Description);
        }

        public System.Threading.Tasks.Task<int> RepositoryCreateItemSecurityRuleAsync(string itemUri, string Name, string Description)
        {
            return base.Channel.RepositoryCreateItemSecurityRuleAsync(itemUri, Name, Description);
        }

        public void RepositoryDeleteItemSecurityRule(string itemUri, int ruleId)
        {
            base.Channel.RepositoryDeleteItemSecurityRule(itemUri, ruleId);
        }

        public System.Threading.Tasks.Task RepositoryDeleteItemSecurityRuleAsync(string itemUri, int ruleId)
        {
            return base.Channel.RepositoryDeleteItemSecurityRuleAsync(itemUri, ruleId);
        }

        public void RepositorySetSecurityRule(string itemUri, Nornenia.Security.SecurityRule rule, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            base.Channel.RepositorySetSecurityRule(itemUri, rule, rights);
        }

        public System.Threading.Tasks.Task RepositorySetSecurityRuleAsync(string itemUri, Nornenia.Security.SecurityRule rule, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            return base.Channel.RepositorySetSecurityRuleAsync(itemUri, rule, rights);
        }

        public void RepositoryDefineSecurityRuleParameters(string itemUri, int ruleId, System.Collections.Generic.List<Nornenia.Security.SecurityRuleParam> securityRuleParams)
        {
            base.Channel.RepositoryDefineSecurityRuleParameters(itemUri, ruleId, securityRuleParams);
        }

        public System.Threading.Tasks.Task RepositoryDefineSecurityRuleParametersAsync(string itemUri, int ruleId, System.Collections.Generic.List<Nornenia.Security.SecurityRuleParam> securityRuleParams)
        {
            return base.Channel.RepositoryDefineSecurityRuleParametersAsync(itemUri, ruleId, securityRuleParams);
        }

        public System.Collections.Generic.List<Nornenia.Security.SecurityRule> RepositoryGetItemSecurityRules(string itemUri)
        {
            return base.Channel.RepositoryGetItemSecurityRules(itemUri);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Security.SecurityRule>> RepositoryGetItemSecurityRulesAsync(string itemUri)
        {
            return base.Channel.RepositoryGetItemSecurityRulesAsync(itemUri);
        }

        public bool RepositorySetRulesOrder(string itemUri, System.Collections.Generic.List<int> ruleIdsInOrder)
        {
            return base.Channel.RepositorySetRulesOrder(itemUri, ruleIdsInOrder);
        }

        public System.Threading.Tasks.Task<bool> RepositorySetRulesOrderAsync(string itemUri, System.Collections.Generic.List<int> ruleIdsInOrder)
        {
            return base.Channel.RepositorySetRulesOrderAsync(itemUri, ruleIdsInOrder);
        }

        public bool RepositoryAssignRules(string itemUri, int formatId, System.Collections.Generic.Dictionary<Nornenia.Security.SecurityRule, System.Collections.Generic.List<Nornenia.Security.AssignedRights>> rulesRights)
        {
            return base.Channel.RepositoryAssignRules(itemUri, formatId, rulesRights);
        }

        public System.Threading.Tasks.Task<bool> RepositoryAssignRulesAsync(string itemUri, int formatId, System.Collections.Generic.Dictionary<Nornenia.Security.SecurityRule, System.Collections.Generic.List<Nornenia.Security.AssignedRights>> rulesRights)
        {
            return base.Channel.RepositoryAssignRulesAsync(itemUri, formatId, rulesRights);
        }

        public object SqlExecutePredefinedScalar(string statementId, System.Collections.Generic.List<NameValue1> arguments)
        {
            return base.Channel.SqlExecutePredefinedScalar(statementId, arguments);
        }

        public System.Threading.Tasks.Task<object> SqlExecutePredefinedScalarAsync(string statementId, System.Collections.Generic.List<NameValue1> arguments)
        {
            return base.Channel.SqlExecutePredefinedScalarAsync(statementId, arguments);
        }

        public int SqlExecutePredefinedNonQuery(string statementId, System.Collections.Generic.List<NameValue1> arguments)
        {
            return base.Channel.SqlExecutePredefinedNonQuery(statementId, arguments);
        }

        public System.Threading.Tasks.Task<int> SqlExecutePredefinedNonQueryAsync(string statementId, System.Collections.Generic.List<NameValue1> arguments)
        {
            return base.Channel.SqlExecutePredefinedNonQueryAsync(statementId, arguments);
        }

        public NorneniaResultTable SqlExecutePredefinedReader(string statementId, System.Collections.Generic.List<NameValue1> arguments)
        {
            return base.Channel.SqlExecutePredefinedReader(statementId, arguments);
        }

        public System.Threading.Tasks.Task<NorneniaResultTable> SqlExecutePredefinedReaderAsync(string statementId, System.Collections.Generic.List<NameValue1> arguments)
        {
            return base.Channel.SqlExecutePredefinedReaderAsync(statementId, arguments);
        }

        public bool TemplateAdd(string id, string culture, string data)
        {
            return base.Channel.TemplateAdd(id, culture, data);
        }

        public System.Threading.Tasks.Task<bool> TemplateAddAsync(string id, string culture, string data)
        {
            return base.Channel.TemplateAddAsync(id, culture, data);
        }

        public cyroRel.Common.Templates.Template TemplateGet(string id, string culture, cyroRel.Common.Templates.TemplateGetOptions options)
        {
            return base.Channel.TemplateGet(id, culture, options);
        }

        public System.Threading.Tasks.Task<cyroRel.Common.Templates.Template> TemplateGetAsync(string id, string culture, cyroRel.Common.Templates.TemplateGetOptions options)
        {
            return base.Channel.TemplateGetAsync(id, culture, options);
        }

        public System.Collections.Generic.List<string> TemplateList()
        {
            return base.Channel.TemplateList();
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> TemplateListAsync()
        {
            return base.Channel.TemplateListAsync();
        }

        public System.Collections.Generic.List<string> TemplateListCultures(string id)
        {
            return base.Channel.TemplateListCultures(id);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> TemplateListCulturesAsync(string id)
        {
            return base.Channel.TemplateListCulturesAsync(id);
        }

        public bool TemplateExists(string id, string culture)
        {
            return base.Channel.TemplateExists(id, culture);
        }

        public System.Threading.Tasks.Task<bool> TemplateExistsAsync(string id, string culture)
        {
            return base.Channel.TemplateExistsAsync(id, culture);
        }

        public bool TemplateDelete(string id, string culture)
        {
            return base.Channel.TemplateDelete(id, culture);
        }

        public System.Threading.Tasks.Task<bool> TemplateDeleteAsync(string id, string culture)
        {
            return base.Channel.TemplateDeleteAsync(id, culture);
        }

        public bool TemplateUpdate(string id, string culture, string data)
        {
            return base.Channel.TemplateUpdate(id, culture, data);
        }

        public System.Threading.Tasks.Task<bool> TemplateUpdateAsync(string id, string culture, string data)
        {
            return base.Channel.TemplateUpdateAsync(id, culture, data);
        }

        public System.Collections.Generic.List<UserInfo> UserAdminSearchUsers(string searchPattern)
        {
            return base.Channel.UserAdminSearchUsers(searchPattern);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<UserInfo>> UserAdminSearchUsersAsync(string searchPattern)
        {
            return base.Channel.UserAdminSearchUsersAsync(searchPattern);
        }

        public Nornenia.API.PrincipalSearchResult UserAdminListPrincipals(int tenantId, Nornenia.API.PrincipalSearchOptions searchOption)
        {
            return base.Channel.UserAdminListPrincipals(tenantId, searchOption);
        }

        public System.Threading.Tasks.Task<Nornenia.API.PrincipalSearchResult> UserAdminListPrincipalsAsync(int tenantId, Nornenia.API.PrincipalSearchOptions searchOption)
        {
            return base.Channel.UserAdminListPrincipalsAsync(tenantId, searchOption);
        }

        public Nornenia.API.PrincipalSearchResult UserListPrincipals(Nornenia.API.PrincipalSearchOptions searchOptions)
        {
            return base.Channel.UserListPrincipals(searchOptions);
        }

        public System.Threading.Tasks.Task<Nornenia.API.PrincipalSearchResult> UserListPrincipalsAsync(Nornenia.API.PrincipalSearchOptions searchOptions)
        {
            return base.Channel.UserListPrincipalsAsync(searchOptions);
        }

        public Nornenia.API.UserDetails UserAdminCreateUser(Nornenia.API.UserDetails newUser)
        {
            return base.Channel.UserAdminCreateUser(newUser);
        }

        public System.Threading.Tasks.Task<Nornenia.API.UserDetails> UserAdminCreateUserAsync(Nornenia.API.UserDetails newUser)
        {
            return base.Channel.UserAdminCreateUserAsync(newUser);
        }

        public void UserSetPublicData(string key, byte[] userData)
        {
            base.Channel.UserSetPublicData(key, userData);
        }

        public System.Threading.Tasks.Task UserSetPublicDataAsync(string key, byte[] userData)
        {
            return base.Channel.UserSetPublicDataAsync(key, userData);
        }

        public void UserClearPublicData(string key)
        {
            base.Channel.UserClearPublicData(key);
        }

        public System.Threading.Tasks.Task UserClearPublicDataAsync(string key)
        {
            return base.Channel.UserClearPublicDataAsync(key);
        }

        public byte[] UserGetPublicData(string key)
        {
            return base.Channel.UserGetPublicData(key);
        }

        public System.Threading.Tasks.Task<byte[]> UserGetPublicDataAsync(string key)
        {
            return base.Channel.UserGetPublicDataAsync(key);
        }

        public void UserSetPrivateData(string key, byte[] userData)
        {
            base.Channel.UserSetPrivateData(key, userData);
        }

        public System.Threading.Tasks.Task UserSetPrivateDataAsync(string key, byte[] userData)
        {
            return base.Channel.UserSetPrivateDataAsync(key, userData);
        }

        public void UserClearPrivateData(string key)
        {
            base.Channel.UserClearPrivateData(key);
        }

        public System.Threading.Tasks.Task UserClearPrivateDataAsync(string key)
        {
            return base.Channel.UserClearPrivateDataAsync(key);
        }

        public byte[] UserGetPrivateData(string key)
        {
            return base.Channel.UserGetPrivateData(key);
        }

        public System.Threading.Tasks.Task<byte[]> UserGetPrivateDataAsync(string key)
        {
            return base.Channel.UserGetPrivateDataAsync(key);
        }

        public void UserClearPrivateDataWithPrefix(string keyPrefix)
        {
            base.Channel.UserClearPrivateDataWithPrefix(keyPrefix);
        }

        public System.Threading.Tasks.Task UserClearPrivateDataWithPrefixAsync(string keyPrefix)
        {
            return base.Channel.UserClearPrivateDataWithPrefixAsync(keyPrefix);
        }

        public void UserClearPublicDataWithPrefix(string keyPrefix)
        {
            base.Channel.UserClearPublicDataWithPrefix(keyPrefix);
        }

        public System.Threading.Tasks.Task UserClearPublicDataWithPrefixAsync(string keyPrefix)
        {
            return base.Channel.UserClearPublicDataWithPrefixAsync(keyPrefix);
        }

        public void UserClearAllDataWithPrefix(string keyPrefix)
        {
            base.Channel.UserClearAllDataWithPrefix(keyPrefix);
        }

        public System.Threading.Tasks.Task UserClearAllDataWithPrefixAsync(string keyPrefix)
        {
            return base.Channel.UserClearAllDataWithPrefixAsync(keyPrefix);
        }

        public void UserClearAllData(string key)
        {
            base.Channel.UserClearAllData(key);
        }

        public System.Threading.Tasks.Task UserClearAllDataAsync(string key)
        {
            return base.Channel.UserClearAllDataAsync(key);
        }

        public void UserClearElementLinks()
        {
            base.Channel.UserClearElementLinks();
        }

        public System.Threading.Tasks.Task UserClearElementLinksAsync()
        {
            return base.Channel.UserClearElementLinksAsync();
        }

        public void UserDelete(int userId)
        {
            base.Channel.UserDelete(userId);
        }

        public System.Threading.Tasks.Task UserDeleteAsync(int userId)
        {
            return base.Channel.UserDeleteAsync(userId);
        }

        public void UserRemoveFromGroup(int userId, int groupId)
        {
            base.Channel.UserRemoveFromGroup(userId, groupId);
        }

        public System.Threading.Tasks.Task UserRemoveFromGroupAsync(int userId, int groupId)
        {
            return base.Channel.UserRemoveFromGroupAsync(userId, groupId);
        }

        public void GroupAddToGroup(int childGroupId, int targetGroupId)
        {
            base.Channel.GroupAddToGroup(childGroupId, targetGroupId);
        }

        public System.Threading.Tasks.Task GroupAddToGroupAsync(int childGroupId, int targetGroupId)
        {
            return base.Channel.GroupAddToGroupAsync(childGroupId, targetGroupId);
        }

        public void GroupUpdateMembers(int groupId, System.Collections.Generic.List<int> subGroupIds, System.Collections.Generic.List<int> userIds)
        {
            base.Channel.GroupUpdateMembers(groupId, subGroupIds, userIds);
        }

        public System.Threading.Tasks.Task GroupUpdateMembersAsync(int groupId, System.Collections.Generic.List<int> subGroupIds, System.Collections.Generic.List<int> userIds)
        {
            return base.Channel.GroupUpdateMembersAsync(groupId, subGroupIds, userIds);
        }

        public GroupInfo GroupCreate(int tenantId, string userGroupName, string userGroupDescription, string email)
        {
            return base.Channel.GroupCreate(tenantId, userGroupName, userGroupDescription, email);
        }

        public System.Threading.Tasks.Task<GroupInfo> GroupCreateAsync(int tenantId, string userGroupName, string userGroupDescription, string email)
        {
            return base.Channel.GroupCreateAsync(tenantId, userGroupName, userGroupDescription, email);
        }

        public void GroupDelete(int groupId)
        {
            base.Channel.GroupDelete(groupId);
        }

        public System.Threading.Tasks.Task GroupDeleteAsync(int groupId)
        {
            return base.Channel.GroupDeleteAsync(groupId);
        }

        public GroupInfo GroupGetById(int groupId)
        {
            return base.Channel.GroupGetById(groupId);
        }

        public System.Threading.Tasks.Task<GroupInfo> GroupGetByIdAsync(int groupId)
        {
            return base.Channel.GroupGetByIdAsync(groupId);
        }

        public bool UserRemoveElementLinkByUri(string itemUri, LinkType linkType)
        {
            return base.Channel.UserRemoveElementLinkByUri(itemUri, linkType);
        }

        public System.Threading.Tasks.Task<bool> UserRemoveElementLinkByUriAsync(string itemUri, LinkType linkType)
        {
            return base.Channel.UserRemoveElementLinkByUriAsync(itemUri, linkType);
        }

        public bool UserAddElementLink(string itemUri, string name, LinkType linkType)
        {
            return base.Channel.UserAddElementLink(itemUri, name, linkType);
        }

        public System.Threading.Tasks.Task<bool> UserAddElementLinkAsync(string itemUri, string name, LinkType linkType)
        {
            return base.Channel.UserAddElementLinkAsync(itemUri, name, linkType);
        }

        public bool UserAddSubscription(string itemUri, string name, int targetUserId, int targetGroupId)
        {
            return base.Channel.UserAddSubscription(itemUri, name, targetUserId, targetGroupId);
        }

        public System.Threading.Tasks.Task<bool> UserAddSubscriptionAsync(string itemUri, string name, int targetUserId, int targetGroupId)
        {
            return base.Channel.UserAddSubscriptionAsync(itemUri, name, targetUserId, targetGroupId);
        }

        public bool UserRemoveSubscription(int linkId)
        {
            return base.Channel.UserRemoveSubscription(linkId);
        }

        public System.Threading.Tasks.Task<bool> UserRemoveSubscriptionAsync(int linkId)
        {
            return base.Channel.UserRemoveSubscriptionAsync(linkId);
        }

        public System.Collections.Generic.List<cyroRel.Common.ElementLink> UserGetSubscriptions()
        {
            return base.Channel.UserGetSubscriptions();
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.ElementLink>> UserGetSubscriptionsAsync()
        {
            return base.Channel.UserGetSubscriptionsAsync();
        }

        public UserInfo UserGetById(int userId)
        {
            return base.Channel.UserGetById(userId);
        }

        public System.Threading.Tasks.Task<UserInfo> UserGetByIdAsync(int userId)
        {
            return base.Channel.UserGetByIdAsync(userId);
        }

        public UserInfo UserGetByName(string userName)
        {
            return base.Channel.UserGetByName(userName);
        }

        public System.Threading.Tasks.Task<UserInfo> UserGetByNameAsync(string userName)
        {
            return base.Channel.UserGetByNameAsync(userName);
        }

        public System.Collections.Generic.List<UserGroupDTO> ListUsersGroups(string pattern, SearchUserType type, int pageSize, int pageNumber)
        {
            return base.Channel.ListUsersGroups(pattern, type, pageSize, pageNumber);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<UserGroupDTO>> ListUsersGroupsAsync(string pattern, SearchUserType type, int pageSize, int pageNumber)
        {
            return base.Channel.ListUsersGroupsAsync(pattern, type, pageSize, pageNumber);
        }

        public int UserAdminAddMembers(Nornenia.API.PrincipalInfo group, System.Collections.Generic.List<Nornenia.API.PrincipalInfo> members)
        {
            return base.Channel.UserAdminAddMembers(group, members);
        }

        public System.Threading.Tasks.Task<int> UserAdminAddMembersAsync(Nornenia.API.PrincipalInfo group, System.Collections.Generic.List<Nornenia.API.PrincipalInfo> members)
        {
            return base.Channel.UserAdminAddMembersAsync(group, members);
        }

        public int UserAdminRemoveMembers(Nornenia.API.PrincipalInfo group, System.Collections.Generic.List<Nornenia.API.PrincipalInfo> members)
        {
            return base.Channel.UserAdminRemoveMembers(group, members);
        }

        public System.Threading.Tasks.Task<int> UserAdminRemoveMembersAsync(Nornenia.API.PrincipalInfo group, System.Collections.Generic.List<Nornenia.API.PrincipalInfo> members)
        {
            return base.Channel.UserAdminRemoveMembersAsync(group, members);
        }

        public System.Collections.Generic.List<Nornenia.API.UserDetails> UserAdminGetUserDetails(System.Collections.Generic.List<int> userIds)
        {
            return base.Channel.UserAdminGetUserDetails(userIds);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.UserDetails>> UserAdminGetUserDetailsAsync(System.Collections.Generic.List<int> userIds)
        {
            return base.Channel.UserAdminGetUserDetailsAsync(userIds);
        }

        public System.Collections.Generic.List<Nornenia.API.GroupDetails> UserAdminGetGroupDetails(System.Collections.Generic.List<int> groupIds)
        {
            return base.Channel.UserAdminGetGroupDetails(groupIds);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.GroupDetails>> UserAdminGetGroupDetailsAsync(System.Collections.Generic.List<int> groupIds)
        {
            return base.Channel.UserAdminGetGroupDetailsAsync(groupIds);
        }

        public DefaultArchiveUnitInfo GetDefaultInfo(int tenantId)
        {
            return base.Channel.GetDefaultInfo(tenantId);
        }

        public System.Threading.Tasks.Task<DefaultArchiveUnitInfo> GetDefaultInfoAsync(int tenantId)
        {
            return base.Channel.GetDefaultInfoAsync(tenantId);
        }

        public bool UserIsEmailUniqueForCreate(string itemUri, string email)
        {
            return base.Channel.UserIsEmailUniqueForCreate(itemUri, email);
        }

        public System.Threading.Tasks.Task<bool> UserIsEmailUniqueForCreateAsync(string itemUri, string email)
        {
            return base.Channel.UserIsEmailUniqueForCreateAsync(itemUri, email);
        }

        public string Fail(string exceptionType)
        {
            return base.Channel.Fail(exceptionType);
        }

        public System.Threading.Tasks.Task<string> FailAsync(string exceptionType)
        {
            return base.Channel.FailAsync(exceptionType);
        }

        public string WhoAmI()
        {
            return base.Channel.WhoAmI();
        }

        public System.Threading.Tasks.Task<string> WhoAmIAsync()
        {
            return base.Channel.WhoAmIAsync();
        }

        public UserInfo WhoAmIEx()
        {
            return base.Channel.WhoAmIEx();
        }

        public System.Threading.Tasks.Task<UserInfo> WhoAmIExAsync()
        {
            return base.Channel.WhoAmIExAsync();
        }

        public string NorneniaVersion()
        {
            return base.Channel.NorneniaVersion();
        }

        public System.Threading.Tasks.Task<string> NorneniaVersionAsync()
        {
            return base.Channel.NorneniaVersionAsync();
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync()
        {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.WSHttpBinding_INorneniaWCF))
            {
                System.ServiceModel.WSHttpBinding result = new System.ServiceModel.WSHttpBinding();
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.Security.Mode = System.ServiceModel.SecurityMode.Transport;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.WSHttpBinding_INorneniaWCF))
            {
                return new System.ServiceModel.EndpointAddress("https://server.example:8443/wcf/NorneniaWCF.svc/wia");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding()
        {
            return GetBindingForEndpoint(EndpointConfiguration.WSHttpBinding_INorneniaWCF);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress()
        {
            return GetEndpointAddress(EndpointConfiguration.WSHttpBinding_INorneniaWCF);
        }
        
        public enum EndpointConfiguration
        {
            
            WSHttpBinding_INorneniaWCF,
        }
    }
}
