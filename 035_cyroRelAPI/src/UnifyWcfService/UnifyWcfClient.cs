namespace cyroRel.API.UnifyWcfService
{
    using Common.DocTemplates;
    using Nornenia.Unify.CommonItemURI;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class UnifyWcfClient : System.ServiceModel.ClientBase<cyroRel.API.UnifyWcfService.IUnifyWcf>, cyroRel.API.UnifyWcfService.IUnifyWcf
    {
        
        public UnifyWcfClient()
        {
        }
        
        public UnifyWcfClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public UnifyWcfClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public UnifyWcfClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public UnifyWcfClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> Attribute_GetMultipleType(string itemUri, System.Collections.Generic.List<string> names)
        {
            return base.Channel.Attribute_GetMultipleType(itemUri, names);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType>> Attribute_GetMultipleTypeAsync(string itemUri, System.Collections.Generic.List<string> names)
        {
            return base.Channel.Attribute_GetMultipleTypeAsync(itemUri, names);
        }
        
        public Nornenia.Unify.CommonItemURI.NameValueType Attribute_GetSpecificType(string itemUri, string name)
        {
            return base.Channel.Attribute_GetSpecificType(itemUri, name);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.CommonItemURI.NameValueType> Attribute_GetSpecificTypeAsync(string itemUri, string name)
        {
            return base.Channel.Attribute_GetSpecificTypeAsync(itemUri, name);
        }
        
        public bool Attribute_SetMultipleType(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> nameValues)
        {
            return base.Channel.Attribute_SetMultipleType(itemUri, nameValues);
        }
        
        public System.Threading.Tasks.Task<bool> Attribute_SetMultipleTypeAsync(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> nameValues)
        {
            return base.Channel.Attribute_SetMultipleTypeAsync(itemUri, nameValues);
        }
        
        public bool Attribute_SetSpecificType(string itemUri, Nornenia.Unify.CommonItemURI.NameValueType nameValue)
        {
            return base.Channel.Attribute_SetSpecificType(itemUri, nameValue);
        }
        
        public System.Threading.Tasks.Task<bool> Attribute_SetSpecificTypeAsync(string itemUri, Nornenia.Unify.CommonItemURI.NameValueType nameValue)
        {
            return base.Channel.Attribute_SetSpecificTypeAsync(itemUri, nameValue);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.WorkflowTask> Workflow_GetUserTasks()
        {
            return base.Channel.Workflow_GetUserTasks();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.WorkflowTask>> Workflow_GetUserTasksAsync()
        {
            return base.Channel.Workflow_GetUserTasksAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.Workflow> Workflow_GetUserWorkflows()
        {
            return base.Channel.Workflow_GetUserWorkflows();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Workflow>> Workflow_GetUserWorkflowsAsync()
        {
            return base.Channel.Workflow_GetUserWorkflowsAsync();
        }
        
        public System.Collections.Generic.List<string> Workflow_ListWebServiceStarts()
        {
            return base.Channel.Workflow_ListWebServiceStarts();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> Workflow_ListWebServiceStartsAsync()
        {
            return base.Channel.Workflow_ListWebServiceStartsAsync();
        }
        
        public bool Workflow_VisibleForUser()
        {
            return base.Channel.Workflow_VisibleForUser();
        }
        
        public System.Threading.Tasks.Task<bool> Workflow_VisibleForUserAsync()
        {
            return base.Channel.Workflow_VisibleForUserAsync();
        }
        
        public string Workflow_CreateOrUpdateReport(string reportItemUri, System.Collections.Generic.List<string> documentsInWFCaseItemUris, string reportDisplayName, string reportFilePath, bool hidden)
        {
            return base.Channel.Workflow_CreateOrUpdateReport(reportItemUri, documentsInWFCaseItemUris, reportDisplayName, reportFilePath, hidden);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_CreateOrUpdateReportAsync(string reportItemUri, System.Collections.Generic.List<string> documentsInWFCaseItemUris, string reportDisplayName, string reportFilePath, bool hidden)
        {
            return base.Channel.Workflow_CreateOrUpdateReportAsync(reportItemUri, documentsInWFCaseItemUris, reportDisplayName, reportFilePath, hidden);
        }
        
        public string Workflow_StartNew(string wfName, string startUser, System.Collections.Generic.List<string> itemUris, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties, string extendedProperties)
        {
            return base.Channel.Workflow_StartNew(wfName, startUser, itemUris, properties, extendedProperties);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_StartNewAsync(string wfName, string startUser, System.Collections.Generic.List<string> itemUris, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties, string extendedProperties)
        {
            return base.Channel.Workflow_StartNewAsync(wfName, startUser, itemUris, properties, extendedProperties);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.WFDocument> Workflow_GetDocuments(System.Collections.Generic.List<string> itemUris, string userName, string ipAddress)
        {
            return base.Channel.Workflow_GetDocuments(itemUris, userName, ipAddress);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.WFDocument>> Workflow_GetDocumentsAsync(System.Collections.Generic.List<string> itemUris, string userName, string ipAddress)
        {
            return base.Channel.Workflow_GetDocumentsAsync(itemUris, userName, ipAddress);
        }
        
        public string Workflow_CreateOrUpdateDocument(string folderItemUri, string documentDisplayName, string documentFilePath, string impersonationUser)
        {
            return base.Channel.Workflow_CreateOrUpdateDocument(folderItemUri, documentDisplayName, documentFilePath, impersonationUser);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_CreateOrUpdateDocumentAsync(string folderItemUri, string documentDisplayName, string documentFilePath, string impersonationUser)
        {
            return base.Channel.Workflow_CreateOrUpdateDocumentAsync(folderItemUri, documentDisplayName, documentFilePath, impersonationUser);
        }
        
        public string Workflow_UploadFile(string uploadId, byte[] data)
        {
            return base.Channel.Workflow_UploadFile(uploadId, data);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_UploadFileAsync(string uploadId, byte[] data)
        {
            return base.Channel.Workflow_UploadFileAsync(uploadId, data);
        }
        
        public void Workflow_AddCaseId(System.Collections.Generic.List<string> itemUris, int caseId, string caseName)
        {
            base.Channel.Workflow_AddCaseId(itemUris, caseId, caseName);
        }
        
        public System.Threading.Tasks.Task Workflow_AddCaseIdAsync(System.Collections.Generic.List<string> itemUris, int caseId, string caseName)
        {
            return base.Channel.Workflow_AddCaseIdAsync(itemUris, caseId, caseName);
        }
        
        public void Workflow_ClearCaseId(System.Collections.Generic.List<string> itemUris, int caseId)
        {
            base.Channel.Workflow_ClearCaseId(itemUris, caseId);
        }
        
        public System.Threading.Tasks.Task Workflow_ClearCaseIdAsync(System.Collections.Generic.List<string> itemUris, int caseId)
        {
            return base.Channel.Workflow_ClearCaseIdAsync(itemUris, caseId);
        }
        
        public void Workflow_DeleteDocuments(System.Collections.Generic.List<string> itemUris)
        {
            base.Channel.Workflow_DeleteDocuments(itemUris);
        }
        
        public System.Threading.Tasks.Task Workflow_DeleteDocumentsAsync(System.Collections.Generic.List<string> itemUris)
        {
            return base.Channel.Workflow_DeleteDocumentsAsync(itemUris);
        }
        
        public string Workflow_ShareFolder(string itemUri, string shareName, System.DateTime shareUntil, bool shareForever, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.ElementAllowedActions> userPermissions, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.ElementAllowedActions> groupPermissions, bool makeShareNameUnique, bool disableMailNotification)
        {
            return base.Channel.Workflow_ShareFolder(itemUri, shareName, shareUntil, shareForever, userPermissions, groupPermissions, makeShareNameUnique, disableMailNotification);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_ShareFolderAsync(string itemUri, string shareName, System.DateTime shareUntil, bool shareForever, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.ElementAllowedActions> userPermissions, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.ElementAllowedActions> groupPermissions, bool makeShareNameUnique, bool disableMailNotification)
        {
            return base.Channel.Workflow_ShareFolderAsync(itemUri, shareName, shareUntil, shareForever, userPermissions, groupPermissions, makeShareNameUnique, disableMailNotification);
        }
        
        public string Workflow_ShareDocument(string itemUri, string shareName, System.DateTime shareUntil, bool shareForever, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.DocumentAllowedActions> userPermissions, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.DocumentAllowedActions> groupPermissions, bool makeShareNameUnique, bool disableMailNotification)
        {
            return base.Channel.Workflow_ShareDocument(itemUri, shareName, shareUntil, shareForever, userPermissions, groupPermissions, makeShareNameUnique, disableMailNotification);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_ShareDocumentAsync(string itemUri, string shareName, System.DateTime shareUntil, bool shareForever, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.DocumentAllowedActions> userPermissions, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.DocumentAllowedActions> groupPermissions, bool makeShareNameUnique, bool disableMailNotification)
        {
            return base.Channel.Workflow_ShareDocumentAsync(itemUri, shareName, shareUntil, shareForever, userPermissions, groupPermissions, makeShareNameUnique, disableMailNotification);
        }
        
        public bool Workflow_ShareRemove(string itemUri)
        {
            return base.Channel.Workflow_ShareRemove(itemUri);
        }
        
        public System.Threading.Tasks.Task<bool> Workflow_ShareRemoveAsync(string itemUri)
        {
            return base.Channel.Workflow_ShareRemoveAsync(itemUri);
        }
        
        public string Workflow_MoveDocument(string sourceDocumentItemUri, string targetFolderItemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> nameValues)
        {
            return base.Channel.Workflow_MoveDocument(sourceDocumentItemUri, targetFolderItemUri, nameValues);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_MoveDocumentAsync(string sourceDocumentItemUri, string targetFolderItemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> nameValues)
        {
            return base.Channel.Workflow_MoveDocumentAsync(sourceDocumentItemUri, targetFolderItemUri, nameValues);
        }
        
        public int JobQueue_Add(string jobType, string itemUri, byte[] settings)
        {
            return base.Channel.JobQueue_Add(jobType, itemUri, settings);
        }
        
        public System.Threading.Tasks.Task<int> JobQueue_AddAsync(string jobType, string itemUri, byte[] settings)
        {
            return base.Channel.JobQueue_AddAsync(jobType, itemUri, settings);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.Job.cyroRelJob> JobQueue_FindJob(string jobType, string itemUri)
        {
            return base.Channel.JobQueue_FindJob(jobType, itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Job.cyroRelJob>> JobQueue_FindJobAsync(string jobType, string itemUri)
        {
            return base.Channel.JobQueue_FindJobAsync(jobType, itemUri);
        }
        
        public Nornenia.Unify.Common.Job.cyroRelJob JobQueue_FindJobLatest(string jobType, string itemUri)
        {
            return base.Channel.JobQueue_FindJobLatest(jobType, itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.Job.cyroRelJob> JobQueue_FindJobLatestAsync(string jobType, string itemUri)
        {
            return base.Channel.JobQueue_FindJobLatestAsync(jobType, itemUri);
        }
        
        public Nornenia.Unify.Common.Job.cyroRelJob JobQueue_GetJob(int jobId)
        {
            return base.Channel.JobQueue_GetJob(jobId);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.Job.cyroRelJob> JobQueue_GetJobAsync(int jobId)
        {
            return base.Channel.JobQueue_GetJobAsync(jobId);
        }
        
        public bool UserGroup_IsUserInGroup(int userId, int groupId)
        {
            return base.Channel.UserGroup_IsUserInGroup(userId, groupId);
        }
        
        public System.Threading.Tasks.Task<bool> UserGroup_IsUserInGroupAsync(int userId, int groupId)
        {
            return base.Channel.UserGroup_IsUserInGroupAsync(userId, groupId);
        }
        
        public Nornenia.Unify.Common.UnifyUser User_AddExternal(string itemUri, string email, string name)
        {
            return base.Channel.User_AddExternal(itemUri, email, name);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.UnifyUser> User_AddExternalAsync(string itemUri, string email, string name)
        {
            return base.Channel.User_AddExternalAsync(itemUri, email, name);
        }
        
        public Nornenia.Unify.Common.Setting Setting_Get(string name, int hierarchyId, int siteId, int formatId, string itemUri)
        {
            return base.Channel.Setting_Get(name, hierarchyId, siteId, formatId, itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.Setting> Setting_GetAsync(string name, int hierarchyId, int siteId, int formatId, string itemUri)
        {
            return base.Channel.Setting_GetAsync(name, hierarchyId, siteId, formatId, itemUri);
        }
        
        public string Setting_GetValue(string name, int hierarchyId, int siteId, int formatId, string itemUri)
        {
            return base.Channel.Setting_GetValue(name, hierarchyId, siteId, formatId, itemUri);
        }
        
        public System.Threading.Tasks.Task<string> Setting_GetValueAsync(string name, int hierarchyId, int siteId, int formatId, string itemUri)
        {
            return base.Channel.Setting_GetValueAsync(name, hierarchyId, siteId, formatId, itemUri);
        }
        
        public Nornenia.Unify.Common.Setting Setting_GetExact(string name, int tenantId, int hierarchyId, int siteId, int userId, int formatId, string itemUri)
        {
            return base.Channel.Setting_GetExact(name, tenantId, hierarchyId, siteId, userId, formatId, itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.Setting> Setting_GetExactAsync(string name, int tenantId, int hierarchyId, int siteId, int userId, int formatId, string itemUri)
        {
            return base.Channel.Setting_GetExactAsync(name, tenantId, hierarchyId, siteId, userId, formatId, itemUri);
        }
        
        public System.Collections.Generic.Dictionary<string, string> Setting_GetValues(System.Collections.Generic.List<string> names, int hierarchyId, int siteId, int formatId, string itemUri)
        {
            return base.Channel.Setting_GetValues(names, hierarchyId, siteId, formatId, itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, string>> Setting_GetValuesAsync(System.Collections.Generic.List<string> names, int hierarchyId, int siteId, int formatId, string itemUri)
        {
            return base.Channel.Setting_GetValuesAsync(names, hierarchyId, siteId, formatId, itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.CascadingSetting> Setting_GetAllSettings(System.Collections.Generic.List<string> names, Nornenia.Unify.Common.SettingsLevel maxLevel, int hierarchyId, int siteId, int formatId, string itemUri, System.Nullable<int> overrideUserId, System.Nullable<int> overrideTenantId)
        {
            return base.Channel.Setting_GetAllSettings(names, maxLevel, hierarchyId, siteId, formatId, itemUri, overrideUserId, overrideTenantId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.CascadingSetting>> Setting_GetAllSettingsAsync(System.Collections.Generic.List<string> names, Nornenia.Unify.Common.SettingsLevel maxLevel, int hierarchyId, int siteId, int formatId, string itemUri, System.Nullable<int> overrideUserId, System.Nullable<int> overrideTenantId)
        {
            return base.Channel.Setting_GetAllSettingsAsync(names, maxLevel, hierarchyId, siteId, formatId, itemUri, overrideUserId, overrideTenantId);
        }
        
        public int Setting_Set(Nornenia.Unify.Common.Setting setting)
        {
            return base.Channel.Setting_Set(setting);
        }
        
        public System.Threading.Tasks.Task<int> Setting_SetAsync(Nornenia.Unify.Common.Setting setting)
        {
            return base.Channel.Setting_SetAsync(setting);
        }
        
        public void Setting_DeleteById(int id)
        {
            base.Channel.Setting_DeleteById(id);
        }
        
        public System.Threading.Tasks.Task Setting_DeleteByIdAsync(int id)
        {
            return base.Channel.Setting_DeleteByIdAsync(id);
        }
        
        public void Setting_DeleteByName(string name, Nornenia.Unify.Common.SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri)
        {
            base.Channel.Setting_DeleteByName(name, level, tenantId, hierarchyId, siteId, formatid, userId, itemUri);
        }
        
        public System.Threading.Tasks.Task Setting_DeleteByNameAsync(string name, Nornenia.Unify.Common.SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri)
        {
            return base.Channel.Setting_DeleteByNameAsync(name, level, tenantId, hierarchyId, siteId, formatid, userId, itemUri);
        }
        
        public void Setting_DeleteExact(string name, Nornenia.Unify.Common.SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri)
        {
            base.Channel.Setting_DeleteExact(name, level, tenantId, hierarchyId, siteId, formatid, userId, itemUri);
        }
        
        public System.Threading.Tasks.Task Setting_DeleteExactAsync(string name, Nornenia.Unify.Common.SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri)
        {
            return base.Channel.Setting_DeleteExactAsync(name, level, tenantId, hierarchyId, siteId, formatid, userId, itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ItemLink> ItemLink_GetLinksFromSource(string itemUri, System.Nullable<Nornenia.Unify.Common.ItemLinkType> itemType)
        {
            return base.Channel.ItemLink_GetLinksFromSource(itemUri, itemType);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ItemLink>> ItemLink_GetLinksFromSourceAsync(string itemUri, System.Nullable<Nornenia.Unify.Common.ItemLinkType> itemType)
        {
            return base.Channel.ItemLink_GetLinksFromSourceAsync(itemUri, itemType);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ItemLink> ItemLink_GetLinksToTarget(string itemUri, System.Nullable<Nornenia.Unify.Common.ItemLinkType> itemType)
        {
            return base.Channel.ItemLink_GetLinksToTarget(itemUri, itemType);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ItemLink>> ItemLink_GetLinksToTargetAsync(string itemUri, System.Nullable<Nornenia.Unify.Common.ItemLinkType> itemType)
        {
            return base.Channel.ItemLink_GetLinksToTargetAsync(itemUri, itemType);
        }
        
        public int ItemLink_Set(Nornenia.Unify.Common.ItemLink link)
        {
            return base.Channel.ItemLink_Set(link);
        }
        
        public System.Threading.Tasks.Task<int> ItemLink_SetAsync(Nornenia.Unify.Common.ItemLink link)
        {
            return base.Channel.ItemLink_SetAsync(link);
        }
        
        public int ItemLink_Delete(string sourceItemUri, string targetItemUri, System.Nullable<Nornenia.Unify.Common.ItemLinkType> linkType)
        {
            return base.Channel.ItemLink_Delete(sourceItemUri, targetItemUri, linkType);
        }
        
        public System.Threading.Tasks.Task<int> ItemLink_DeleteAsync(string sourceItemUri, string targetItemUri, System.Nullable<Nornenia.Unify.Common.ItemLinkType> linkType)
        {
            return base.Channel.ItemLink_DeleteAsync(sourceItemUri, targetItemUri, linkType);
        }
        
        public int ItemLink_Create(string sourceItemUri, string targetItemUri, Nornenia.Unify.Common.ItemLinkType linkType, string description)
        {
            return base.Channel.ItemLink_Create(sourceItemUri, targetItemUri, linkType, description);
        }
        
        public System.Threading.Tasks.Task<int> ItemLink_CreateAsync(string sourceItemUri, string targetItemUri, Nornenia.Unify.Common.ItemLinkType linkType, string description)
        {
            return base.Channel.ItemLink_CreateAsync(sourceItemUri, targetItemUri, linkType, description);
        }
        
        public ItemNotes ItemNotes_Get(string itemUri)
        {
            return base.Channel.ItemNotes_Get(itemUri);
        }
        
        public System.Threading.Tasks.Task<ItemNotes> ItemNotes_GetAsync(string itemUri)
        {
            return base.Channel.ItemNotes_GetAsync(itemUri);
        }
        
        public void ItemNotes_Save(string itemUri, ItemNotes itemNotes)
        {
            base.Channel.ItemNotes_Save(itemUri, itemNotes);
        }
        
        public System.Threading.Tasks.Task ItemNotes_SaveAsync(string itemUri, ItemNotes itemNotes)
        {
            return base.Channel.ItemNotes_SaveAsync(itemUri, itemNotes);
        }
        
        public UserNote ItemNotes_Create(string itemUri, UserNote newUserNote)
        {
            return base.Channel.ItemNotes_Create(itemUri, newUserNote);
        }
        
        public System.Threading.Tasks.Task<UserNote> ItemNotes_CreateAsync(string itemUri, UserNote newUserNote)
        {
            return base.Channel.ItemNotes_CreateAsync(itemUri, newUserNote);
        }
        
        public System.Collections.Generic.List<UserNote> ItemNotes_Read(string itemUri, System.Nullable<int> comment_id, System.Nullable<int> pageSize, System.Nullable<int> pageNum)
        {
            return base.Channel.ItemNotes_Read(itemUri, comment_id, pageSize, pageNum);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<UserNote>> ItemNotes_ReadAsync(string itemUri, System.Nullable<int> comment_id, System.Nullable<int> pageSize, System.Nullable<int> pageNum)
        {
            return base.Channel.ItemNotes_ReadAsync(itemUri, comment_id, pageSize, pageNum);
        }
        
        public UserNote ItemNotes_Modify(string itemUri, UserNote toModifyUserNote)
        {
            return base.Channel.ItemNotes_Modify(itemUri, toModifyUserNote);
        }
        
        public System.Threading.Tasks.Task<UserNote> ItemNotes_ModifyAsync(string itemUri, UserNote toModifyUserNote)
        {
            return base.Channel.ItemNotes_ModifyAsync(itemUri, toModifyUserNote);
        }
        
        public bool ItemNotes_Delete(string itemUri, int comment_id)
        {
            return base.Channel.ItemNotes_Delete(itemUri, comment_id);
        }
        
        public System.Threading.Tasks.Task<bool> ItemNotes_DeleteAsync(string itemUri, int comment_id)
        {
            return base.Channel.ItemNotes_DeleteAsync(itemUri, comment_id);
        }
        
        public void ItemStatus_Update(string itemUri)
        {
            base.Channel.ItemStatus_Update(itemUri);
        }
        
        public System.Threading.Tasks.Task ItemStatus_UpdateAsync(string itemUri)
        {
            return base.Channel.ItemStatus_UpdateAsync(itemUri);
        }
        
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> ElementListGetPage(Nornenia.Unify.Common.DocListPageRequest request, int elementFormatId)
        {
            return base.Channel.ElementListGetPage(request, elementFormatId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> ElementListGetPageAsync(Nornenia.Unify.Common.DocListPageRequest request, int elementFormatId)
        {
            return base.Channel.ElementListGetPageAsync(request, elementFormatId);
        }
        
        public int ElementListGetCount(object uri, System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> filter)
        {
            return base.Channel.ElementListGetCount(uri, filter);
        }
        
        public System.Threading.Tasks.Task<int> ElementListGetCountAsync(object uri, System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> filter)
        {
            return base.Channel.ElementListGetCountAsync(uri, filter);
        }
        
        public Nornenia.Unify.Common.DocListSchema ElementListGetSchema(object uri, int elementFormatId, System.Collections.Generic.List<string> desiredProperties)
        {
            return base.Channel.ElementListGetSchema(uri, elementFormatId, desiredProperties);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.DocListSchema> ElementListGetSchemaAsync(object uri, int elementFormatId, System.Collections.Generic.List<string> desiredProperties)
        {
            return base.Channel.ElementListGetSchemaAsync(uri, elementFormatId, desiredProperties);
        }
        
        public int ElementListGetPositionForSelect(Nornenia.Unify.Common.DocListPageRequest request, object selectUri)
        {
            return base.Channel.ElementListGetPositionForSelect(request, selectUri);
        }
        
        public System.Threading.Tasks.Task<int> ElementListGetPositionForSelectAsync(Nornenia.Unify.Common.DocListPageRequest request, object selectUri)
        {
            return base.Channel.ElementListGetPositionForSelectAsync(request, selectUri);
        }
        
        public int ElementListGetPostionForJumpTo(Nornenia.Unify.Common.DocListPageRequest request, Nornenia.Unify.CommonItemURI.NameValue nameValue)
        {
            return base.Channel.ElementListGetPostionForJumpTo(request, nameValue);
        }
        
        public System.Threading.Tasks.Task<int> ElementListGetPostionForJumpToAsync(Nornenia.Unify.Common.DocListPageRequest request, Nornenia.Unify.CommonItemURI.NameValue nameValue)
        {
            return base.Channel.ElementListGetPostionForJumpToAsync(request, nameValue);
        }
        
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> DocListGetPage(Nornenia.Unify.Common.DocListPageRequest request)
        {
            return base.Channel.DocListGetPage(request);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> DocListGetPageAsync(Nornenia.Unify.Common.DocListPageRequest request)
        {
            return base.Channel.DocListGetPageAsync(request);
        }
        
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> DocListGetPageWithLinks(Nornenia.Unify.Common.DocListPageRequest request)
        {
            return base.Channel.DocListGetPageWithLinks(request);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> DocListGetPageWithLinksAsync(Nornenia.Unify.Common.DocListPageRequest request)
        {
            return base.Channel.DocListGetPageWithLinksAsync(request);
        }
        
        public int DocListGetCount(object uri, System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> filter)
        {
            return base.Channel.DocListGetCount(uri, filter);
        }
        
        public System.Threading.Tasks.Task<int> DocListGetCountAsync(object uri, System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> filter)
        {
            return base.Channel.DocListGetCountAsync(uri, filter);
        }
        
        public Nornenia.Unify.Common.DocListSchema DocListGetSchema(object uri, System.Collections.Generic.List<string> desiredProperties)
        {
            return base.Channel.DocListGetSchema(uri, desiredProperties);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.DocListSchema> DocListGetSchemaAsync(object uri, System.Collections.Generic.List<string> desiredProperties)
        {
            return base.Channel.DocListGetSchemaAsync(uri, desiredProperties);
        }
        
        public int DocListGetPositionForSelect(Nornenia.Unify.Common.DocListPageRequest request, object selectUri)
        {
            return base.Channel.DocListGetPositionForSelect(request, selectUri);
        }
        
        public System.Threading.Tasks.Task<int> DocListGetPositionForSelectAsync(Nornenia.Unify.Common.DocListPageRequest request, object selectUri)
        {
            return base.Channel.DocListGetPositionForSelectAsync(request, selectUri);
        }
        
        public int DocListGetPostionForJumpTo(Nornenia.Unify.Common.DocListPageRequest request, Nornenia.Unify.CommonItemURI.NameValue nameValue)
        {
            return base.Channel.DocListGetPostionForJumpTo(request, nameValue);
        }
        
        public System.Threading.Tasks.Task<int> DocListGetPostionForJumpToAsync(Nornenia.Unify.Common.DocListPageRequest request, Nornenia.Unify.CommonItemURI.NameValue nameValue)
        {
            return base.Channel.DocListGetPostionForJumpToAsync(request, nameValue);
        }
        
        public int SearchGetCount(Nornenia.Unify.Common.SearchURI searchURI)
        {
            return base.Channel.SearchGetCount(searchURI);
        }
        
        public System.Threading.Tasks.Task<int> SearchGetCountAsync(Nornenia.Unify.Common.SearchURI searchURI)
        {
            return base.Channel.SearchGetCountAsync(searchURI);
        }
        
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> SearchGetPage(Nornenia.Unify.Common.SearchURI searchURI, int requestedIndex, int pageSize)
        {
            return base.Channel.SearchGetPage(searchURI, requestedIndex, pageSize);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> SearchGetPageAsync(Nornenia.Unify.Common.SearchURI searchURI, int requestedIndex, int pageSize)
        {
            return base.Channel.SearchGetPageAsync(searchURI, requestedIndex, pageSize);
        }
        
        public Nornenia.Unify.Common.DocListSchema SearchGetSchema(Nornenia.Unify.Common.SearchURI searchURI)
        {
            return base.Channel.SearchGetSchema(searchURI);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.DocListSchema> SearchGetSchemaAsync(Nornenia.Unify.Common.SearchURI searchURI)
        {
            return base.Channel.SearchGetSchemaAsync(searchURI);
        }
        
        public void Layout_SaveAsDefault(Nornenia.Unify.Common.Layout layout)
        {
            base.Channel.Layout_SaveAsDefault(layout);
        }
        
        public System.Threading.Tasks.Task Layout_SaveAsDefaultAsync(Nornenia.Unify.Common.Layout layout)
        {
            return base.Channel.Layout_SaveAsDefaultAsync(layout);
        }
        
        public void Layout_SaveAsDefaultUser(Nornenia.Unify.Common.Layout layout)
        {
            base.Channel.Layout_SaveAsDefaultUser(layout);
        }
        
        public System.Threading.Tasks.Task Layout_SaveAsDefaultUserAsync(Nornenia.Unify.Common.Layout layout)
        {
            return base.Channel.Layout_SaveAsDefaultUserAsync(layout);
        }
        
        public void Layout_CreateOrUpdateUser(Nornenia.Unify.Common.Layout layout)
        {
            base.Channel.Layout_CreateOrUpdateUser(layout);
        }
        
        public System.Threading.Tasks.Task Layout_CreateOrUpdateUserAsync(Nornenia.Unify.Common.Layout layout)
        {
            return base.Channel.Layout_CreateOrUpdateUserAsync(layout);
        }
        
        public Nornenia.Unify.Common.Layout Layout_GetForItemUri(string itemUri)
        {
            return base.Channel.Layout_GetForItemUri(itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.Layout> Layout_GetForItemUriAsync(string itemUri)
        {
            return base.Channel.Layout_GetForItemUriAsync(itemUri);
        }
        
        public void Layout_DeleteAllFormatId(int formatId)
        {
            base.Channel.Layout_DeleteAllFormatId(formatId);
        }
        
        public System.Threading.Tasks.Task Layout_DeleteAllFormatIdAsync(int formatId)
        {
            return base.Channel.Layout_DeleteAllFormatIdAsync(formatId);
        }
        
        public void Layout_DeleteAllUser()
        {
            base.Channel.Layout_DeleteAllUser();
        }
        
        public System.Threading.Tasks.Task Layout_DeleteAllUserAsync()
        {
            return base.Channel.Layout_DeleteAllUserAsync();
        }
        
        public string GlobalSite_Create(Nornenia.Unify.Common.GlobalSite newSite)
        {
            return base.Channel.GlobalSite_Create(newSite);
        }
        
        public System.Threading.Tasks.Task<string> GlobalSite_CreateAsync(Nornenia.Unify.Common.GlobalSite newSite)
        {
            return base.Channel.GlobalSite_CreateAsync(newSite);
        }
        
        public void GlobalSite_Modify(Nornenia.Unify.Common.GlobalSite modifySite)
        {
            base.Channel.GlobalSite_Modify(modifySite);
        }
        
        public System.Threading.Tasks.Task GlobalSite_ModifyAsync(Nornenia.Unify.Common.GlobalSite modifySite)
        {
            return base.Channel.GlobalSite_ModifyAsync(modifySite);
        }
        
        public Nornenia.Unify.Common.GlobalSite GlobalSite_Get(string itemUri)
        {
            return base.Channel.GlobalSite_Get(itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.GlobalSite> GlobalSite_GetAsync(string itemUri)
        {
            return base.Channel.GlobalSite_GetAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ItemRight> SecurityGetRights(string itemUri)
        {
            return base.Channel.SecurityGetRights(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ItemRight>> SecurityGetRightsAsync(string itemUri)
        {
            return base.Channel.SecurityGetRightsAsync(itemUri);
        }
        
        public void SecuritySetRights(string itemUri, System.Collections.Generic.List<Nornenia.Unify.Common.ItemRight> rights, bool removeChildrenRights)
        {
            base.Channel.SecuritySetRights(itemUri, rights, removeChildrenRights);
        }
        
        public System.Threading.Tasks.Task SecuritySetRightsAsync(string itemUri, System.Collections.Generic.List<Nornenia.Unify.Common.ItemRight> rights, bool removeChildrenRights)
        {
            return base.Channel.SecuritySetRightsAsync(itemUri, rights, removeChildrenRights);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResource> GetMyUserResources(System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResourceItem> resourceItems, System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResourceType> resourceTypes, bool includeImages, bool includeSearchCounts)
        {
            return base.Channel.GetMyUserResources(resourceItems, resourceTypes, includeImages, includeSearchCounts);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResource>> GetMyUserResourcesAsync(System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResourceItem> resourceItems, System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResourceType> resourceTypes, bool includeImages, bool includeSearchCounts)
        {
            return base.Channel.GetMyUserResourcesAsync(resourceItems, resourceTypes, includeImages, includeSearchCounts);
        }
        
        public cyroRel.Common.DocTemplates.DocTemplateInfoBase DocTemplate_CreateOrGet(string documentItemUri, bool returnTemplate, string pluginVersionForOldStyleTemplates)
        {
            return base.Channel.DocTemplate_CreateOrGet(documentItemUri, returnTemplate, pluginVersionForOldStyleTemplates);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.DocTemplateInfoBase> DocTemplate_CreateOrGetAsync(string documentItemUri, bool returnTemplate, string pluginVersionForOldStyleTemplates)
        {
            return base.Channel.DocTemplate_CreateOrGetAsync(documentItemUri, returnTemplate, pluginVersionForOldStyleTemplates);
        }
        
        public cyroRel.Common.DocTemplates.DocTemplate DocTemplate_Get(string templateId, string documentItemUri, string pluginVersionForOldStyleTemplates)
        {
            return base.Channel.DocTemplate_Get(templateId, documentItemUri, pluginVersionForOldStyleTemplates);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.DocTemplate> DocTemplate_GetAsync(string templateId, string documentItemUri, string pluginVersionForOldStyleTemplates)
        {
            return base.Channel.DocTemplate_GetAsync(templateId, documentItemUri, pluginVersionForOldStyleTemplates);
        }
        
        public System.Collections.Generic.List<cyroRel.Common.DocTemplates.DocTemplate> DocTemplate_Find(cyroRel.Common.DocTemplates.DocTemplateFilter searchFilter, string pluginVersionForOldStyleTemplates)
        {
            return base.Channel.DocTemplate_Find(searchFilter, pluginVersionForOldStyleTemplates);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.DocTemplates.DocTemplate>> DocTemplate_FindAsync(cyroRel.Common.DocTemplates.DocTemplateFilter searchFilter, string pluginVersionForOldStyleTemplates)
        {
            return base.Channel.DocTemplate_FindAsync(searchFilter, pluginVersionForOldStyleTemplates);
        }
        
        public cyroRel.Common.DocTemplates.DocTemplateInfoBase DocTemplate_Update(cyroRel.Common.DocTemplates.DocTemplate template, bool returnTemplate)
        {
            return base.Channel.DocTemplate_Update(template, returnTemplate);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.DocTemplateInfoBase> DocTemplate_UpdateAsync(cyroRel.Common.DocTemplates.DocTemplate template, bool returnTemplate)
        {
            return base.Channel.DocTemplate_UpdateAsync(template, returnTemplate);
        }
        
        public cyroRel.Common.DocTemplates.DocTemplateChanges DocTemplate_Delete(string templateId)
        {
            return base.Channel.DocTemplate_Delete(templateId);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.DocTemplateChanges> DocTemplate_DeleteAsync(string templateId)
        {
            return base.Channel.DocTemplate_DeleteAsync(templateId);
        }
        
        public cyroRel.Common.DocTemplates.CreateDocumentResponse DocTemplate_CreateDocument(cyroRel.Common.DocTemplates.CreateDocumentRequest request)
        {
            return base.Channel.DocTemplate_CreateDocument(request);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.CreateDocumentResponse> DocTemplate_CreateDocumentAsync(cyroRel.Common.DocTemplates.CreateDocumentRequest request)
        {
            return base.Channel.DocTemplate_CreateDocumentAsync(request);
        }
        
        public cyroRel.Common.DocTemplates.ReplacePlaceholdersResponse DocTemplate_ReplacePlaceholders(cyroRel.Common.DocTemplates.ReplacePlaceholderRequest request)
        {
            return base.Channel.DocTemplate_ReplacePlaceholders(request);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.ReplacePlaceholdersResponse> DocTemplate_ReplacePlaceholdersAsync(cyroRel.Common.DocTemplates.ReplacePlaceholderRequest request)
        {
            return base.Channel.DocTemplate_ReplacePlaceholdersAsync(request);
        }
        
        public cyroRel.Common.DocTemplates.ReplaceDocumentNameResponse DocTemplate_ReplaceDocumentName(string value, cyroRel.Common.DocTemplates.ReplacePlaceholderRequest request)
        {
            return base.Channel.DocTemplate_ReplaceDocumentName(value, request);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.ReplaceDocumentNameResponse> DocTemplate_ReplaceDocumentNameAsync(string value, cyroRel.Common.DocTemplates.ReplacePlaceholderRequest request)
        {
            return base.Channel.DocTemplate_ReplaceDocumentNameAsync(value, request);
        }
        
        public BuildTokenResult BuildToken(int otherUserId, bool includeReminders, int seachFormId, string searchCommonName, bool searchLoadItems, System.Nullable<System.DateTime> from, System.Nullable<System.DateTime> to)
        {
            return base.Channel.BuildToken(otherUserId, includeReminders, seachFormId, searchCommonName, searchLoadItems, from, to);
        }
        
        public System.Threading.Tasks.Task<BuildTokenResult> BuildTokenAsync(int otherUserId, bool includeReminders, int seachFormId, string searchCommonName, bool searchLoadItems, System.Nullable<System.DateTime> from, System.Nullable<System.DateTime> to)
        {
            return base.Channel.BuildTokenAsync(otherUserId, includeReminders, seachFormId, searchCommonName, searchLoadItems, from, to);
        }
        
        public cyroRel.Common.NameUnique DocumentIsNameUnique(string textUri, string webDavName)
        {
            return base.Channel.DocumentIsNameUnique(textUri, webDavName);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> DocumentIsNameUniqueAsync(string textUri, string webDavName)
        {
            return base.Channel.DocumentIsNameUniqueAsync(textUri, webDavName);
        }
        
        public cyroRel.Common.NameUnique ElementIsNameUnique(string parentUri, string webDavName)
        {
            return base.Channel.ElementIsNameUnique(parentUri, webDavName);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ElementIsNameUniqueAsync(string parentUri, string webDavName)
        {
            return base.Channel.ElementIsNameUniqueAsync(parentUri, webDavName);
        }
        
        public cyroRel.Common.NameUnique ValidateElementNameForCreate(string webDavName, string parentElementItemUri, int elementFormatId)
        {
            return base.Channel.ValidateElementNameForCreate(webDavName, parentElementItemUri, elementFormatId);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateElementNameForCreateAsync(string webDavName, string parentElementItemUri, int elementFormatId)
        {
            return base.Channel.ValidateElementNameForCreateAsync(webDavName, parentElementItemUri, elementFormatId);
        }
        
        public cyroRel.Common.NameUnique ValidateDocumentNameForCreate(string webDavName, string parentElementItemUri)
        {
            return base.Channel.ValidateDocumentNameForCreate(webDavName, parentElementItemUri);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateDocumentNameForCreateAsync(string webDavName, string parentElementItemUri)
        {
            return base.Channel.ValidateDocumentNameForCreateAsync(webDavName, parentElementItemUri);
        }
        
        public cyroRel.Common.NameUnique ValidateElementNameForUpdate(string newWebDavName, string elementItemUri)
        {
            return base.Channel.ValidateElementNameForUpdate(newWebDavName, elementItemUri);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateElementNameForUpdateAsync(string newWebDavName, string elementItemUri)
        {
            return base.Channel.ValidateElementNameForUpdateAsync(newWebDavName, elementItemUri);
        }
        
        public cyroRel.Common.NameUnique ValidateDocumentNameForUpdate(string newWebDavName, string documentItemUri)
        {
            return base.Channel.ValidateDocumentNameForUpdate(newWebDavName, documentItemUri);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateDocumentNameForUpdateAsync(string newWebDavName, string documentItemUri)
        {
            return base.Channel.ValidateDocumentNameForUpdateAsync(newWebDavName, documentItemUri);
        }
        
        public cyroRel.Common.NameUnique HierarchyShareIsNameUnique(string textUri, string webDavName)
        {
            return base.Channel.HierarchyShareIsNameUnique(textUri, webDavName);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> HierarchyShareIsNameUniqueAsync(string textUri, string webDavName)
        {
            return base.Channel.HierarchyShareIsNameUniqueAsync(textUri, webDavName);
        }
        
        public System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequest> PurgeJob_ListRequests(bool excludeNumberOfItems)
        {
            return base.Channel.PurgeJob_ListRequests(excludeNumberOfItems);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequest>> PurgeJob_ListRequestsAsync(bool excludeNumberOfItems)
        {
            return base.Channel.PurgeJob_ListRequestsAsync(excludeNumberOfItems);
        }
        
        public cyroRel.Common.Purge.PurgeRequest PurgeJob_GetRequest(string requestId, bool excludeNumberOfItems)
        {
            return base.Channel.PurgeJob_GetRequest(requestId, excludeNumberOfItems);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.Purge.PurgeRequest> PurgeJob_GetRequestAsync(string requestId, bool excludeNumberOfItems)
        {
            return base.Channel.PurgeJob_GetRequestAsync(requestId, excludeNumberOfItems);
        }
        
        public void PurgeJob_ChangeRequest(cyroRel.Common.Purge.PurgeRequest change)
        {
            base.Channel.PurgeJob_ChangeRequest(change);
        }
        
        public System.Threading.Tasks.Task PurgeJob_ChangeRequestAsync(cyroRel.Common.Purge.PurgeRequest change)
        {
            return base.Channel.PurgeJob_ChangeRequestAsync(change);
        }
        
        public void PurgeJob_Delete(string requestId)
        {
            base.Channel.PurgeJob_Delete(requestId);
        }
        
        public System.Threading.Tasks.Task PurgeJob_DeleteAsync(string requestId)
        {
            return base.Channel.PurgeJob_DeleteAsync(requestId);
        }
        
        public System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequestItems> PurgeJob_ListItems(cyroRel.API.UnifyWcfService.PurgeJob_ListRequest listRequest)
        {
            return base.Channel.PurgeJob_ListItems(listRequest);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequestItems>> PurgeJob_ListItemsAsync(cyroRel.API.UnifyWcfService.PurgeJob_ListRequest listRequest)
        {
            return base.Channel.PurgeJob_ListItemsAsync(listRequest);
        }
        
        public int PurgeJob_GetItemsCount(cyroRel.API.UnifyWcfService.PurgeJob_ListRequest request)
        {
            return base.Channel.PurgeJob_GetItemsCount(request);
        }
        
        public System.Threading.Tasks.Task<int> PurgeJob_GetItemsCountAsync(cyroRel.API.UnifyWcfService.PurgeJob_ListRequest request)
        {
            return base.Channel.PurgeJob_GetItemsCountAsync(request);
        }
        
        public string PurgeJob_CreateRequest(string optionalPurgeId, string name, string description, string workOrderItemUri, string auditLocationItemUri, bool isRecurisve, int priority)
        {
            return base.Channel.PurgeJob_CreateRequest(optionalPurgeId, name, description, workOrderItemUri, auditLocationItemUri, isRecurisve, priority);
        }
        
        public System.Threading.Tasks.Task<string> PurgeJob_CreateRequestAsync(string optionalPurgeId, string name, string description, string workOrderItemUri, string auditLocationItemUri, bool isRecurisve, int priority)
        {
            return base.Channel.PurgeJob_CreateRequestAsync(optionalPurgeId, name, description, workOrderItemUri, auditLocationItemUri, isRecurisve, priority);
        }
        
        public void PurgeJob_AddItemsToRequest(string requestId, System.Collections.Generic.List<string> uris)
        {
            base.Channel.PurgeJob_AddItemsToRequest(requestId, uris);
        }
        
        public System.Threading.Tasks.Task PurgeJob_AddItemsToRequestAsync(string requestId, System.Collections.Generic.List<string> uris)
        {
            return base.Channel.PurgeJob_AddItemsToRequestAsync(requestId, uris);
        }
        
        public Nornenia.Unify.Common.SearchResult SearchFreeText(Nornenia.Unify.Common.Search.SearchQuery query)
        {
            return base.Channel.SearchFreeText(query);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.SearchResult> SearchFreeTextAsync(Nornenia.Unify.Common.Search.SearchQuery query)
        {
            return base.Channel.SearchFreeTextAsync(query);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.Search.ResultBuckets> SearchTermsAggregation(Nornenia.Unify.Common.Search.SearchQuery query, System.Collections.Generic.List<Nornenia.Unify.Common.Search.NamedField> fields)
        {
            return base.Channel.SearchTermsAggregation(query, fields);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Search.ResultBuckets>> SearchTermsAggregationAsync(Nornenia.Unify.Common.Search.SearchQuery query, System.Collections.Generic.List<Nornenia.Unify.Common.Search.NamedField> fields)
        {
            return base.Channel.SearchTermsAggregationAsync(query, fields);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> SearchFreeTextLevel(Nornenia.Unify.Common.Search.SearchQuery query, int level)
        {
            return base.Channel.SearchFreeTextLevel(query, level);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> SearchFreeTextLevelAsync(Nornenia.Unify.Common.Search.SearchQuery query, int level)
        {
            return base.Channel.SearchFreeTextLevelAsync(query, level);
        }
        
        public int SearchRequestReIndex(bool clearFulltextTables, System.Collections.Generic.List<int> hierarchyIds)
        {
            return base.Channel.SearchRequestReIndex(clearFulltextTables, hierarchyIds);
        }
        
        public System.Threading.Tasks.Task<int> SearchRequestReIndexAsync(bool clearFulltextTables, System.Collections.Generic.List<int> hierarchyIds)
        {
            return base.Channel.SearchRequestReIndexAsync(clearFulltextTables, hierarchyIds);
        }
        
        public bool Ping()
        {
            return base.Channel.Ping();
        }
        
        public System.Threading.Tasks.Task<bool> PingAsync()
        {
            return base.Channel.PingAsync();
        }
        
        public string WhoAmI()
        {
            return base.Channel.WhoAmI();
        }
        
        public System.Threading.Tasks.Task<string> WhoAmIAsync()
        {
            return base.Channel.WhoAmIAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cyroRel.API.UnifyWcfService.ServiceVersionCheckResponse cyroRel.API.UnifyWcfService.IUnifyWcf.ServiceVersionCheck(cyroRel.API.UnifyWcfService.ServiceVersionCheckRequest request)
        {
            return base.Channel.ServiceVersionCheck(request);
        }
        
        public bool ServiceVersionCheck(Nornenia.Unify.Common.ServiceVersion clientVersion, out Nornenia.Unify.Common.ServiceVersion serverVersion)
        {
            ServiceVersionCheckRequest inValue = new ServiceVersionCheckRequest();
            inValue.clientVersion = clientVersion;
            ServiceVersionCheckResponse retVal = ((cyroRel.API.UnifyWcfService.IUnifyWcf)(this)).ServiceVersionCheck(inValue);
            serverVersion = retVal.serverVersion;
            return retVal.ServiceVersionCheckResult;
        }
        
        public System.Threading.Tasks.Task<cyroRel.API.UnifyWcfService.ServiceVersionCheckResponse> ServiceVersionCheckAsync(cyroRel.API.UnifyWcfService.ServiceVersionCheckRequest request)
        {
            return base.Channel.ServiceVersionCheckAsync(request);
        }
        
        public Nornenia.Unify.Common.InitProviderResult Bundle_InitProvider(bool slim)
        {
            return base.Channel.Bundle_InitProvider(slim);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.InitProviderResult> Bundle_InitProviderAsync(bool slim)
        {
            return base.Channel.Bundle_InitProviderAsync(slim);
        }
        
        public string GetBreadcrumb(string itemUri)
        {
            return base.Channel.GetBreadcrumb(itemUri);
        }
        
        public System.Threading.Tasks.Task<string> GetBreadcrumbAsync(string itemUri)
        {
            return base.Channel.GetBreadcrumbAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.BreadcrumbItem> GetBreadcrumbPath(string itemUri)
        {
            return base.Channel.GetBreadcrumbPath(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.BreadcrumbItem>> GetBreadcrumbPathAsync(string itemUri)
        {
            return base.Channel.GetBreadcrumbPathAsync(itemUri);
        }
        
        public Nornenia.Unify.Common.ToolTipData GetToolTipData(string itemUri)
        {
            return base.Channel.GetToolTipData(itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.ToolTipData> GetToolTipDataAsync(string itemUri)
        {
            return base.Channel.GetToolTipDataAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetFolderItemsBySiteType(Nornenia.Unify.Common.HierarchySiteType siteType)
        {
            return base.Channel.GetFolderItemsBySiteType(siteType);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetFolderItemsBySiteTypeAsync(Nornenia.Unify.Common.HierarchySiteType siteType)
        {
            return base.Channel.GetFolderItemsBySiteTypeAsync(siteType);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetFolderItemsBySiteTypeWithLinks(Nornenia.Unify.Common.HierarchySiteType siteType)
        {
            return base.Channel.GetFolderItemsBySiteTypeWithLinks(siteType);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetFolderItemsBySiteTypeWithLinksAsync(Nornenia.Unify.Common.HierarchySiteType siteType)
        {
            return base.Channel.GetFolderItemsBySiteTypeWithLinksAsync(siteType);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetTreeItemChilds(string itemUri)
        {
            return base.Channel.GetTreeItemChilds(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetTreeItemChildsAsync(string itemUri)
        {
            return base.Channel.GetTreeItemChildsAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetTreeItemChildsWithLinks(string itemUriOrLink)
        {
            return base.Channel.GetTreeItemChildsWithLinks(itemUriOrLink);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetTreeItemChildsWithLinksAsync(string itemUriOrLink)
        {
            return base.Channel.GetTreeItemChildsWithLinksAsync(itemUriOrLink);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetTreeItemsDownToItem(string itemUri)
        {
            return base.Channel.GetTreeItemsDownToItem(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetTreeItemsDownToItemAsync(string itemUri)
        {
            return base.Channel.GetTreeItemsDownToItemAsync(itemUri);
        }
        
        public System.Tuple<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>, Nornenia.Unify.Common.HierarchyDocument> GetTreeItemsDownToItemWithDocument(string path)
        {
            return base.Channel.GetTreeItemsDownToItemWithDocument(path);
        }
        
        public System.Threading.Tasks.Task<System.Tuple<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>, Nornenia.Unify.Common.HierarchyDocument>> GetTreeItemsDownToItemWithDocumentAsync(string path)
        {
            return base.Channel.GetTreeItemsDownToItemWithDocumentAsync(path);
        }
        
        public Nornenia.Unify.Common.TreeItem GetTreeItem(string itemUri)
        {
            return base.Channel.GetTreeItem(itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.TreeItem> GetTreeItemAsync(string itemUri)
        {
            return base.Channel.GetTreeItemAsync(itemUri);
        }
        
        public Nornenia.Unify.Common.TreeItem GetTreeItemWithLinks(string itemUriOrLink)
        {
            return base.Channel.GetTreeItemWithLinks(itemUriOrLink);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.TreeItem> GetTreeItemWithLinksAsync(string itemUriOrLink)
        {
            return base.Channel.GetTreeItemWithLinksAsync(itemUriOrLink);
        }
        
        public void DeleteItemDependentObjects(string itemUri)
        {
            base.Channel.DeleteItemDependentObjects(itemUri);
        }
        
        public System.Threading.Tasks.Task DeleteItemDependentObjectsAsync(string itemUri)
        {
            return base.Channel.DeleteItemDependentObjectsAsync(itemUri);
        }
        
        public Nornenia.Unify.Common.HierarchyElement GetHierarchyElement(string itemUri)
        {
            return base.Channel.GetHierarchyElement(itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.HierarchyElement> GetHierarchyElementAsync(string itemUri)
        {
            return base.Channel.GetHierarchyElementAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetHierarchyElementChilds(string itemUri)
        {
            return base.Channel.GetHierarchyElementChilds(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetHierarchyElementChildsAsync(string itemUri)
        {
            return base.Channel.GetHierarchyElementChildsAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetHierarchyElementChildsWithLinks(string itemUriOrLink)
        {
            return base.Channel.GetHierarchyElementChildsWithLinks(itemUriOrLink);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetHierarchyElementChildsWithLinksAsync(string itemUriOrLink)
        {
            return base.Channel.GetHierarchyElementChildsWithLinksAsync(itemUriOrLink);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetHierarchyElementsBySiteType(Nornenia.Unify.Common.HierarchySiteType siteType)
        {
            return base.Channel.GetHierarchyElementsBySiteType(siteType);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetHierarchyElementsBySiteTypeAsync(Nornenia.Unify.Common.HierarchySiteType siteType)
        {
            return base.Channel.GetHierarchyElementsBySiteTypeAsync(siteType);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetHierarchyElementsBySiteTypeWithLinks(Nornenia.Unify.Common.HierarchySiteType siteType)
        {
            return base.Channel.GetHierarchyElementsBySiteTypeWithLinks(siteType);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetHierarchyElementsBySiteTypeWithLinksAsync(Nornenia.Unify.Common.HierarchySiteType siteType)
        {
            return base.Channel.GetHierarchyElementsBySiteTypeWithLinksAsync(siteType);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.SiteItem> ListHierarchyAreas(Nornenia.Unify.Common.HierarchySiteType types)
        {
            return base.Channel.ListHierarchyAreas(types);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.SiteItem>> ListHierarchyAreasAsync(Nornenia.Unify.Common.HierarchySiteType types)
        {
            return base.Channel.ListHierarchyAreasAsync(types);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetRecycleBinElements()
        {
            return base.Channel.GetRecycleBinElements();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetRecycleBinElementsAsync()
        {
            return base.Channel.GetRecycleBinElementsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetRecycleBinDocuments()
        {
            return base.Channel.GetRecycleBinDocuments();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetRecycleBinDocumentsAsync()
        {
            return base.Channel.GetRecycleBinDocumentsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetRecycleBinItems()
        {
            return base.Channel.GetRecycleBinItems();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetRecycleBinItemsAsync()
        {
            return base.Channel.GetRecycleBinItemsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetFavoriteElements()
        {
            return base.Channel.GetFavoriteElements();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetFavoriteElementsAsync()
        {
            return base.Channel.GetFavoriteElementsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetFavoriteElementsWithLinks()
        {
            return base.Channel.GetFavoriteElementsWithLinks();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetFavoriteElementsWithLinksAsync()
        {
            return base.Channel.GetFavoriteElementsWithLinksAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetFavoriteDocuments()
        {
            return base.Channel.GetFavoriteDocuments();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetFavoriteDocumentsAsync()
        {
            return base.Channel.GetFavoriteDocumentsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetFavoriteItems()
        {
            return base.Channel.GetFavoriteItems();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetFavoriteItemsAsync()
        {
            return base.Channel.GetFavoriteItemsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetFavoriteItemsWithLinks()
        {
            return base.Channel.GetFavoriteItemsWithLinks();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetFavoriteItemsWithLinksAsync()
        {
            return base.Channel.GetFavoriteItemsWithLinksAsync();
        }
        
        public System.Collections.Generic.List<string> GetFavoriteItemUris()
        {
            return base.Channel.GetFavoriteItemUris();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetFavoriteItemUrisAsync()
        {
            return base.Channel.GetFavoriteItemUrisAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetDocumentVersions(string documentItemUri)
        {
            return base.Channel.GetDocumentVersions(documentItemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetDocumentVersionsAsync(string documentItemUri)
        {
            return base.Channel.GetDocumentVersionsAsync(documentItemUri);
        }
        
        public Nornenia.Unify.Common.HierarchyDocument GetDocument(string documentItemUri, bool returnDeleted)
        {
            return base.Channel.GetDocument(documentItemUri, returnDeleted);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.HierarchyDocument> GetDocumentAsync(string documentItemUri, bool returnDeleted)
        {
            return base.Channel.GetDocumentAsync(documentItemUri, returnDeleted);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetMultipleDocuments(System.Collections.Generic.List<string> itemUris, bool returnDeleted)
        {
            return base.Channel.GetMultipleDocuments(itemUris, returnDeleted);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetMultipleDocumentsAsync(System.Collections.Generic.List<string> itemUris, bool returnDeleted)
        {
            return base.Channel.GetMultipleDocumentsAsync(itemUris, returnDeleted);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetDocuments(string itemUri)
        {
            return base.Channel.GetDocuments(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetDocumentsAsync(string itemUri)
        {
            return base.Channel.GetDocumentsAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetDocumentsWithLinks(string itemUri)
        {
            return base.Channel.GetDocumentsWithLinks(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetDocumentsWithLinksAsync(string itemUri)
        {
            return base.Channel.GetDocumentsWithLinksAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetDocumentsBySearchUri(Nornenia.Unify.Common.SearchURI searchUri)
        {
            return base.Channel.GetDocumentsBySearchUri(searchUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetDocumentsBySearchUriAsync(Nornenia.Unify.Common.SearchURI searchUri)
        {
            return base.Channel.GetDocumentsBySearchUriAsync(searchUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetDocumentsBySearchQuery(Nornenia.Unify.Common.Search.SearchQuery searchQuery)
        {
            return base.Channel.GetDocumentsBySearchQuery(searchQuery);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetDocumentsBySearchQueryAsync(Nornenia.Unify.Common.Search.SearchQuery searchQuery)
        {
            return base.Channel.GetDocumentsBySearchQueryAsync(searchQuery);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfo> ListElementFormats(Nornenia.Unify.Common.ElementType type, int siteId)
        {
            return base.Channel.ListElementFormats(type, siteId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfo>> ListElementFormatsAsync(Nornenia.Unify.Common.ElementType type, int siteId)
        {
            return base.Channel.ListElementFormatsAsync(type, siteId);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfo> ListElementFormatsHierarchy(Nornenia.Unify.Common.ElementType type, int siteId, int hierarchyId)
        {
            return base.Channel.ListElementFormatsHierarchy(type, siteId, hierarchyId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfo>> ListElementFormatsHierarchyAsync(Nornenia.Unify.Common.ElementType type, int siteId, int hierarchyId)
        {
            return base.Channel.ListElementFormatsHierarchyAsync(type, siteId, hierarchyId);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfoWithCount> ListElementFormatsForElement(Nornenia.Unify.Common.HierarchyElement element, Nornenia.Unify.Common.ElementType type, bool listAllElementTypes)
        {
            return base.Channel.ListElementFormatsForElement(element, type, listAllElementTypes);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfoWithCount>> ListElementFormatsForElementAsync(Nornenia.Unify.Common.HierarchyElement element, Nornenia.Unify.Common.ElementType type, bool listAllElementTypes)
        {
            return base.Channel.ListElementFormatsForElementAsync(element, type, listAllElementTypes);
        }
        
        public Nornenia.Unify.Common.ElementFormat GetElementFormat(int ownerFormatId)
        {
            return base.Channel.GetElementFormat(ownerFormatId);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.ElementFormat> GetElementFormatAsync(int ownerFormatId)
        {
            return base.Channel.GetElementFormatAsync(ownerFormatId);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.MailFieldViewSettings> GetMailFieldViewSettings()
        {
            return base.Channel.GetMailFieldViewSettings();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.MailFieldViewSettings>> GetMailFieldViewSettingsAsync()
        {
            return base.Channel.GetMailFieldViewSettingsAsync();
        }
        
        public Nornenia.Unify.Common.ElementFormat GetElementFormatByItemUri(string itemURI)
        {
            return base.Channel.GetElementFormatByItemUri(itemURI);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.ElementFormat> GetElementFormatByItemUriAsync(string itemURI)
        {
            return base.Channel.GetElementFormatByItemUriAsync(itemURI);
        }
        
        public Nornenia.Unify.Common.ElementFormat GetElementFormatOwnerDefined(int formatId)
        {
            return base.Channel.GetElementFormatOwnerDefined(formatId);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.ElementFormat> GetElementFormatOwnerDefinedAsync(int formatId)
        {
            return base.Channel.GetElementFormatOwnerDefinedAsync(formatId);
        }
        
        public Nornenia.Unify.Common.ElementFormat GetElementFormatUserDefined(int ownerFormatId)
        {
            return base.Channel.GetElementFormatUserDefined(ownerFormatId);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.ElementFormat> GetElementFormatUserDefinedAsync(int ownerFormatId)
        {
            return base.Channel.GetElementFormatUserDefinedAsync(ownerFormatId);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormat> GetElementFormatsForCurrentUser()
        {
            return base.Channel.GetElementFormatsForCurrentUser();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormat>> GetElementFormatsForCurrentUserAsync()
        {
            return base.Channel.GetElementFormatsForCurrentUserAsync();
        }
        
        public int CreateElementFormat(Nornenia.Unify.Common.ElementFormat elementFormat)
        {
            return base.Channel.CreateElementFormat(elementFormat);
        }
        
        public System.Threading.Tasks.Task<int> CreateElementFormatAsync(Nornenia.Unify.Common.ElementFormat elementFormat)
        {
            return base.Channel.CreateElementFormatAsync(elementFormat);
        }
        
        public int DeleteElementFormat(int elementFormatId)
        {
            return base.Channel.DeleteElementFormat(elementFormatId);
        }
        
        public System.Threading.Tasks.Task<int> DeleteElementFormatAsync(int elementFormatId)
        {
            return base.Channel.DeleteElementFormatAsync(elementFormatId);
        }
        
        public int ModifyDeleteElementFormatUser(int formatId, Nornenia.Unify.Common.ElementFormat format)
        {
            return base.Channel.ModifyDeleteElementFormatUser(formatId, format);
        }
        
        public System.Threading.Tasks.Task<int> ModifyDeleteElementFormatUserAsync(int formatId, Nornenia.Unify.Common.ElementFormat format)
        {
            return base.Channel.ModifyDeleteElementFormatUserAsync(formatId, format);
        }
        
        public int ModifyElementFormatOwner(int formatId, Nornenia.Unify.Common.ElementFormat format, bool clearUserFormats)
        {
            return base.Channel.ModifyElementFormatOwner(formatId, format, clearUserFormats);
        }
        
        public System.Threading.Tasks.Task<int> ModifyElementFormatOwnerAsync(int formatId, Nornenia.Unify.Common.ElementFormat format, bool clearUserFormats)
        {
            return base.Channel.ModifyElementFormatOwnerAsync(formatId, format, clearUserFormats);
        }
        
        public bool ModifyElementFormat(Nornenia.Unify.Common.ElementFormat format)
        {
            return base.Channel.ModifyElementFormat(format);
        }
        
        public System.Threading.Tasks.Task<bool> ModifyElementFormatAsync(Nornenia.Unify.Common.ElementFormat format)
        {
            return base.Channel.ModifyElementFormatAsync(format);
        }
        
        public System.Collections.Generic.List<int> ApplyElementFormat(Nornenia.Unify.Common.HierarchyElement element, Nornenia.Unify.Common.ElementFormatScope scope, Nornenia.Unify.Common.ElementFormatInfo formatInfo)
        {
            return base.Channel.ApplyElementFormat(element, scope, formatInfo);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<int>> ApplyElementFormatAsync(Nornenia.Unify.Common.HierarchyElement element, Nornenia.Unify.Common.ElementFormatScope scope, Nornenia.Unify.Common.ElementFormatInfo formatInfo)
        {
            return base.Channel.ApplyElementFormatAsync(element, scope, formatInfo);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ElementWithShareInfo> GetSharedElements()
        {
            return base.Channel.GetSharedElements();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementWithShareInfo>> GetSharedElementsAsync()
        {
            return base.Channel.GetSharedElementsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.DocumentWithShareInfo> GetSharedDocuments()
        {
            return base.Channel.GetSharedDocuments();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.DocumentWithShareInfo>> GetSharedDocumentsAsync()
        {
            return base.Channel.GetSharedDocumentsAsync();
        }
        
        public System.Tuple<System.Collections.Generic.List<Nornenia.Unify.Common.ElementShareInfo>, System.Collections.Generic.List<Nornenia.Unify.Common.DocumentShareInfo>> GetShareInfos()
        {
            return base.Channel.GetShareInfos();
        }
        
        public System.Threading.Tasks.Task<System.Tuple<System.Collections.Generic.List<Nornenia.Unify.Common.ElementShareInfo>, System.Collections.Generic.List<Nornenia.Unify.Common.DocumentShareInfo>>> GetShareInfosAsync()
        {
            return base.Channel.GetShareInfosAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ElementShareInfo> GetShareInfosElements()
        {
            return base.Channel.GetShareInfosElements();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementShareInfo>> GetShareInfosElementsAsync()
        {
            return base.Channel.GetShareInfosElementsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.DocumentShareInfo> GetShareInfosDocuments()
        {
            return base.Channel.GetShareInfosDocuments();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.DocumentShareInfo>> GetShareInfosDocumentsAsync()
        {
            return base.Channel.GetShareInfosDocumentsAsync();
        }
        
        public string ShareElement(Nornenia.Unify.Common.ElementShareInfo shareInfo, bool disableMailNotification)
        {
            return base.Channel.ShareElement(shareInfo, disableMailNotification);
        }
        
        public System.Threading.Tasks.Task<string> ShareElementAsync(Nornenia.Unify.Common.ElementShareInfo shareInfo, bool disableMailNotification)
        {
            return base.Channel.ShareElementAsync(shareInfo, disableMailNotification);
        }
        
        public string ShareDocument(Nornenia.Unify.Common.DocumentShareInfo shareInfo, bool disableMailNotification)
        {
            return base.Channel.ShareDocument(shareInfo, disableMailNotification);
        }
        
        public System.Threading.Tasks.Task<string> ShareDocumentAsync(Nornenia.Unify.Common.DocumentShareInfo shareInfo, bool disableMailNotification)
        {
            return base.Channel.ShareDocumentAsync(shareInfo, disableMailNotification);
        }
        
        public bool ShareRemove(string shareUri)
        {
            return base.Channel.ShareRemove(shareUri);
        }
        
        public System.Threading.Tasks.Task<bool> ShareRemoveAsync(string shareUri)
        {
            return base.Channel.ShareRemoveAsync(shareUri);
        }
        
        public void SetServerSettings(Nornenia.Unify.Common.UnifyUserData settings)
        {
            base.Channel.SetServerSettings(settings);
        }
        
        public System.Threading.Tasks.Task SetServerSettingsAsync(Nornenia.Unify.Common.UnifyUserData settings)
        {
            return base.Channel.SetServerSettingsAsync(settings);
        }
        
        public Nornenia.Unify.Common.UnifyUserData GetServerSettings()
        {
            return base.Channel.GetServerSettings();
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.UnifyUserData> GetServerSettingsAsync()
        {
            return base.Channel.GetServerSettingsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormat> GetElementFormats(System.Collections.Generic.List<int> formatIds)
        {
            return base.Channel.GetElementFormats(formatIds);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormat>> GetElementFormatsAsync(System.Collections.Generic.List<int> formatIds)
        {
            return base.Channel.GetElementFormatsAsync(formatIds);
        }
        
        public void DeleteReminder(int reminderID, bool deleteDependentObjects)
        {
            base.Channel.DeleteReminder(reminderID, deleteDependentObjects);
        }
        
        public System.Threading.Tasks.Task DeleteReminderAsync(int reminderID, bool deleteDependentObjects)
        {
            return base.Channel.DeleteReminderAsync(reminderID, deleteDependentObjects);
        }
        
        public int CreateUpdateReminder(Nornenia.Unify.Common.Reminder toCreateUpdate)
        {
            return base.Channel.CreateUpdateReminder(toCreateUpdate);
        }
        
        public System.Threading.Tasks.Task<int> CreateUpdateReminderAsync(Nornenia.Unify.Common.Reminder toCreateUpdate)
        {
            return base.Channel.CreateUpdateReminderAsync(toCreateUpdate);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.Reminder> GetReminders(System.Nullable<int> creatorId, System.Nullable<int> recipientUserId, System.Nullable<int> recipientGroupId, System.Nullable<System.DateTime> reminderDateFrom, string itemURI, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter)
        {
            return base.Channel.GetReminders(creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemURI, itemIncludeSubtree, fillOptions, filter);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Reminder>> GetRemindersAsync(System.Nullable<int> creatorId, System.Nullable<int> recipientUserId, System.Nullable<int> recipientGroupId, System.Nullable<System.DateTime> reminderDateFrom, string itemURI, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter)
        {
            return base.Channel.GetRemindersAsync(creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemURI, itemIncludeSubtree, fillOptions, filter);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.Reminder> GetRemindersMultiItemUri(System.Collections.Generic.List<string> itemURIs, System.Nullable<int> creatorId, System.Nullable<int> recipientUserId, System.Nullable<int> recipientGroupId, System.Nullable<System.DateTime> reminderDateFrom, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter)
        {
            return base.Channel.GetRemindersMultiItemUri(itemURIs, creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemIncludeSubtree, fillOptions, filter);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Reminder>> GetRemindersMultiItemUriAsync(System.Collections.Generic.List<string> itemURIs, System.Nullable<int> creatorId, System.Nullable<int> recipientUserId, System.Nullable<int> recipientGroupId, System.Nullable<System.DateTime> reminderDateFrom, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter)
        {
            return base.Channel.GetRemindersMultiItemUriAsync(itemURIs, creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemIncludeSubtree, fillOptions, filter);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.Reminder> GetRemindersActiveForItemUri(string itemUri, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter)
        {
            return base.Channel.GetRemindersActiveForItemUri(itemUri, fillOptions, filter);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Reminder>> GetRemindersActiveForItemUriAsync(string itemUri, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter)
        {
            return base.Channel.GetRemindersActiveForItemUriAsync(itemUri, fillOptions, filter);
        }
        
        public int GetRemindersCount(System.Nullable<int> creatorId, System.Nullable<int> recipientUserId, System.Nullable<int> recipientGroupId, System.Nullable<System.DateTime> reminderDateFrom, string itemURI, bool itemIncludeSubtree)
        {
            return base.Channel.GetRemindersCount(creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemURI, itemIncludeSubtree);
        }
        
        public System.Threading.Tasks.Task<int> GetRemindersCountAsync(System.Nullable<int> creatorId, System.Nullable<int> recipientUserId, System.Nullable<int> recipientGroupId, System.Nullable<System.DateTime> reminderDateFrom, string itemURI, bool itemIncludeSubtree)
        {
            return base.Channel.GetRemindersCountAsync(creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemURI, itemIncludeSubtree);
        }
        
        public System.Guid CreateNotificationMessageRecipientsById(Nornenia.Unify.Common.NotificationMessage message)
        {
            return base.Channel.CreateNotificationMessageRecipientsById(message);
        }
        
        public System.Threading.Tasks.Task<System.Guid> CreateNotificationMessageRecipientsByIdAsync(Nornenia.Unify.Common.NotificationMessage message)
        {
            return base.Channel.CreateNotificationMessageRecipientsByIdAsync(message);
        }
        
        public void DeleteNotificationMessage(System.Guid notificationMessageGuid)
        {
            base.Channel.DeleteNotificationMessage(notificationMessageGuid);
        }
        
        public System.Threading.Tasks.Task DeleteNotificationMessageAsync(System.Guid notificationMessageGuid)
        {
            return base.Channel.DeleteNotificationMessageAsync(notificationMessageGuid);
        }
        
        public System.Guid CreateReminderNotificationMessage(Nornenia.Unify.Common.Reminder followupEntry)
        {
            return base.Channel.CreateReminderNotificationMessage(followupEntry);
        }
        
        public System.Threading.Tasks.Task<System.Guid> CreateReminderNotificationMessageAsync(Nornenia.Unify.Common.Reminder followupEntry)
        {
            return base.Channel.CreateReminderNotificationMessageAsync(followupEntry);
        }
        
        public Nornenia.Unify.Common.SearchResult DoFulltextSearch_2(System.Collections.Generic.List<Nornenia.Unify.Common.SearchParameter> searchParams, int page, int pageSize, Nornenia.Unify.Common.SearchURI searchUri)
        {
            return base.Channel.DoFulltextSearch_2(searchParams, page, pageSize, searchUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.SearchResult> DoFulltextSearch_2Async(System.Collections.Generic.List<Nornenia.Unify.Common.SearchParameter> searchParams, int page, int pageSize, Nornenia.Unify.Common.SearchURI searchUri)
        {
            return base.Channel.DoFulltextSearch_2Async(searchParams, page, pageSize, searchUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.SearchSuggestion> DoFulltextDidYouMeanSearch(string searchTerm)
        {
            return base.Channel.DoFulltextDidYouMeanSearch(searchTerm);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.SearchSuggestion>> DoFulltextDidYouMeanSearchAsync(string searchTerm)
        {
            return base.Channel.DoFulltextDidYouMeanSearchAsync(searchTerm);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.SearchSuggestion> DoFulltextSearchAsYouType(Nornenia.Unify.Common.SearchURI searchURI, System.Collections.Generic.List<Nornenia.Unify.Common.SearchParameter> searchParams)
        {
            return base.Channel.DoFulltextSearchAsYouType(searchURI, searchParams);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.SearchSuggestion>> DoFulltextSearchAsYouTypeAsync(Nornenia.Unify.Common.SearchURI searchURI, System.Collections.Generic.List<Nornenia.Unify.Common.SearchParameter> searchParams)
        {
            return base.Channel.DoFulltextSearchAsYouTypeAsync(searchURI, searchParams);
        }
        
        public Nornenia.Unify.Common.SearchResult DoFTSearchWithOntologyRefine(string term, System.Collections.Generic.List<Nornenia.Unify.Common.SearchParameter> searchParams, int pageIndex, System.Nullable<Nornenia.Unify.Common.HierarchySiteType> siteType, string sortFieldName, string sortOrder, bool searchInMultipleContents)
        {
            return base.Channel.DoFTSearchWithOntologyRefine(term, searchParams, pageIndex, siteType, sortFieldName, sortOrder, searchInMultipleContents);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.SearchResult> DoFTSearchWithOntologyRefineAsync(string term, System.Collections.Generic.List<Nornenia.Unify.Common.SearchParameter> searchParams, int pageIndex, System.Nullable<Nornenia.Unify.Common.HierarchySiteType> siteType, string sortFieldName, string sortOrder, bool searchInMultipleContents)
        {
            return base.Channel.DoFTSearchWithOntologyRefineAsync(term, searchParams, pageIndex, siteType, sortFieldName, sortOrder, searchInMultipleContents);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.SearchSuggestion> OntologySearch(Nornenia.Unify.Common.SearchURI searchURI, System.Collections.Generic.List<Nornenia.Unify.Common.SearchParameter> searchParams)
        {
            return base.Channel.OntologySearch(searchURI, searchParams);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.SearchSuggestion>> OntologySearchAsync(Nornenia.Unify.Common.SearchURI searchURI, System.Collections.Generic.List<Nornenia.Unify.Common.SearchParameter> searchParams)
        {
            return base.Channel.OntologySearchAsync(searchURI, searchParams);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.SearchContextorResult> ContextorSearch(string term, System.Collections.Generic.List<Nornenia.Unify.Common.SearchParameter> searchParams, System.Collections.Generic.List<Nornenia.Unify.Common.ContextorPropertyDescriptor> propertyNames, int pageSize, System.Nullable<Nornenia.Unify.Common.HierarchySiteType> siteType, int maxResults)
        {
            return base.Channel.ContextorSearch(term, searchParams, propertyNames, pageSize, siteType, maxResults);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.SearchContextorResult>> ContextorSearchAsync(string term, System.Collections.Generic.List<Nornenia.Unify.Common.SearchParameter> searchParams, System.Collections.Generic.List<Nornenia.Unify.Common.ContextorPropertyDescriptor> propertyNames, int pageSize, System.Nullable<Nornenia.Unify.Common.HierarchySiteType> siteType, int maxResults)
        {
            return base.Channel.ContextorSearchAsync(term, searchParams, propertyNames, pageSize, siteType, maxResults);
        }
        
        public Nornenia.Unify.Common.SearchResult HashSearch(string unqiueHash, string versionIndependentHash, bool excludeUniqueHash, int page, int pageSize, Nornenia.Unify.Common.HierarchySiteType siteType)
        {
            return base.Channel.HashSearch(unqiueHash, versionIndependentHash, excludeUniqueHash, page, pageSize, siteType);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.SearchResult> HashSearchAsync(string unqiueHash, string versionIndependentHash, bool excludeUniqueHash, int page, int pageSize, Nornenia.Unify.Common.HierarchySiteType siteType)
        {
            return base.Channel.HashSearchAsync(unqiueHash, versionIndependentHash, excludeUniqueHash, page, pageSize, siteType);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ContextorResult> GetCategoryContextors(Nornenia.Unify.Common.SearchURI searchURI)
        {
            return base.Channel.GetCategoryContextors(searchURI);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ContextorResult>> GetCategoryContextorsAsync(Nornenia.Unify.Common.SearchURI searchURI)
        {
            return base.Channel.GetCategoryContextorsAsync(searchURI);
        }
        
        public Nornenia.Unify.Common.ContextorResult GetCategoryContextor(Nornenia.Unify.Common.SearchURI searchURI, string fieldName, System.Nullable<Nornenia.Unify.Common.ValueType> valueType)
        {
            return base.Channel.GetCategoryContextor(searchURI, fieldName, valueType);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.ContextorResult> GetCategoryContextorAsync(Nornenia.Unify.Common.SearchURI searchURI, string fieldName, System.Nullable<Nornenia.Unify.Common.ValueType> valueType)
        {
            return base.Channel.GetCategoryContextorAsync(searchURI, fieldName, valueType);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.FormField> GetFormFields()
        {
            return base.Channel.GetFormFields();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.FormField>> GetFormFieldsAsync()
        {
            return base.Channel.GetFormFieldsAsync();
        }
        
        public Nornenia.Unify.Common.SearchForm GetSearchForm(int searchFormId)
        {
            return base.Channel.GetSearchForm(searchFormId);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.SearchForm> GetSearchFormAsync(int searchFormId)
        {
            return base.Channel.GetSearchFormAsync(searchFormId);
        }
        
        public System.Collections.Generic.List<int> GetElementFormatFilter(Nornenia.Unify.Common.SearchURI searchUri)
        {
            return base.Channel.GetElementFormatFilter(searchUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<int>> GetElementFormatFilterAsync(Nornenia.Unify.Common.SearchURI searchUri)
        {
            return base.Channel.GetElementFormatFilterAsync(searchUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.SearchContextorField> GetContextors()
        {
            return base.Channel.GetContextors();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.SearchContextorField>> GetContextorsAsync()
        {
            return base.Channel.GetContextorsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.RecentSearchItem> GetRecentSearchTerms(int count)
        {
            return base.Channel.GetRecentSearchTerms(count);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.RecentSearchItem>> GetRecentSearchTermsAsync(int count)
        {
            return base.Channel.GetRecentSearchTermsAsync(count);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.FavoriteSearchItem> GetFavoriteSearchTerms(System.Nullable<int> count)
        {
            return base.Channel.GetFavoriteSearchTerms(count);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.FavoriteSearchItem>> GetFavoriteSearchTermsAsync(System.Nullable<int> count)
        {
            return base.Channel.GetFavoriteSearchTermsAsync(count);
        }
        
        public void SaveSearchTermAsRecent(string term)
        {
            base.Channel.SaveSearchTermAsRecent(term);
        }
        
        public System.Threading.Tasks.Task SaveSearchTermAsRecentAsync(string term)
        {
            return base.Channel.SaveSearchTermAsRecentAsync(term);
        }
        
        public void SaveSearchTermAsFavorite(string term, string name)
        {
            base.Channel.SaveSearchTermAsFavorite(term, name);
        }
        
        public System.Threading.Tasks.Task SaveSearchTermAsFavoriteAsync(string term, string name)
        {
            return base.Channel.SaveSearchTermAsFavoriteAsync(term, name);
        }
        
        public void RemoveSearchTermFromFavorites(int linkId)
        {
            base.Channel.RemoveSearchTermFromFavorites(linkId);
        }
        
        public System.Threading.Tasks.Task RemoveSearchTermFromFavoritesAsync(int linkId)
        {
            return base.Channel.RemoveSearchTermFromFavoritesAsync(linkId);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.SearchFormInfo> ListSearchFormInfos()
        {
            return base.Channel.ListSearchFormInfos();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.SearchFormInfo>> ListSearchFormInfosAsync()
        {
            return base.Channel.ListSearchFormInfosAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetFolderItems(string itemUri)
        {
            return base.Channel.GetFolderItems(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetFolderItemsAsync(string itemUri)
        {
            return base.Channel.GetFolderItemsAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetFolderItemsWithLinks(string itemUriOrLink)
        {
            return base.Channel.GetFolderItemsWithLinks(itemUriOrLink);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetFolderItemsWithLinksAsync(string itemUriOrLink)
        {
            return base.Channel.GetFolderItemsWithLinksAsync(itemUriOrLink);
        }
        
        public Nornenia.Unify.Common.TreeItem GetFolderItem(string itemUri)
        {
            return base.Channel.GetFolderItem(itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.TreeItem> GetFolderItemAsync(string itemUri)
        {
            return base.Channel.GetFolderItemAsync(itemUri);
        }
        
        public Nornenia.Unify.Common.TreeItem GetFolderItemWithLinks(string itemUriOrLink)
        {
            return base.Channel.GetFolderItemWithLinks(itemUriOrLink);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.TreeItem> GetFolderItemWithLinksAsync(string itemUriOrLink)
        {
            return base.Channel.GetFolderItemWithLinksAsync(itemUriOrLink);
        }
        
        public System.Collections.Generic.List<PluginInfo> GetPluginInfos()
        {
            return base.Channel.GetPluginInfos();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<PluginInfo>> GetPluginInfosAsync()
        {
            return base.Channel.GetPluginInfosAsync();
        }
        
        public System.Collections.Generic.List<PluginInfo> GetPluginInfosForVersion(string fileVersion)
        {
            return base.Channel.GetPluginInfosForVersion(fileVersion);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<PluginInfo>> GetPluginInfosForVersionAsync(string fileVersion)
        {
            return base.Channel.GetPluginInfosForVersionAsync(fileVersion);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetSharedTreeItems()
        {
            return base.Channel.GetSharedTreeItems();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetSharedTreeItemsAsync()
        {
            return base.Channel.GetSharedTreeItemsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetSharedTreeItemsWithLinks()
        {
            return base.Channel.GetSharedTreeItemsWithLinks();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetSharedTreeItemsWithLinksAsync()
        {
            return base.Channel.GetSharedTreeItemsWithLinksAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetSharedHierarchyDocuments()
        {
            return base.Channel.GetSharedHierarchyDocuments();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetSharedHierarchyDocumentsAsync()
        {
            return base.Channel.GetSharedHierarchyDocumentsAsync();
        }
        
        public System.Collections.Generic.List<string> GetSearchAdDomains()
        {
            return base.Channel.GetSearchAdDomains();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetSearchAdDomainsAsync()
        {
            return base.Channel.GetSearchAdDomainsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetBasketDocuments()
        {
            return base.Channel.GetBasketDocuments();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetBasketDocumentsAsync()
        {
            return base.Channel.GetBasketDocumentsAsync();
        }
        
        public bool ClearBasket()
        {
            return base.Channel.ClearBasket();
        }
        
        public System.Threading.Tasks.Task<bool> ClearBasketAsync()
        {
            return base.Channel.ClearBasketAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.RecentHierarchyItem> GetRecentFolders()
        {
            return base.Channel.GetRecentFolders();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.RecentHierarchyItem>> GetRecentFoldersAsync()
        {
            return base.Channel.GetRecentFoldersAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.RecentHierarchyItem> GetRecentFoldersWithLinks()
        {
            return base.Channel.GetRecentFoldersWithLinks();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.RecentHierarchyItem>> GetRecentFoldersWithLinksAsync()
        {
            return base.Channel.GetRecentFoldersWithLinksAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.MailBoxDocument> GetMailBoxDocuments(string itemUri)
        {
            return base.Channel.GetMailBoxDocuments(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.MailBoxDocument>> GetMailBoxDocumentsAsync(string itemUri)
        {
            return base.Channel.GetMailBoxDocumentsAsync(itemUri);
        }
        
        public Nornenia.Unify.Common.MailBoxDocument GetMailBoxDocument(string itemUri)
        {
            return base.Channel.GetMailBoxDocument(itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.MailBoxDocument> GetMailBoxDocumentAsync(string itemUri)
        {
            return base.Channel.GetMailBoxDocumentAsync(itemUri);
        }
        
        public string CheckMySite()
        {
            return base.Channel.CheckMySite();
        }
        
        public System.Threading.Tasks.Task<string> CheckMySiteAsync()
        {
            return base.Channel.CheckMySiteAsync();
        }
        
        public bool IsSiteAdmin(string itemUri)
        {
            return base.Channel.IsSiteAdmin(itemUri);
        }
        
        public System.Threading.Tasks.Task<bool> IsSiteAdminAsync(string itemUri)
        {
            return base.Channel.IsSiteAdminAsync(itemUri);
        }
        
        public System.Collections.Generic.List<string> ListAdministrableSites()
        {
            return base.Channel.ListAdministrableSites();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> ListAdministrableSitesAsync()
        {
            return base.Channel.ListAdministrableSitesAsync();
        }
        
        public DocumentLockInfos DocumentListLocks()
        {
            return base.Channel.DocumentListLocks();
        }
        
        public System.Threading.Tasks.Task<DocumentLockInfos> DocumentListLocksAsync()
        {
            return base.Channel.DocumentListLocksAsync();
        }
        
        public DocumentLockInfos DocumentListLocksWithLinks()
        {
            return base.Channel.DocumentListLocksWithLinks();
        }
        
        public System.Threading.Tasks.Task<DocumentLockInfos> DocumentListLocksWithLinksAsync()
        {
            return base.Channel.DocumentListLocksWithLinksAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetRelatedDocuments(string hash)
        {
            return base.Channel.GetRelatedDocuments(hash);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetRelatedDocumentsAsync(string hash)
        {
            return base.Channel.GetRelatedDocumentsAsync(hash);
        }
        
        public string GetWebDavHttpPath(string itemUri)
        {
            return base.Channel.GetWebDavHttpPath(itemUri);
        }
        
        public System.Threading.Tasks.Task<string> GetWebDavHttpPathAsync(string itemUri)
        {
            return base.Channel.GetWebDavHttpPathAsync(itemUri);
        }
        
        public string GetWebDavUNCPath(string itemUri)
        {
            return base.Channel.GetWebDavUNCPath(itemUri);
        }
        
        public System.Threading.Tasks.Task<string> GetWebDavUNCPathAsync(string itemUri)
        {
            return base.Channel.GetWebDavUNCPathAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> Attribute_GetAll(string itemUri)
        {
            return base.Channel.Attribute_GetAll(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue>> Attribute_GetAllAsync(string itemUri)
        {
            return base.Channel.Attribute_GetAllAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> Attribute_GetMultiple(string itemUri, System.Collections.Generic.List<string> names)
        {
            return base.Channel.Attribute_GetMultiple(itemUri, names);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue>> Attribute_GetMultipleAsync(string itemUri, System.Collections.Generic.List<string> names)
        {
            return base.Channel.Attribute_GetMultipleAsync(itemUri, names);
        }
        
        public Nornenia.Unify.CommonItemURI.NameValue Attribute_GetSpecific(string itemUri, string name)
        {
            return base.Channel.Attribute_GetSpecific(itemUri, name);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.CommonItemURI.NameValue> Attribute_GetSpecificAsync(string itemUri, string name)
        {
            return base.Channel.Attribute_GetSpecificAsync(itemUri, name);
        }
        
        public bool Attribute_SetMultiple(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> nameValues)
        {
            return base.Channel.Attribute_SetMultiple(itemUri, nameValues);
        }
        
        public System.Threading.Tasks.Task<bool> Attribute_SetMultipleAsync(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> nameValues)
        {
            return base.Channel.Attribute_SetMultipleAsync(itemUri, nameValues);
        }
        
        public bool Attribute_SetSpecific(string itemUri, Nornenia.Unify.CommonItemURI.NameValue nameValue)
        {
            return base.Channel.Attribute_SetSpecific(itemUri, nameValue);
        }
        
        public System.Threading.Tasks.Task<bool> Attribute_SetSpecificAsync(string itemUri, Nornenia.Unify.CommonItemURI.NameValue nameValue)
        {
            return base.Channel.Attribute_SetSpecificAsync(itemUri, nameValue);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> Attribute_GetAllType(string itemUri)
        {
            return base.Channel.Attribute_GetAllType(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType>> Attribute_GetAllTypeAsync(string itemUri)
        {
            return base.Channel.Attribute_GetAllTypeAsync(itemUri);
        }
    }
}
