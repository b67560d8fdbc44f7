namespace cyroRel.API.Service
{
    /// <summary>
    /// Service contract of the NorneniaWCF service: the operations that the generated NorneniaWCFClient calls through
    /// base.Channel, with the SOAP namespace and Action names as svcutil writes them.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", ConfigurationName="cyroRel.API.Service.INorneniaWCF")]
    public interface INorneniaWCF
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFolderTemplateLimits", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFolderTemplateLimitsResponse")]
        System.Collections.Generic.Dictionary<string, int> GetFolderTemplateLimits();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFolderTemplateLimits", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFolderTemplateLimitsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, int>> GetFolderTemplateLimitsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFolderTemplates", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFolderTemplatesResponse")]
        cyroRel.Common.FolderTemplates.FolderTemplateResult GetFolderTemplates(cyroRel.Common.FolderTemplates.FolderTemplateFilter filter);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFolderTemplates", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFolderTemplatesResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.FolderTemplates.FolderTemplateResult> GetFolderTemplatesAsync(cyroRel.Common.FolderTemplates.FolderTemplateFilter filter);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/CreateFolderTemplate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/CreateFolderTemplateResponse")]
        cyroRel.Common.FolderTemplates.FolderTemplateResult CreateFolderTemplate(cyroRel.Common.FolderTemplates.FolderTemplate template, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/CreateFolderTemplate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/CreateFolderTemplateResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.FolderTemplates.FolderTemplateResult> CreateFolderTemplateAsync(cyroRel.Common.FolderTemplates.FolderTemplate template, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UpdateFolderTemplate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UpdateFolderTemplateResponse")]
        cyroRel.Common.FolderTemplates.FolderTemplateResult UpdateFolderTemplate(cyroRel.Common.FolderTemplates.FolderTemplate template, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UpdateFolderTemplate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UpdateFolderTemplateResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.FolderTemplates.FolderTemplateResult> UpdateFolderTemplateAsync(cyroRel.Common.FolderTemplates.FolderTemplate template, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DeleteFolderTemplate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DeleteFolderTemplateResponse")]
        cyroRel.Common.FolderTemplates.FolderTemplateResult DeleteFolderTemplate(System.Guid folderTemplateId, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DeleteFolderTemplate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DeleteFolderTemplateResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.FolderTemplates.FolderTemplateResult> DeleteFolderTemplateAsync(System.Guid folderTemplateId, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetActionsByDepartment", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetActionsByDepartmentResponse")]
        System.Collections.Generic.List<Nornenia.API.CustomAction> GetActionsByDepartment(string pagelet, int tenantId, int userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetActionsByDepartment", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetActionsByDepartmentResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.CustomAction>> GetActionsByDepartmentAsync(string pagelet, int tenantId, int userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetActionsMultiple", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetActionsMultipleResponse")]
        System.Collections.Generic.List<Nornenia.API.CustomAction> GetActionsMultiple(System.Collections.Generic.List<string> pagelets, int userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetActionsMultiple", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetActionsMultipleResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.CustomAction>> GetActionsMultipleAsync(System.Collections.Generic.List<string> pagelets, int userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionCreateResponse")]
        int ActionCreate(Nornenia.API.CustomAction customAction);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionCreateResponse")]
        System.Threading.Tasks.Task<int> ActionCreateAsync(Nornenia.API.CustomAction customAction);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionUpdate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionUpdateResponse")]
        void ActionUpdate(Nornenia.API.CustomAction customAction);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionUpdate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionUpdateResponse")]
        System.Threading.Tasks.Task ActionUpdateAsync(Nornenia.API.CustomAction customAction);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionDeleteResponse")]
        void ActionDelete(Nornenia.API.CustomAction customAction);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionDeleteResponse")]
        System.Threading.Tasks.Task ActionDeleteAsync(Nornenia.API.CustomAction customAction);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionDeleteAll", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionDeleteAllResponse")]
        void ActionDeleteAll(string pagelet, string htmlId, bool includeDefault);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionDeleteAll", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionDeleteAllResponse")]
        System.Threading.Tasks.Task ActionDeleteAllAsync(string pagelet, string htmlId, bool includeDefault);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionReset", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionResetResponse")]
        void ActionReset(string pagelet, int tenantId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionReset", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ActionResetResponse")]
        System.Threading.Tasks.Task ActionResetAsync(string pagelet, int tenantId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupTableRepositoriesSummary", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupTableRepositoriesSummaryResponse")]
        System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> AdminGetLookupTableRepositoriesSummary();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupTableRepositoriesSummary", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupTableRepositoriesSummaryResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>>> AdminGetLookupTableRepositoriesSummaryAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminUpdateRepositories", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminUpdateRepositoriesResponse")]
        void AdminUpdateRepositories(short archiveId, System.Nullable<short> archiveUnitId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminUpdateRepositories", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminUpdateRepositoriesResponse")]
        System.Threading.Tasks.Task AdminUpdateRepositoriesAsync(short archiveId, System.Nullable<short> archiveUnitId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateAURepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateAURepositoryResponse")]
        int AdminCreateAURepository(AURepository aURepository);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateAURepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateAURepositoryResponse")]
        System.Threading.Tasks.Task<int> AdminCreateAURepositoryAsync(AURepository aURepository);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminModifyRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminModifyRepositoryResponse")]
        void AdminModifyRepository(int repositoryId, string repositoryName, string repositoryDesc, string componentId, int tenantId, int defaultAclId, ComponentStatus status);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminModifyRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminModifyRepositoryResponse")]
        System.Threading.Tasks.Task AdminModifyRepositoryAsync(int repositoryId, string repositoryName, string repositoryDesc, string componentId, int tenantId, int defaultAclId, ComponentStatus status);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteRepositoryResponse")]
        void AdminDeleteRepository(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteRepositoryResponse")]
        System.Threading.Tasks.Task AdminDeleteRepositoryAsync(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetAURepositories", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetAURepositoriesResponse")]
        System.Collections.Generic.List<AURepository> AdminGetAURepositories(int tenantId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetAURepositories", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetAURepositoriesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<AURepository>> AdminGetAURepositoriesAsync(int tenantId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminListGSRs", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminListGSRsResponse")]
        System.Collections.Generic.List<GsrRepository> AdminListGSRs(int tenantId, string siteName);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminListGSRs", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminListGSRsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<GsrRepository>> AdminListGSRsAsync(int tenantId, string siteName);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetDocumentRepositories", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetDocumentRepositoriesResponse")]
        System.Collections.Generic.List<DocumentRepository> AdminGetDocumentRepositories(int tenantId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetDocumentRepositories", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetDocumentRepositoriesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<DocumentRepository>> AdminGetDocumentRepositoriesAsync(int tenantId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetFolderRepositories", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetFolderRepositoriesResponse")]
        System.Collections.Generic.List<FolderRepository> AdminGetFolderRepositories(int tenantId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetFolderRepositories", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetFolderRepositoriesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<FolderRepository>> AdminGetFolderRepositoriesAsync(int tenantId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetAURepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetAURepositoryResponse")]
        AURepository AdminGetAURepository(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetAURepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetAURepositoryResponse")]
        System.Threading.Tasks.Task<AURepository> AdminGetAURepositoryAsync(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetDocumentRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetDocumentRepositoryResponse")]
        DocumentRepository AdminGetDocumentRepository(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetDocumentRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetDocumentRepositoryResponse")]
        System.Threading.Tasks.Task<DocumentRepository> AdminGetDocumentRepositoryAsync(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetUsedSecurityForArchiveUnit", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetUsedSecurityForArchiveUnitResponse")]
        System.Collections.Generic.List<SecurityInfoForArchiveUnit> AdminGetUsedSecurityForArchiveUnit(System.Nullable<short> archiveId, System.Collections.Generic.List<short> archiveUnitIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetUsedSecurityForArchiveUnit", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetUsedSecurityForArchiveUnitResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<SecurityInfoForArchiveUnit>> AdminGetUsedSecurityForArchiveUnitAsync(System.Nullable<short> archiveId, System.Collections.Generic.List<short> archiveUnitIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupCandidates", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupCandidatesResponse")]
        System.Collections.Generic.List<TableDetails> AdminGetLookupCandidates();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupCandidates", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupCandidatesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<TableDetails>> AdminGetLookupCandidatesAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateLookupRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateLookupRepositoryResponse")]
        int AdminCreateLookupRepository(LookupRepository lookupRepository);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateLookupRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateLookupRepositoryResponse")]
        System.Threading.Tasks.Task<int> AdminCreateLookupRepositoryAsync(LookupRepository lookupRepository);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminImportLookupRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminImportLookupRepositoryResponse")]
        int AdminImportLookupRepository(LookupRepository lookupRepository);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminImportLookupRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminImportLookupRepositoryResponse")]
        System.Threading.Tasks.Task<int> AdminImportLookupRepositoryAsync(LookupRepository lookupRepository);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupRepositories", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupRepositoriesResponse")]
        System.Collections.Generic.List<LookupRepository> AdminGetLookupRepositories(int tenantId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupRepositories", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupRepositoriesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<LookupRepository>> AdminGetLookupRepositoriesAsync(int tenantId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupRepositoryResponse")]
        LookupRepository AdminGetLookupRepository(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupRepositoryResponse")]
        System.Threading.Tasks.Task<LookupRepository> AdminGetLookupRepositoryAsync(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupColumns", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupColumnsResponse")]
        System.Collections.Generic.List<ColumnInfo> AdminGetLookupColumns(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupColumns", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupColumnsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<ColumnInfo>> AdminGetLookupColumnsAsync(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminAddLookupColumns", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminAddLookupColumnsResponse")]
        void AdminAddLookupColumns(int repositoryId, System.Collections.Generic.List<ColumnInfo> columnsToAdd);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminAddLookupColumns", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminAddLookupColumnsResponse")]
        System.Threading.Tasks.Task AdminAddLookupColumnsAsync(int repositoryId, System.Collections.Generic.List<ColumnInfo> columnsToAdd);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDropLookupColumns", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDropLookupColumnsResponse")]
        void AdminDropLookupColumns(int repositoryId, System.Collections.Generic.List<string> columnsToDrop);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDropLookupColumns", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDropLookupColumnsResponse")]
        System.Threading.Tasks.Task AdminDropLookupColumnsAsync(int repositoryId, System.Collections.Generic.List<string> columnsToDrop);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminListValidColumnTypes", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminListValidColumnTypesResponse")]
        System.Collections.Generic.List<ColumnInfo> AdminListValidColumnTypes();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminListValidColumnTypes", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminListValidColumnTypesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<ColumnInfo>> AdminListValidColumnTypesAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupColumnVisibility", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupColumnVisibilityResponse")]
        System.Collections.Generic.List<string> AdminGetLookupColumnVisibility(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupColumnVisibility", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetLookupColumnVisibilityResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<string>> AdminGetLookupColumnVisibilityAsync(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminSetLookupColumnVisibility", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminSetLookupColumnVisibilityResponse")]
        int AdminSetLookupColumnVisibility(int repositoryId, System.Collections.Generic.List<string> visibleColumnNames);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminSetLookupColumnVisibility", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminSetLookupColumnVisibilityResponse")]
        System.Threading.Tasks.Task<int> AdminSetLookupColumnVisibilityAsync(int repositoryId, System.Collections.Generic.List<string> visibleColumnNames);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteLookup", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteLookupResponse")]
        void AdminDeleteLookup(int repositoryId, bool dropTableOrView);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteLookup", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteLookupResponse")]
        System.Threading.Tasks.Task AdminDeleteLookupAsync(int repositoryId, bool dropTableOrView);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateHierarchy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateHierarchyResponse")]
        int AdminCreateHierarchy(HierarchyInfo hierarchyInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateHierarchy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateHierarchyResponse")]
        System.Threading.Tasks.Task<int> AdminCreateHierarchyAsync(HierarchyInfo hierarchyInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminModifyHierarchy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminModifyHierarchyResponse")]
        void AdminModifyHierarchy(int hierarchyId, string hierarchyName, string description, string componentId, int tenantId, bool fulltext, ComponentStatus status);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminModifyHierarchy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminModifyHierarchyResponse")]
        System.Threading.Tasks.Task AdminModifyHierarchyAsync(int hierarchyId, string hierarchyName, string description, string componentId, int tenantId, bool fulltext, ComponentStatus status);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteHierarchy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteHierarchyResponse")]
        void AdminDeleteHierarchy(int hierarchyId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteHierarchy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteHierarchyResponse")]
        System.Threading.Tasks.Task AdminDeleteHierarchyAsync(int hierarchyId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetHierarchy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetHierarchyResponse")]
        HierarchyInfo AdminGetHierarchy(int hierarchyId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetHierarchy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetHierarchyResponse")]
        System.Threading.Tasks.Task<HierarchyInfo> AdminGetHierarchyAsync(int hierarchyId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetAllHierarchies", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetAllHierarchiesResponse")]
        System.Collections.Generic.List<HierarchyInfo> AdminGetAllHierarchies(System.Nullable<int> tenantId, System.Nullable<int> repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetAllHierarchies", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetAllHierarchiesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<HierarchyInfo>> AdminGetAllHierarchiesAsync(System.Nullable<int> tenantId, System.Nullable<int> repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateACL", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateACLResponse")]
        int AdminCreateACL(string aclName, string aclDescription, AclObjectType aclType, string componentId, int tenantId, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateACL", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminCreateACLResponse")]
        System.Threading.Tasks.Task<int> AdminCreateACLAsync(string aclName, string aclDescription, AclObjectType aclType, string componentId, int tenantId, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminModifyACL", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminModifyACLResponse")]
        void AdminModifyACL(int aclId, string aclName, string aclDescription, string componentId, int tenantId, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminModifyACL", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminModifyACLResponse")]
        System.Threading.Tasks.Task AdminModifyACLAsync(int aclId, string aclName, string aclDescription, string componentId, int tenantId, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteACL", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteACLResponse")]
        void AdminDeleteACL(int aclId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteACL", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminDeleteACLResponse")]
        System.Threading.Tasks.Task AdminDeleteACLAsync(int aclId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetACL", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetACLResponse")]
        AccessControlList AdminGetACL(int aclId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetACL", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetACLResponse")]
        System.Threading.Tasks.Task<AccessControlList> AdminGetACLAsync(int aclId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetTenants", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetTenantsResponse")]
        System.Collections.Generic.List<Tenant> AdminGetTenants();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetTenants", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminGetTenantsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Tenant>> AdminGetTenantsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminReloadRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminReloadRepositoryResponse")]
        void AdminReloadRepository(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminReloadRepository", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminReloadRepositoryResponse")]
        System.Threading.Tasks.Task AdminReloadRepositoryAsync(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminReloadHierarchy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminReloadHierarchyResponse")]
        void AdminReloadHierarchy(int hierarchyId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminReloadHierarchy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdminReloadHierarchyResponse")]
        System.Threading.Tasks.Task AdminReloadHierarchyAsync(int hierarchyId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncImportOrUpdateUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncImportOrUpdateUserResponse")]
        int AdSyncImportOrUpdateUser(System.Guid userGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncImportOrUpdateUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncImportOrUpdateUserResponse")]
        System.Threading.Tasks.Task<int> AdSyncImportOrUpdateUserAsync(System.Guid userGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncImportOrUpdateGroup", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncImportOrUpdateGroupResponse")]
        int AdSyncImportOrUpdateGroup(System.Guid groupGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncImportOrUpdateGroup", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncImportOrUpdateGroupResponse")]
        System.Threading.Tasks.Task<int> AdSyncImportOrUpdateGroupAsync(System.Guid groupGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncCreateJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncCreateJobResponse")]
        string AdSyncCreateJob(JobDescription jobDesc, AdSyncJobSettings jobSettings);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncCreateJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncCreateJobResponse")]
        System.Threading.Tasks.Task<string> AdSyncCreateJobAsync(JobDescription jobDesc, AdSyncJobSettings jobSettings);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncUpdateJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncUpdateJobResponse")]
        void AdSyncUpdateJob(JobDescription jobDesc, AdSyncJobSettings jobSettings);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncUpdateJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncUpdateJobResponse")]
        System.Threading.Tasks.Task AdSyncUpdateJobAsync(JobDescription jobDesc, AdSyncJobSettings jobSettings);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncGetJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncGetJobResponse")]
        AdSyncGetJobResponse AdSyncGetJob(AdSyncGetJobRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncGetJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/AdSyncGetJobResponse")]
        System.Threading.Tasks.Task<AdSyncGetJobResponse> AdSyncGetJobAsync(AdSyncGetJobRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsClearLog", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsClearLogResponse")]
        void JobsClearLog(string jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsClearLog", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsClearLogResponse")]
        System.Threading.Tasks.Task JobsClearLogAsync(string jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsCreateResponse")]
        string JobsCreate(JobDescription job);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsCreateResponse")]
        System.Threading.Tasks.Task<string> JobsCreateAsync(JobDescription job);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsDeleteResponse")]
        bool JobsDelete(string jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsDeleteResponse")]
        System.Threading.Tasks.Task<bool> JobsDeleteAsync(string jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsGetJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsGetJobResponse")]
        JobDescription JobsGetJob(string jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsGetJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsGetJobResponse")]
        System.Threading.Tasks.Task<JobDescription> JobsGetJobAsync(string jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsGetLog", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsGetLogResponse")]
        System.Collections.Generic.List<LogEntry> JobsGetLog(string jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsGetLog", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsGetLogResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<LogEntry>> JobsGetLogAsync(string jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsListAllJobs", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsListAllJobsResponse")]
        System.Collections.Generic.List<JobDescription> JobsListAllJobs(Product norneniaProduct);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsListAllJobs", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsListAllJobsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<JobDescription>> JobsListAllJobsAsync(Product norneniaProduct);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsListRunningJobs", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsListRunningJobsResponse")]
        System.Collections.Generic.List<JobDescription> JobsListRunningJobs(Product norneniaProduct);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsListRunningJobs", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsListRunningJobsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<JobDescription>> JobsListRunningJobsAsync(Product norneniaProduct);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsSetStatus", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsSetStatusResponse")]
        void JobsSetStatus(string jobId, bool active);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsSetStatus", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsSetStatusResponse")]
        System.Threading.Tasks.Task JobsSetStatusAsync(string jobId, bool active);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsStart", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsStartResponse")]
        void JobsStart(string jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsStart", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsStartResponse")]
        System.Threading.Tasks.Task JobsStartAsync(string jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsStop", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsStopResponse")]
        bool JobsStop(string jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsStop", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsStopResponse")]
        System.Threading.Tasks.Task<bool> JobsStopAsync(string jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsUpdate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsUpdateResponse")]
        void JobsUpdate(JobDescription job);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsUpdate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/JobsUpdateResponse")]
        System.Threading.Tasks.Task JobsUpdateAsync(JobDescription job);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsDocumentOperationAllowed", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsDocumentOperationAllowedResponse")]
        bool IsDocumentOperationAllowed(string user, Nornenia.Security.DocumentRights right, string docUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsDocumentOperationAllowed", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsDocumentOperationAllowedResponse")]
        System.Threading.Tasks.Task<bool> IsDocumentOperationAllowedAsync(string user, Nornenia.Security.DocumentRights right, string docUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentVersions", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentVersionsResponse")]
        System.Collections.Generic.List<object> DocumentVersions(string textUri, bool excludeContentInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentVersions", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentVersionsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<object>> DocumentVersionsAsync(string textUri, bool excludeContentInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCleanupVersion", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCleanupVersionResponse")]
        Nornenia.WCF.DocumentDeleteResult.FailedPurgedItem DocumentCleanupVersion(string documentItemUri, System.Collections.Generic.List<int> keepVersions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCleanupVersion", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCleanupVersionResponse")]
        System.Threading.Tasks.Task<Nornenia.WCF.DocumentDeleteResult.FailedPurgedItem> DocumentCleanupVersionAsync(string documentItemUri, System.Collections.Generic.List<int> keepVersions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetDocumentThumbnail", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetDocumentThumbnailResponse")]
        byte[] GetDocumentThumbnail(string textUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetDocumentThumbnail", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetDocumentThumbnailResponse")]
        System.Threading.Tasks.Task<byte[]> GetDocumentThumbnailAsync(string textUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/CloudItemFind", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/CloudItemFindResponse")]
        System.Collections.Generic.Dictionary<string, string> CloudItemFind(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/CloudItemFind", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/CloudItemFindResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, string>> CloudItemFindAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ValidateItemNameForCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ValidateItemNameForCreateResponse")]
        cyroRel.Common.NameUnique ValidateItemNameForCreate(string webDavName, string parentElementItemUri, Nornenia.Unify.Common.ElementFormat elementFormat, bool forElement);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ValidateItemNameForCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ValidateItemNameForCreateResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateItemNameForCreateAsync(string webDavName, string parentElementItemUri, Nornenia.Unify.Common.ElementFormat elementFormat, bool forElement);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRights", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRightsResponse")]
        Nornenia.Security.DocumentRightList DocumentRights(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRights", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRightsResponse")]
        System.Threading.Tasks.Task<Nornenia.Security.DocumentRightList> DocumentRightsAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentDeleteResponse")]
        Nornenia.WCF.DocumentDeleteResult DocumentDelete(System.Collections.Generic.List<string> docTextUris, bool purge);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentDeleteResponse")]
        System.Threading.Tasks.Task<Nornenia.WCF.DocumentDeleteResult> DocumentDeleteAsync(System.Collections.Generic.List<string> docTextUris, bool purge);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/MarkItemForDeleteDefinite", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/MarkItemForDeleteDefiniteResponse")]
        string MarkItemForDeleteDefinite(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/MarkItemForDeleteDefinite", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/MarkItemForDeleteDefiniteResponse")]
        System.Threading.Tasks.Task<string> MarkItemForDeleteDefiniteAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRestoreLogical", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRestoreLogicalResponse")]
        void DocumentRestoreLogical(System.Collections.Generic.List<string> docTextUris);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRestoreLogical", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRestoreLogicalResponse")]
        System.Threading.Tasks.Task DocumentRestoreLogicalAsync(System.Collections.Generic.List<string> docTextUris);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentDeleteLogical", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentDeleteLogicalResponse")]
        void DocumentDeleteLogical(System.Collections.Generic.List<string> docTextUris);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentDeleteLogical", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentDeleteLogicalResponse")]
        System.Threading.Tasks.Task DocumentDeleteLogicalAsync(System.Collections.Generic.List<string> docTextUris);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileUploadStart", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileUploadStartResponse")]
        NorneniaFileHandle FileUploadStart(byte[] data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileUploadStart", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileUploadStartResponse")]
        System.Threading.Tasks.Task<NorneniaFileHandle> FileUploadStartAsync(byte[] data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileUploadPart", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileUploadPartResponse")]
        void FileUploadPart(NorneniaFileHandle id, byte[] data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileUploadPart", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileUploadPartResponse")]
        System.Threading.Tasks.Task FileUploadPartAsync(NorneniaFileHandle id, byte[] data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileUploadPartOffset", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileUploadPartOffsetResponse")]
        void FileUploadPartOffset(NorneniaFileHandle id, long offset, byte[] data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileUploadPartOffset", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileUploadPartOffsetResponse")]
        System.Threading.Tasks.Task FileUploadPartOffsetAsync(NorneniaFileHandle id, long offset, byte[] data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDeletePart", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDeletePartResponse")]
        void FileDeletePart(NorneniaFileHandle id);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDeletePart", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDeletePartResponse")]
        System.Threading.Tasks.Task FileDeletePartAsync(NorneniaFileHandle id);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDownloadPart", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDownloadPartResponse")]
        byte[] FileDownloadPart(NorneniaFileHandle id, long offset, int length);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDownloadPart", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDownloadPartResponse")]
        System.Threading.Tasks.Task<byte[]> FileDownloadPartAsync(NorneniaFileHandle id, long offset, int length);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDownloadGetCheckSum", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDownloadGetCheckSumResponse")]
        string FileDownloadGetCheckSum(NorneniaFileHandle id);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDownloadGetCheckSum", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDownloadGetCheckSumResponse")]
        System.Threading.Tasks.Task<string> FileDownloadGetCheckSumAsync(NorneniaFileHandle id);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDownloadPartAndCheckSum", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDownloadPartAndCheckSumResponse")]
        FileDownloadPartAndCheckSumResponse FileDownloadPartAndCheckSum(FileDownloadPartAndCheckSumRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDownloadPartAndCheckSum", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FileDownloadPartAndCheckSumResponse")]
        System.Threading.Tasks.Task<FileDownloadPartAndCheckSumResponse> FileDownloadPartAndCheckSumAsync(FileDownloadPartAndCheckSumRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRetrieve", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRetrieveResponse")]
        NorneniaDocument DocumentRetrieve(string itemTextUri, string textEid, bool includeContentInfo, RetrieveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRetrieve", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRetrieveResponse")]
        System.Threading.Tasks.Task<NorneniaDocument> DocumentRetrieveAsync(string itemTextUri, string textEid, bool includeContentInfo, RetrieveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRetrieveBySearch", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRetrieveBySearchResponse")]
        NorneniaDocument DocumentRetrieveBySearch(int hierarchyId, string searchField, object searchValue, RetrieveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRetrieveBySearch", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRetrieveBySearchResponse")]
        System.Threading.Tasks.Task<NorneniaDocument> DocumentRetrieveBySearchAsync(int hierarchyId, string searchField, object searchValue, RetrieveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentEnsurePdf", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentEnsurePdfResponse")]
        bool DocumentEnsurePdf(string textItemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentEnsurePdf", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentEnsurePdfResponse")]
        System.Threading.Tasks.Task<bool> DocumentEnsurePdfAsync(string textItemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRetrieveAsPdf", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRetrieveAsPdfResponse")]
        Nornenia.WCF.RetrieveAsPdfResult DocumentRetrieveAsPdf(string textItemUri, string continueId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRetrieveAsPdf", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRetrieveAsPdfResponse")]
        System.Threading.Tasks.Task<Nornenia.WCF.RetrieveAsPdfResult> DocumentRetrieveAsPdfAsync(string textItemUri, string continueId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCreateResponse")]
        string DocumentCreate(string itemTextUri, NorneniaDocument webDoc, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCreateResponse")]
        System.Threading.Tasks.Task<string> DocumentCreateAsync(string itemTextUri, NorneniaDocument webDoc, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentModify", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentModifyResponse")]
        void DocumentModify(string itemTextUri, NorneniaDocument webDoc, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentModify", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentModifyResponse")]
        System.Threading.Tasks.Task DocumentModifyAsync(string itemTextUri, NorneniaDocument webDoc, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentLock", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentLockResponse")]
        void DocumentLock(string itemTextUri, string userMachineName);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentLock", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentLockResponse")]
        System.Threading.Tasks.Task DocumentLockAsync(string itemTextUri, string userMachineName);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentUnlock", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentUnlockResponse")]
        void DocumentUnlock(string itemTextUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentUnlock", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentUnlockResponse")]
        System.Threading.Tasks.Task DocumentUnlockAsync(string itemTextUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRestoreVersion", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRestoreVersionResponse")]
        bool DocumentRestoreVersion(string documentItemUriWithVersion, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRestoreVersion", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentRestoreVersionResponse")]
        System.Threading.Tasks.Task<bool> DocumentRestoreVersionAsync(string documentItemUriWithVersion, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCopy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCopyResponse")]
        string DocumentCopy(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument newWebDoc, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCopy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCopyResponse")]
        System.Threading.Tasks.Task<string> DocumentCopyAsync(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument newWebDoc, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentMove", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentMoveResponse")]
        string DocumentMove(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument newWebDoc, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentMove", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentMoveResponse")]
        System.Threading.Tasks.Task<string> DocumentMoveAsync(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument newWebDoc, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCopyMultiple", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCopyMultipleResponse")]
        bool DocumentCopyMultiple(System.Collections.Generic.List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCopyMultiple", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentCopyMultipleResponse")]
        System.Threading.Tasks.Task<bool> DocumentCopyMultipleAsync(System.Collections.Generic.List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentMoveMultiple", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentMoveMultipleResponse")]
        bool DocumentMoveMultiple(System.Collections.Generic.List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentMoveMultiple", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentMoveMultipleResponse")]
        System.Threading.Tasks.Task<bool> DocumentMoveMultipleAsync(System.Collections.Generic.List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentListProperties", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentListPropertiesResponse")]
        System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueEx> DocumentListProperties(string itemTextUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentListProperties", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentListPropertiesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueEx>> DocumentListPropertiesAsync(string itemTextUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentListStorageSchemes", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentListStorageSchemesResponse")]
        System.Collections.Generic.List<StorageSchemeInfo> DocumentListStorageSchemes(string itemTextUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentListStorageSchemes", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DocumentListStorageSchemesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<StorageSchemeInfo>> DocumentListStorageSchemesAsync(string itemTextUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryCreateItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryCreateItemResponse")]
        string RepositoryCreateItem(string itemUriParent, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> masterItemFields);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryCreateItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryCreateItemResponse")]
        System.Threading.Tasks.Task<string> RepositoryCreateItemAsync(string itemUriParent, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> masterItemFields);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryModifyItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryModifyItemResponse")]
        string RepositoryModifyItem(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> masterItemFields);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryModifyItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryModifyItemResponse")]
        System.Threading.Tasks.Task<string> RepositoryModifyItemAsync(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> masterItemFields);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryDeleteItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryDeleteItemResponse")]
        bool RepositoryDeleteItem(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryDeleteItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryDeleteItemResponse")]
        System.Threading.Tasks.Task<bool> RepositoryDeleteItemAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryMoveItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryMoveItemResponse")]
        string RepositoryMoveItem(string sourceItemUri, string targetItemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> masterItemFields);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryMoveItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryMoveItemResponse")]
        System.Threading.Tasks.Task<string> RepositoryMoveItemAsync(string sourceItemUri, string targetItemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> masterItemFields);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryLevelCountItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryLevelCountItemResponse")]
        int RepositoryLevelCountItem(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryLevelCountItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryLevelCountItemResponse")]
        System.Threading.Tasks.Task<int> RepositoryLevelCountItemAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/VerifyLevelCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/VerifyLevelCountResponse")]
        VerifyLevelCountResult VerifyLevelCount(string sourceFolderItemUri, int targetLevelCount);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/VerifyLevelCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/VerifyLevelCountResponse")]
        System.Threading.Tasks.Task<VerifyLevelCountResult> VerifyLevelCountAsync(string sourceFolderItemUri, int targetLevelCount);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryLogicalDeleteItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryLogicalDeleteItemResponse")]
        void RepositoryLogicalDeleteItem(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryLogicalDeleteItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryLogicalDeleteItemResponse")]
        System.Threading.Tasks.Task RepositoryLogicalDeleteItemAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryLogicalRestoreItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryLogicalRestoreItemResponse")]
        void RepositoryLogicalRestoreItem(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryLogicalRestoreItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryLogicalRestoreItemResponse")]
        System.Threading.Tasks.Task RepositoryLogicalRestoreItemAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyShareItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyShareItemResponse")]
        string HierarchyShareItem(int hierarchyId, string shareName, string uri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, System.DateTime expiration);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyShareItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyShareItemResponse")]
        System.Threading.Tasks.Task<string> HierarchyShareItemAsync(int hierarchyId, string shareName, string uri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, System.DateTime expiration);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyShareDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyShareDocumentResponse")]
        string HierarchyShareDocument(int hierarchyId, string shareName, string uri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, System.DateTime expiration);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyShareDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyShareDocumentResponse")]
        System.Threading.Tasks.Task<string> HierarchyShareDocumentAsync(int hierarchyId, string shareName, string uri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, System.DateTime expiration);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyRemoveShare", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyRemoveShareResponse")]
        bool HierarchyRemoveShare(string shareUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyRemoveShare", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyRemoveShareResponse")]
        System.Threading.Tasks.Task<bool> HierarchyRemoveShareAsync(string shareUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsItemOperationAllowed", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsItemOperationAllowedResponse")]
        bool IsItemOperationAllowed(string user, Nornenia.Security.FolderRights right, string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsItemOperationAllowed", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsItemOperationAllowedResponse")]
        System.Threading.Tasks.Task<bool> IsItemOperationAllowedAsync(string user, Nornenia.Security.FolderRights right, string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyFolderRights", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyFolderRightsResponse")]
        Nornenia.Security.FolderDocumentRights HierarchyFolderRights(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyFolderRights", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyFolderRightsResponse")]
        System.Threading.Tasks.Task<Nornenia.Security.FolderDocumentRights> HierarchyFolderRightsAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyShareListAllowed", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyShareListAllowedResponse")]
        System.Collections.Generic.List<cyroRel.Common.ElementLink> HierarchyShareListAllowed();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyShareListAllowed", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyShareListAllowedResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.ElementLink>> HierarchyShareListAllowedAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ItemClearContents", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ItemClearContentsResponse")]
        void ItemClearContents(string textUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ItemClearContents", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ItemClearContentsResponse")]
        System.Threading.Tasks.Task ItemClearContentsAsync(string textUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ItemResolveSimpleUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ItemResolveSimpleUriResponse")]
        string ItemResolveSimpleUri(string simpleItemuri, bool resolveLink);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ItemResolveSimpleUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ItemResolveSimpleUriResponse")]
        System.Threading.Tasks.Task<string> ItemResolveSimpleUriAsync(string simpleItemuri, bool resolveLink);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationSet", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationSetResponse")]
        int LocalizationSet(int id, string area, string language, string value);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationSet", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationSetResponse")]
        System.Threading.Tasks.Task<int> LocalizationSetAsync(int id, string area, string language, string value);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationSetAll", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationSetAllResponse")]
        System.Collections.Generic.List<LocalizationValue> LocalizationSetAll(string area, string language, System.Collections.Generic.List<LocalizationValue> localizations);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationSetAll", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationSetAllResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<LocalizationValue>> LocalizationSetAllAsync(string area, string language, System.Collections.Generic.List<LocalizationValue> localizations);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationGetArea", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationGetAreaResponse")]
        string LocalizationGetArea(int localizationId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationGetArea", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationGetAreaResponse")]
        System.Threading.Tasks.Task<string> LocalizationGetAreaAsync(int localizationId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationGet", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationGetResponse")]
        string LocalizationGet(int id, string language, bool allowDefault);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationGet", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationGetResponse")]
        System.Threading.Tasks.Task<string> LocalizationGetAsync(int id, string language, bool allowDefault);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationGetAll", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationGetAllResponse")]
        System.Collections.Generic.List<LocalizationValue> LocalizationGetAll(string area, string language, bool allowDefault);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationGetAll", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationGetAllResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<LocalizationValue>> LocalizationGetAllAsync(string area, string language, bool allowDefault);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationDeleteResponse")]
        void LocalizationDelete(string area, string language);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationDeleteResponse")]
        System.Threading.Tasks.Task LocalizationDeleteAsync(string area, string language);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationCopyArea", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationCopyAreaResponse")]
        System.Collections.Generic.List<LocalizationCopy> LocalizationCopyArea(string sourceArea, string targetArea);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationCopyArea", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LocalizationCopyAreaResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<LocalizationCopy>> LocalizationCopyAreaAsync(string sourceArea, string targetArea);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetMasterLinkRows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetMasterLinkRowsResponse")]
        System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetMasterLinkRows(int masterRepId, int linkRepId, string linkRepValue, Nornenia.API.SearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetMasterLinkRows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetMasterLinkRowsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetMasterLinkRowsAsync(int masterRepId, int linkRepId, string linkRepValue, Nornenia.API.SearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetFilteredMasterLinkRows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetFilteredMasterLinkRowsResponse")]
        System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetFilteredMasterLinkRows(int masterRepId, int linkRepId, string linkRepValue, Nornenia.API.LookupOptions lookupOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetFilteredMasterLinkRows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetFilteredMasterLinkRowsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetFilteredMasterLinkRowsAsync(int masterRepId, int linkRepId, string linkRepValue, Nornenia.API.LookupOptions lookupOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetRows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetRowsResponse")]
        System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetRows(int repositoryId, string value, Nornenia.API.SearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetRows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetRowsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetRowsAsync(int repositoryId, string value, Nornenia.API.SearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetFilteredRows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetFilteredRowsResponse")]
        System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetFilteredRows(int repositoryId, string value, Nornenia.API.LookupOptions lookupOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetFilteredRows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetFilteredRowsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetFilteredRowsAsync(int repositoryId, string value, Nornenia.API.LookupOptions lookupOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetRowsFiltered", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetRowsFilteredResponse")]
        System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetRowsFiltered(int repositoryId, Nornenia.API.LookupOptionsWithFilters lookupOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetRowsFiltered", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetRowsFilteredResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetRowsFilteredAsync(int repositoryId, Nornenia.API.LookupOptionsWithFilters lookupOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupUpdateMultipleRows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupUpdateMultipleRowsResponse")]
        System.Collections.Generic.List<Nornenia.WCF.LookupUpdateMultipleRows> LookupUpdateMultipleRows(string itemUriText, int repositoryId, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> values);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupUpdateMultipleRows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupUpdateMultipleRowsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.WCF.LookupUpdateMultipleRows>> LookupUpdateMultipleRowsAsync(string itemUriText, int repositoryId, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> values);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupDeleteRows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupDeleteRowsResponse")]
        bool LookupDeleteRows(string itemUriText, int repositoryId, System.Collections.Generic.List<int> seqIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupDeleteRows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupDeleteRowsResponse")]
        System.Threading.Tasks.Task<bool> LookupDeleteRowsAsync(string itemUriText, int repositoryId, System.Collections.Generic.List<int> seqIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetFields", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetFieldsResponse")]
        System.Collections.Generic.List<HierarchyCommon.RepositoryField> LookupGetFields(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetFields", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/LookupGetFieldsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<HierarchyCommon.RepositoryField>> LookupGetFieldsAsync(int repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetReport", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetReportResponse")]
        Report NotificationGetReport();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetReport", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetReportResponse")]
        System.Threading.Tasks.Task<Report> NotificationGetReportAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmail", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailResponse")]
        System.Guid NotificationSendEmail(string senderName, string senderAddress, string source, System.Collections.Generic.List<string> objectIds, string recipientId, string recipientName, string recipientAddress, AddressType recipientType, string title, string body, MessageFormat format, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence, System.DateTime expiration);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmail", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailResponse")]
        System.Threading.Tasks.Task<System.Guid> NotificationSendEmailAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<string> objectIds, string recipientId, string recipientName, string recipientAddress, AddressType recipientType, string title, string body, MessageFormat format, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence, System.DateTime expiration);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailWithAttachment", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailWithAttachmentResponse")]
        System.Guid NotificationSendEmailWithAttachment(string senderName, string senderAddress, string source, string recipients, string title, string body, System.Collections.Generic.List<string> attachments);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailWithAttachment", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailWithAttachmentResponse")]
        System.Threading.Tasks.Task<System.Guid> NotificationSendEmailWithAttachmentAsync(string senderName, string senderAddress, string source, string recipients, string title, string body, System.Collections.Generic.List<string> attachments);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailWithAttachmentDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailWithAttachmentDocumentResponse")]
        System.Guid NotificationSendEmailWithAttachmentDocument(string senderName, string senderAddress, string source, string recipients, string title, string body, System.Collections.Generic.List<string> textItemUris, bool sendPdfExtension);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailWithAttachmentDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailWithAttachmentDocumentResponse")]
        System.Threading.Tasks.Task<System.Guid> NotificationSendEmailWithAttachmentDocumentAsync(string senderName, string senderAddress, string source, string recipients, string title, string body, System.Collections.Generic.List<string> textItemUris, bool sendPdfExtension);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailAsHtml", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailAsHtmlResponse")]
        System.Guid NotificationSendEmailAsHtml(string senderName, string senderAddress, string source, string recipientId, string recipientName, string recipientAddress, string title, string body, Priority priority, System.DateTime delivery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailAsHtml", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailAsHtmlResponse")]
        System.Threading.Tasks.Task<System.Guid> NotificationSendEmailAsHtmlAsync(string senderName, string senderAddress, string source, string recipientId, string recipientName, string recipientAddress, string title, string body, Priority priority, System.DateTime delivery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailAsText", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailAsTextResponse")]
        System.Guid NotificationSendEmailAsText(string senderName, string senderAddress, string source, string recipientId, string recipientName, string recipientAddress, string title, string body, Priority priority, System.DateTime delivery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailAsText", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailAsTextResponse")]
        System.Threading.Tasks.Task<System.Guid> NotificationSendEmailAsTextAsync(string senderName, string senderAddress, string source, string recipientId, string recipientName, string recipientAddress, string title, string body, Priority priority, System.DateTime delivery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsHtml", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsHtmlResponse")]
        System.Guid NotificationSendEmailsAsHtml(string senderName, string senderAddress, string source, System.Collections.Generic.List<Recipient> recipients, string title, string body, Priority priority, System.DateTime delivery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsHtml", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsHtmlResponse")]
        System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsAsHtmlAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<Recipient> recipients, string title, string body, Priority priority, System.DateTime delivery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsHtmlReoccurring", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsHtmlReoccurringResponse")]
        System.Guid NotificationSendEmailsAsHtmlReoccurring(string senderName, string senderAddress, string source, System.Collections.Generic.List<Recipient> recipients, string title, string body, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsHtmlReoccurring", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsHtmlReoccurringResponse")]
        System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsAsHtmlReoccurringAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<Recipient> recipients, string title, string body, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsText", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsTextResponse")]
        System.Guid NotificationSendEmailsAsText(string senderName, string senderAddress, string source, System.Collections.Generic.List<EmailRecipient> recipients, string title, string body, Priority priority, System.DateTime delivery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsText", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsTextResponse")]
        System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsAsTextAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<EmailRecipient> recipients, string title, string body, Priority priority, System.DateTime delivery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsTextReoccurring", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsTextReoccurringResponse")]
        System.Guid NotificationSendEmailsAsTextReoccurring(string senderName, string senderAddress, string source, System.Collections.Generic.List<EmailRecipient> recipients, string title, string body, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsTextReoccurring", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsAsTextReoccurringResponse")]
        System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsAsTextReoccurringAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<EmailRecipient> recipients, string title, string body, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsByIdAsHtml", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsByIdAsHtmlResponse")]
        System.Guid NotificationSendEmailsByIdAsHtml(string senderName, string senderAddress, string source, System.Collections.Generic.List<RecipientById> recipients, string title, string body, Priority priority, System.DateTime delivery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsByIdAsHtml", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSendEmailsByIdAsHtmlResponse")]
        System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsByIdAsHtmlAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<RecipientById> recipients, string title, string body, Priority priority, System.DateTime delivery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetErrors", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetErrorsResponse")]
        System.Collections.Generic.List<Delivery> NotificationGetErrors();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetErrors", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetErrorsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetErrorsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetUnDeliverable", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetUnDeliverableResponse")]
        System.Collections.Generic.List<Delivery> NotificationGetUnDeliverable();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetUnDeliverable", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetUnDeliverableResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetUnDeliverableAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveryByUserId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveryByUserIdResponse")]
        System.Collections.Generic.List<Delivery> NotificationGetDeliveryByUserId(string userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveryByUserId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveryByUserIdResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetDeliveryByUserIdAsync(string userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveriesByObjectId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveriesByObjectIdResponse")]
        System.Collections.Generic.List<Delivery> NotificationGetDeliveriesByObjectId(string objectId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveriesByObjectId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveriesByObjectIdResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetDeliveriesByObjectIdAsync(string objectId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveriesUpcoming", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveriesUpcomingResponse")]
        System.Collections.Generic.List<Delivery> NotificationGetDeliveriesUpcoming(string userId, int timespanInMinutes);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveriesUpcoming", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveriesUpcomingResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetDeliveriesUpcomingAsync(string userId, int timespanInMinutes);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveriesReoccurring", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveriesReoccurringResponse")]
        System.Collections.Generic.List<Delivery> NotificationGetDeliveriesReoccurring(string userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveriesReoccurring", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetDeliveriesReoccurringResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetDeliveriesReoccurringAsync(string userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetUserResponse")]
        User NotificationGetUser(string userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetUserResponse")]
        System.Threading.Tasks.Task<User> NotificationGetUserAsync(string userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSetUserIntervalConfig", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSetUserIntervalConfigResponse")]
        void NotificationSetUserIntervalConfig(string userId, string source, Priority priority, Interval interval);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSetUserIntervalConfig", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationSetUserIntervalConfigResponse")]
        System.Threading.Tasks.Task NotificationSetUserIntervalConfigAsync(string userId, string source, Priority priority, Interval interval);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetUsers", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetUsersResponse")]
        System.Collections.Generic.List<User> NotificationGetUsers();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetUsers", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetUsersResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<User>> NotificationGetUsersAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationCleanUp", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationCleanUpResponse")]
        void NotificationCleanUp();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationCleanUp", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationCleanUpResponse")]
        System.Threading.Tasks.Task NotificationCleanUpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteUndeliverable", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteUndeliverableResponse")]
        void NotificationDeleteUndeliverable();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteUndeliverable", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteUndeliverableResponse")]
        System.Threading.Tasks.Task NotificationDeleteUndeliverableAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationResetRetry", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationResetRetryResponse")]
        void NotificationResetRetry();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationResetRetry", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationResetRetryResponse")]
        System.Threading.Tasks.Task NotificationResetRetryAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeliverAll", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeliverAllResponse")]
        void NotificationDeliverAll();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeliverAll", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeliverAllResponse")]
        System.Threading.Tasks.Task NotificationDeliverAllAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeliverInterval", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeliverIntervalResponse")]
        void NotificationDeliverInterval(Interval interval);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeliverInterval", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeliverIntervalResponse")]
        System.Threading.Tasks.Task NotificationDeliverIntervalAsync(Interval interval);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeliverIntervalDB", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeliverIntervalDBResponse")]
        void NotificationDeliverIntervalDB(IntervalDB interval);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeliverIntervalDB", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeliverIntervalDBResponse")]
        System.Threading.Tasks.Task NotificationDeliverIntervalDBAsync(IntervalDB interval);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetIntervals", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetIntervalsResponse")]
        System.Collections.Generic.List<IntervalDB> NotificationGetIntervals();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetIntervals", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetIntervalsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<IntervalDB>> NotificationGetIntervalsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetImmediateIntervalId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetImmediateIntervalIdResponse")]
        FixInterval NotificationGetImmediateIntervalId();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetImmediateIntervalId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationGetImmediateIntervalIdResponse")]
        System.Threading.Tasks.Task<FixInterval> NotificationGetImmediateIntervalIdAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteErrors", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteErrorsResponse")]
        void NotificationDeleteErrors();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteErrors", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteErrorsResponse")]
        System.Threading.Tasks.Task NotificationDeleteErrorsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteResponse")]
        void NotificationDelete(System.Guid messageId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteResponse")]
        System.Threading.Tasks.Task NotificationDeleteAsync(System.Guid messageId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteByMessageId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteByMessageIdResponse")]
        void NotificationDeleteByMessageId(string messageId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteByMessageId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NotificationDeleteByMessageIdResponse")]
        System.Threading.Tasks.Task NotificationDeleteByMessageIdAsync(string messageId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetLookupValues", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetLookupValuesResponse")]
        System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> GetLookupValues(int lookupRepositoryID, string keyword, string parentKeyword);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetLookupValues", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetLookupValuesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> GetLookupValuesAsync(int lookupRepositoryID, string keyword, string parentKeyword);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/CreateForm", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/CreateFormResponse")]
        int CreateForm(SearchBoxCommon.BasicForm form);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/CreateForm", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/CreateFormResponse")]
        System.Threading.Tasks.Task<int> CreateFormAsync(SearchBoxCommon.BasicForm form);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UpdateForm", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UpdateFormResponse")]
        void UpdateForm(SearchBoxCommon.BasicForm form);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UpdateForm", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UpdateFormResponse")]
        System.Threading.Tasks.Task UpdateFormAsync(SearchBoxCommon.BasicForm form);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DeleteForm", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DeleteFormResponse")]
        void DeleteForm(int formID);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DeleteForm", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/DeleteFormResponse")]
        System.Threading.Tasks.Task DeleteFormAsync(int formID);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetItemResponse")]
        ItemResult GetItem(string textUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetItemResponse")]
        System.Threading.Tasks.Task<ItemResult> GetItemAsync(string textUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFilteredFolderItems", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFilteredFolderItemsResponse")]
        FolderResult GetFilteredFolderItems(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, Nornenia.API.SearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFilteredFolderItems", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFilteredFolderItemsResponse")]
        System.Threading.Tasks.Task<FolderResult> GetFilteredFolderItemsAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, Nornenia.API.SearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFilteredDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFilteredDocumentsResponse")]
        DocumentResult GetFilteredDocuments(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, Nornenia.API.SearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFilteredDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetFilteredDocumentsResponse")]
        System.Threading.Tasks.Task<DocumentResult> GetFilteredDocumentsAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, Nornenia.API.SearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetElementCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetElementCountResponse")]
        int HierarchyGetElementCount(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetElementCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetElementCountResponse")]
        System.Threading.Tasks.Task<int> HierarchyGetElementCountAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetElementPosition", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetElementPositionResponse")]
        ObjectPosition HierarchyGetElementPosition(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> elementPositionSearchParams, Nornenia.API.SearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetElementPosition", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetElementPositionResponse")]
        System.Threading.Tasks.Task<ObjectPosition> HierarchyGetElementPositionAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> elementPositionSearchParams, Nornenia.API.SearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetDocumentCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetDocumentCountResponse")]
        int HierarchyGetDocumentCount(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetDocumentCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetDocumentCountResponse")]
        System.Threading.Tasks.Task<int> HierarchyGetDocumentCountAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetDocumentPosition", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetDocumentPositionResponse")]
        ObjectPosition HierarchyGetDocumentPosition(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> docPositionSearchParams, Nornenia.API.SearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetDocumentPosition", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/HierarchyGetDocumentPositionResponse")]
        System.Threading.Tasks.Task<ObjectPosition> HierarchyGetDocumentPositionAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> docPositionSearchParams, Nornenia.API.SearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavListHierarchyItemsByUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavListHierarchyItemsByUriResponse")]
        System.Collections.Generic.List<Nornenia.API.Result.DavHierarchyItem> WebDavListHierarchyItemsByUri(string uri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavListHierarchyItemsByUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavListHierarchyItemsByUriResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.Result.DavHierarchyItem>> WebDavListHierarchyItemsByUriAsync(string uri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavResolveHierarchyPath", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavResolveHierarchyPathResponse")]
        string WebDavResolveHierarchyPath(string path);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavResolveHierarchyPath", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavResolveHierarchyPathResponse")]
        System.Threading.Tasks.Task<string> WebDavResolveHierarchyPathAsync(string path);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavResolveUriToFullPath", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavResolveUriToFullPathResponse")]
        string WebDavResolveUriToFullPath(string uri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavResolveUriToFullPath", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavResolveUriToFullPathResponse")]
        System.Threading.Tasks.Task<string> WebDavResolveUriToFullPathAsync(string uri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavResolveFullPathToUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavResolveFullPathToUriResponse")]
        string WebDavResolveFullPathToUri(string path);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavResolveFullPathToUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavResolveFullPathToUriResponse")]
        System.Threading.Tasks.Task<string> WebDavResolveFullPathToUriAsync(string path);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavGetDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavGetDocumentsResponse")]
        System.Collections.Generic.List<Nornenia.API.Result.WebDavDocument> WebDavGetDocuments(string uri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavGetDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavGetDocumentsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.Result.WebDavDocument>> WebDavGetDocumentsAsync(string uri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavGetDocumentsEx", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavGetDocumentsExResponse")]
        System.Collections.Generic.List<Nornenia.API.Result.WebDavDocument> WebDavGetDocumentsEx(string uri, string docProperty, string docPropertyValue);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavGetDocumentsEx", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WebDavGetDocumentsExResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.Result.WebDavDocument>> WebDavGetDocumentsExAsync(string uri, string docProperty, string docPropertyValue);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetAssignedRights", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetAssignedRightsResponse")]
        System.Collections.Generic.List<Nornenia.Security.AssignedRights> RepositoryGetAssignedRights(int aclId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetAssignedRights", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetAssignedRightsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Security.AssignedRights>> RepositoryGetAssignedRightsAsync(int aclId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryResetSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryResetSecurityResponse")]
        void RepositoryResetSecurity(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryResetSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryResetSecurityResponse")]
        System.Threading.Tasks.Task RepositoryResetSecurityAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetElementFormatSecurityRules", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetElementFormatSecurityRulesResponse")]
        System.Collections.Generic.List<Nornenia.Security.SecurityRule> RepositoryGetElementFormatSecurityRules(int formatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetElementFormatSecurityRules", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetElementFormatSecurityRulesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Security.SecurityRule>> RepositoryGetElementFormatSecurityRulesAsync(int formatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetSecurityResponse")]
        Nornenia.Security.AclInfo RepositoryGetSecurity(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetSecurityResponse")]
        System.Threading.Tasks.Task<Nornenia.Security.AclInfo> RepositoryGetSecurityAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetSecurityResponse")]
        void RepositorySetSecurity(string itemUri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, bool overwriteDifferentChildAcls);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetSecurityResponse")]
        System.Threading.Tasks.Task RepositorySetSecurityAsync(string itemUri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, bool overwriteDifferentChildAcls);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetExtendedSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetExtendedSecurityResponse")]
        void RepositorySetExtendedSecurity(Nornenia.Security.ExtendedAcl extendedAcl);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetExtendedSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetExtendedSecurityResponse")]
        System.Threading.Tasks.Task RepositorySetExtendedSecurityAsync(Nornenia.Security.ExtendedAcl extendedAcl);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetExtendedSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetExtendedSecurityResponse")]
        Nornenia.Security.ExtendedAcl RepositoryGetExtendedSecurity(int tenantId, Nornenia.Security.ItemType itemType, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetExtendedSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetExtendedSecurityResponse")]
        System.Threading.Tasks.Task<Nornenia.Security.ExtendedAcl> RepositoryGetExtendedSecurityAsync(int tenantId, Nornenia.Security.ItemType itemType, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryReevaluateSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryReevaluateSecurityResponse")]
        void RepositoryReevaluateSecurity(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryReevaluateSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryReevaluateSecurityResponse")]
        System.Threading.Tasks.Task RepositoryReevaluateSecurityAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryReevaluateFromatRuleSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryReevaluateFromatRuleSecurityResponse")]
        void RepositoryReevaluateFromatRuleSecurity(string itemUri, int formatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryReevaluateFromatRuleSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryReevaluateFromatRuleSecurityResponse")]
        System.Threading.Tasks.Task RepositoryReevaluateFromatRuleSecurityAsync(string itemUri, int formatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetPreprocessedSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetPreprocessedSecurityResponse")]
        void RepositorySetPreprocessedSecurity(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> preprocessedProperties, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, int aclId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetPreprocessedSecurity", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetPreprocessedSecurityResponse")]
        System.Threading.Tasks.Task RepositorySetPreprocessedSecurityAsync(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> preprocessedProperties, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, int aclId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryCreateItemSecurityRule", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryCreateItemSecurityRuleResponse")]
        int RepositoryCreateItemSecurityRule(string itemUri, string Name, string Description);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryCreateItemSecurityRule", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryCreateItemSecurityRuleResponse")]
        System.Threading.Tasks.Task<int> RepositoryCreateItemSecurityRuleAsync(string itemUri, string Name, string Description);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryDeleteItemSecurityRule", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryDeleteItemSecurityRuleResponse")]
        void RepositoryDeleteItemSecurityRule(string itemUri, int ruleId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryDeleteItemSecurityRule", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryDeleteItemSecurityRuleResponse")]
        System.Threading.Tasks.Task RepositoryDeleteItemSecurityRuleAsync(string itemUri, int ruleId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetSecurityRule", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetSecurityRuleResponse")]
        void RepositorySetSecurityRule(string itemUri, Nornenia.Security.SecurityRule rule, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetSecurityRule", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetSecurityRuleResponse")]
        System.Threading.Tasks.Task RepositorySetSecurityRuleAsync(string itemUri, Nornenia.Security.SecurityRule rule, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryDefineSecurityRuleParameters", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryDefineSecurityRuleParametersResponse")]
        void RepositoryDefineSecurityRuleParameters(string itemUri, int ruleId, System.Collections.Generic.List<Nornenia.Security.SecurityRuleParam> securityRuleParams);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryDefineSecurityRuleParameters", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryDefineSecurityRuleParametersResponse")]
        System.Threading.Tasks.Task RepositoryDefineSecurityRuleParametersAsync(string itemUri, int ruleId, System.Collections.Generic.List<Nornenia.Security.SecurityRuleParam> securityRuleParams);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetItemSecurityRules", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetItemSecurityRulesResponse")]
        System.Collections.Generic.List<Nornenia.Security.SecurityRule> RepositoryGetItemSecurityRules(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetItemSecurityRules", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryGetItemSecurityRulesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Security.SecurityRule>> RepositoryGetItemSecurityRulesAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetRulesOrder", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetRulesOrderResponse")]
        bool RepositorySetRulesOrder(string itemUri, System.Collections.Generic.List<int> ruleIdsInOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetRulesOrder", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositorySetRulesOrderResponse")]
        System.Threading.Tasks.Task<bool> RepositorySetRulesOrderAsync(string itemUri, System.Collections.Generic.List<int> ruleIdsInOrder);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryAssignRules", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryAssignRulesResponse")]
        bool RepositoryAssignRules(string itemUri, int formatId, System.Collections.Generic.Dictionary<Nornenia.Security.SecurityRule, System.Collections.Generic.List<Nornenia.Security.AssignedRights>> rulesRights);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryAssignRules", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/RepositoryAssignRulesResponse")]
        System.Threading.Tasks.Task<bool> RepositoryAssignRulesAsync(string itemUri, int formatId, System.Collections.Generic.Dictionary<Nornenia.Security.SecurityRule, System.Collections.Generic.List<Nornenia.Security.AssignedRights>> rulesRights);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/SqlExecutePredefinedScalar", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/SqlExecutePredefinedScalarResponse")]
        object SqlExecutePredefinedScalar(string statementId, System.Collections.Generic.List<NameValue1> arguments);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/SqlExecutePredefinedScalar", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/SqlExecutePredefinedScalarResponse")]
        System.Threading.Tasks.Task<object> SqlExecutePredefinedScalarAsync(string statementId, System.Collections.Generic.List<NameValue1> arguments);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/SqlExecutePredefinedNonQuery", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/SqlExecutePredefinedNonQueryResponse")]
        int SqlExecutePredefinedNonQuery(string statementId, System.Collections.Generic.List<NameValue1> arguments);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/SqlExecutePredefinedNonQuery", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/SqlExecutePredefinedNonQueryResponse")]
        System.Threading.Tasks.Task<int> SqlExecutePredefinedNonQueryAsync(string statementId, System.Collections.Generic.List<NameValue1> arguments);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/SqlExecutePredefinedReader", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/SqlExecutePredefinedReaderResponse")]
        NorneniaResultTable SqlExecutePredefinedReader(string statementId, System.Collections.Generic.List<NameValue1> arguments);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/SqlExecutePredefinedReader", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/SqlExecutePredefinedReaderResponse")]
        System.Threading.Tasks.Task<NorneniaResultTable> SqlExecutePredefinedReaderAsync(string statementId, System.Collections.Generic.List<NameValue1> arguments);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateAdd", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateAddResponse")]
        bool TemplateAdd(string id, string culture, string data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateAdd", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateAddResponse")]
        System.Threading.Tasks.Task<bool> TemplateAddAsync(string id, string culture, string data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateGet", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateGetResponse")]
        cyroRel.Common.Templates.Template TemplateGet(string id, string culture, cyroRel.Common.Templates.TemplateGetOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateGet", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateGetResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.Templates.Template> TemplateGetAsync(string id, string culture, cyroRel.Common.Templates.TemplateGetOptions options);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateList", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateListResponse")]
        System.Collections.Generic.List<string> TemplateList();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateList", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateListResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<string>> TemplateListAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateListCultures", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateListCulturesResponse")]
        System.Collections.Generic.List<string> TemplateListCultures(string id);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateListCultures", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateListCulturesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<string>> TemplateListCulturesAsync(string id);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateExists", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateExistsResponse")]
        bool TemplateExists(string id, string culture);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateExists", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateExistsResponse")]
        System.Threading.Tasks.Task<bool> TemplateExistsAsync(string id, string culture);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateDeleteResponse")]
        bool TemplateDelete(string id, string culture);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateDeleteResponse")]
        System.Threading.Tasks.Task<bool> TemplateDeleteAsync(string id, string culture);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateUpdate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateUpdateResponse")]
        bool TemplateUpdate(string id, string culture, string data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateUpdate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/TemplateUpdateResponse")]
        System.Threading.Tasks.Task<bool> TemplateUpdateAsync(string id, string culture, string data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminSearchUsers", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminSearchUsersResponse")]
        System.Collections.Generic.List<UserInfo> UserAdminSearchUsers(string searchPattern);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminSearchUsers", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminSearchUsersResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<UserInfo>> UserAdminSearchUsersAsync(string searchPattern);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminListPrincipals", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminListPrincipalsResponse")]
        Nornenia.API.PrincipalSearchResult UserAdminListPrincipals(int tenantId, Nornenia.API.PrincipalSearchOptions searchOption);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminListPrincipals", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminListPrincipalsResponse")]
        System.Threading.Tasks.Task<Nornenia.API.PrincipalSearchResult> UserAdminListPrincipalsAsync(int tenantId, Nornenia.API.PrincipalSearchOptions searchOption);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserListPrincipals", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserListPrincipalsResponse")]
        Nornenia.API.PrincipalSearchResult UserListPrincipals(Nornenia.API.PrincipalSearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserListPrincipals", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserListPrincipalsResponse")]
        System.Threading.Tasks.Task<Nornenia.API.PrincipalSearchResult> UserListPrincipalsAsync(Nornenia.API.PrincipalSearchOptions searchOptions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminCreateUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminCreateUserResponse")]
        Nornenia.API.UserDetails UserAdminCreateUser(Nornenia.API.UserDetails newUser);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminCreateUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminCreateUserResponse")]
        System.Threading.Tasks.Task<Nornenia.API.UserDetails> UserAdminCreateUserAsync(Nornenia.API.UserDetails newUser);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserSetPublicData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserSetPublicDataResponse")]
        void UserSetPublicData(string key, byte[] userData);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserSetPublicData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserSetPublicDataResponse")]
        System.Threading.Tasks.Task UserSetPublicDataAsync(string key, byte[] userData);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPublicData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPublicDataResponse")]
        void UserClearPublicData(string key);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPublicData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPublicDataResponse")]
        System.Threading.Tasks.Task UserClearPublicDataAsync(string key);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetPublicData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetPublicDataResponse")]
        byte[] UserGetPublicData(string key);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetPublicData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetPublicDataResponse")]
        System.Threading.Tasks.Task<byte[]> UserGetPublicDataAsync(string key);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserSetPrivateData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserSetPrivateDataResponse")]
        void UserSetPrivateData(string key, byte[] userData);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserSetPrivateData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserSetPrivateDataResponse")]
        System.Threading.Tasks.Task UserSetPrivateDataAsync(string key, byte[] userData);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPrivateData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPrivateDataResponse")]
        void UserClearPrivateData(string key);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPrivateData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPrivateDataResponse")]
        System.Threading.Tasks.Task UserClearPrivateDataAsync(string key);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetPrivateData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetPrivateDataResponse")]
        byte[] UserGetPrivateData(string key);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetPrivateData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetPrivateDataResponse")]
        System.Threading.Tasks.Task<byte[]> UserGetPrivateDataAsync(string key);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPrivateDataWithPrefix", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPrivateDataWithPrefixResponse")]
        void UserClearPrivateDataWithPrefix(string keyPrefix);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPrivateDataWithPrefix", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPrivateDataWithPrefixResponse")]
        System.Threading.Tasks.Task UserClearPrivateDataWithPrefixAsync(string keyPrefix);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPublicDataWithPrefix", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPublicDataWithPrefixResponse")]
        void UserClearPublicDataWithPrefix(string keyPrefix);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPublicDataWithPrefix", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearPublicDataWithPrefixResponse")]
        System.Threading.Tasks.Task UserClearPublicDataWithPrefixAsync(string keyPrefix);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearAllDataWithPrefix", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearAllDataWithPrefixResponse")]
        void UserClearAllDataWithPrefix(string keyPrefix);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearAllDataWithPrefix", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearAllDataWithPrefixResponse")]
        System.Threading.Tasks.Task UserClearAllDataWithPrefixAsync(string keyPrefix);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearAllData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearAllDataResponse")]
        void UserClearAllData(string key);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearAllData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearAllDataResponse")]
        System.Threading.Tasks.Task UserClearAllDataAsync(string key);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearElementLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearElementLinksResponse")]
        void UserClearElementLinks();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearElementLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserClearElementLinksResponse")]
        System.Threading.Tasks.Task UserClearElementLinksAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserDeleteResponse")]
        void UserDelete(int userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserDeleteResponse")]
        System.Threading.Tasks.Task UserDeleteAsync(int userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserRemoveFromGroup", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserRemoveFromGroupResponse")]
        void UserRemoveFromGroup(int userId, int groupId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserRemoveFromGroup", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserRemoveFromGroupResponse")]
        System.Threading.Tasks.Task UserRemoveFromGroupAsync(int userId, int groupId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupAddToGroup", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupAddToGroupResponse")]
        void GroupAddToGroup(int childGroupId, int targetGroupId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupAddToGroup", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupAddToGroupResponse")]
        System.Threading.Tasks.Task GroupAddToGroupAsync(int childGroupId, int targetGroupId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupUpdateMembers", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupUpdateMembersResponse")]
        void GroupUpdateMembers(int groupId, System.Collections.Generic.List<int> subGroupIds, System.Collections.Generic.List<int> userIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupUpdateMembers", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupUpdateMembersResponse")]
        System.Threading.Tasks.Task GroupUpdateMembersAsync(int groupId, System.Collections.Generic.List<int> subGroupIds, System.Collections.Generic.List<int> userIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupCreateResponse")]
        GroupInfo GroupCreate(int tenantId, string userGroupName, string userGroupDescription, string email);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupCreateResponse")]
        System.Threading.Tasks.Task<GroupInfo> GroupCreateAsync(int tenantId, string userGroupName, string userGroupDescription, string email);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupDeleteResponse")]
        void GroupDelete(int groupId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupDelete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupDeleteResponse")]
        System.Threading.Tasks.Task GroupDeleteAsync(int groupId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupGetById", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupGetByIdResponse")]
        GroupInfo GroupGetById(int groupId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupGetById", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GroupGetByIdResponse")]
        System.Threading.Tasks.Task<GroupInfo> GroupGetByIdAsync(int groupId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserRemoveElementLinkByUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserRemoveElementLinkByUriResponse")]
        bool UserRemoveElementLinkByUri(string itemUri, LinkType linkType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserRemoveElementLinkByUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserRemoveElementLinkByUriResponse")]
        System.Threading.Tasks.Task<bool> UserRemoveElementLinkByUriAsync(string itemUri, LinkType linkType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAddElementLink", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAddElementLinkResponse")]
        bool UserAddElementLink(string itemUri, string name, LinkType linkType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAddElementLink", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAddElementLinkResponse")]
        System.Threading.Tasks.Task<bool> UserAddElementLinkAsync(string itemUri, string name, LinkType linkType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAddSubscription", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAddSubscriptionResponse")]
        bool UserAddSubscription(string itemUri, string name, int targetUserId, int targetGroupId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAddSubscription", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAddSubscriptionResponse")]
        System.Threading.Tasks.Task<bool> UserAddSubscriptionAsync(string itemUri, string name, int targetUserId, int targetGroupId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserRemoveSubscription", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserRemoveSubscriptionResponse")]
        bool UserRemoveSubscription(int linkId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserRemoveSubscription", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserRemoveSubscriptionResponse")]
        System.Threading.Tasks.Task<bool> UserRemoveSubscriptionAsync(int linkId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetSubscriptions", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetSubscriptionsResponse")]
        System.Collections.Generic.List<cyroRel.Common.ElementLink> UserGetSubscriptions();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetSubscriptions", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetSubscriptionsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.ElementLink>> UserGetSubscriptionsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetById", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetByIdResponse")]
        UserInfo UserGetById(int userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetById", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetByIdResponse")]
        System.Threading.Tasks.Task<UserInfo> UserGetByIdAsync(int userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetByName", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetByNameResponse")]
        UserInfo UserGetByName(string userName);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetByName", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserGetByNameResponse")]
        System.Threading.Tasks.Task<UserInfo> UserGetByNameAsync(string userName);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ListUsersGroups", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ListUsersGroupsResponse")]
        System.Collections.Generic.List<UserGroupDTO> ListUsersGroups(string pattern, SearchUserType type, int pageSize, int pageNumber);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ListUsersGroups", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/ListUsersGroupsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<UserGroupDTO>> ListUsersGroupsAsync(string pattern, SearchUserType type, int pageSize, int pageNumber);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminAddMembers", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminAddMembersResponse")]
        int UserAdminAddMembers(Nornenia.API.PrincipalInfo group, System.Collections.Generic.List<Nornenia.API.PrincipalInfo> members);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminAddMembers", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminAddMembersResponse")]
        System.Threading.Tasks.Task<int> UserAdminAddMembersAsync(Nornenia.API.PrincipalInfo group, System.Collections.Generic.List<Nornenia.API.PrincipalInfo> members);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminRemoveMembers", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminRemoveMembersResponse")]
        int UserAdminRemoveMembers(Nornenia.API.PrincipalInfo group, System.Collections.Generic.List<Nornenia.API.PrincipalInfo> members);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminRemoveMembers", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminRemoveMembersResponse")]
        System.Threading.Tasks.Task<int> UserAdminRemoveMembersAsync(Nornenia.API.PrincipalInfo group, System.Collections.Generic.List<Nornenia.API.PrincipalInfo> members);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminGetUserDetails", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminGetUserDetailsResponse")]
        System.Collections.Generic.List<Nornenia.API.UserDetails> UserAdminGetUserDetails(System.Collections.Generic.List<int> userIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminGetUserDetails", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminGetUserDetailsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.UserDetails>> UserAdminGetUserDetailsAsync(System.Collections.Generic.List<int> userIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminGetGroupDetails", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminGetGroupDetailsResponse")]
        System.Collections.Generic.List<Nornenia.API.GroupDetails> UserAdminGetGroupDetails(System.Collections.Generic.List<int> groupIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminGetGroupDetails", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserAdminGetGroupDetailsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.GroupDetails>> UserAdminGetGroupDetailsAsync(System.Collections.Generic.List<int> groupIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetDefaultInfo", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetDefaultInfoResponse")]
        DefaultArchiveUnitInfo GetDefaultInfo(int tenantId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetDefaultInfo", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/GetDefaultInfoResponse")]
        System.Threading.Tasks.Task<DefaultArchiveUnitInfo> GetDefaultInfoAsync(int tenantId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserIsEmailUniqueForCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserIsEmailUniqueForCreateResponse")]
        bool UserIsEmailUniqueForCreate(string itemUri, string email);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserIsEmailUniqueForCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/UserIsEmailUniqueForCreateResponse")]
        System.Threading.Tasks.Task<bool> UserIsEmailUniqueForCreateAsync(string itemUri, string email);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/Fail", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FailResponse")]
        string Fail(string exceptionType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/Fail", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/FailResponse")]
        System.Threading.Tasks.Task<string> FailAsync(string exceptionType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WhoAmI", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WhoAmIResponse")]
        string WhoAmI();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WhoAmI", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WhoAmIResponse")]
        System.Threading.Tasks.Task<string> WhoAmIAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WhoAmIEx", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WhoAmIExResponse")]
        UserInfo WhoAmIEx();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WhoAmIEx", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/WhoAmIExResponse")]
        System.Threading.Tasks.Task<UserInfo> WhoAmIExAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NorneniaVersion", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NorneniaVersionResponse")]
        string NorneniaVersion();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NorneniaVersion", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/NorneniaVersionResponse")]
        System.Threading.Tasks.Task<string> NorneniaVersionAsync();

        // IsRoot / IsTenantAdmin: operations of the other generated client (035 src/Service/NorneniaWCFClient.cs, not built);
        // HierarchyProvider.IsRootAdmin / IsTenantAdmin call them.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsRoot", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsRootResponse")]
        bool IsRoot();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsRoot", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsRootResponse")]
        System.Threading.Tasks.Task<bool> IsRootAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsTenantAdmin", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsTenantAdminResponse")]
        bool IsTenantAdmin();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsTenantAdmin", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/INorneniaWCF/IsTenantAdminResponse")]
        System.Threading.Tasks.Task<bool> IsTenantAdminAsync();

    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public interface INorneniaWCFChannel : INorneniaWCF, System.ServiceModel.IClientChannel
    {
    }
}
