namespace cyroRel.API.Service
{
    using System.Collections.Generic;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class NorneniaWCFClient : System.ServiceModel.ClientBase<INorneniaWCF>, INorneniaWCF
    {
        
        public NorneniaWCFClient()
        {
        }
        
        public NorneniaWCFClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public NorneniaWCFClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public NorneniaWCFClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public NorneniaWCFClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }

        /// <inheritdoc />
        public System.Collections.Generic.Dictionary<string, int> GetFolderTemplateLimits()
        {
            return this.Channel.GetFolderTemplateLimits();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, int>> GetFolderTemplateLimitsAsync()
        {
            return this.Channel.GetFolderTemplateLimitsAsync();
        }
        
        /// <inheritdoc />
        public cyroRel.Common.FolderTemplates.FolderTemplateResult GetFolderTemplates(cyroRel.Common.FolderTemplates.FolderTemplateFilter filter)
        {
            return this.Channel.GetFolderTemplates(filter);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<cyroRel.Common.FolderTemplates.FolderTemplateResult> GetFolderTemplatesAsync(cyroRel.Common.FolderTemplates.FolderTemplateFilter filter)
        {
            return this.Channel.GetFolderTemplatesAsync(filter);
        }
        
        /// <inheritdoc />
        public cyroRel.Common.FolderTemplates.FolderTemplateResult CreateFolderTemplate(cyroRel.Common.FolderTemplates.FolderTemplate template, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack)
        {
            return this.Channel.CreateFolderTemplate(template, readBack);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<cyroRel.Common.FolderTemplates.FolderTemplateResult> CreateFolderTemplateAsync(cyroRel.Common.FolderTemplates.FolderTemplate template, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack)
        {
            return this.Channel.CreateFolderTemplateAsync(template, readBack);
        }
        
        /// <inheritdoc />
        public cyroRel.Common.FolderTemplates.FolderTemplateResult UpdateFolderTemplate(cyroRel.Common.FolderTemplates.FolderTemplate template, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack)
        {
            return this.Channel.UpdateFolderTemplate(template, readBack);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<cyroRel.Common.FolderTemplates.FolderTemplateResult> UpdateFolderTemplateAsync(cyroRel.Common.FolderTemplates.FolderTemplate template, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack)
        {
            return this.Channel.UpdateFolderTemplateAsync(template, readBack);
        }
        
        /// <inheritdoc />
        public cyroRel.Common.FolderTemplates.FolderTemplateResult DeleteFolderTemplate(System.Guid folderTemplateId, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack)
        {
            return this.Channel.DeleteFolderTemplate(folderTemplateId, readBack);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<cyroRel.Common.FolderTemplates.FolderTemplateResult> DeleteFolderTemplateAsync(System.Guid folderTemplateId, System.Nullable<cyroRel.Common.FolderTemplates.FolderTemplateReadBackSettings> readBack)
        {
            return this.Channel.DeleteFolderTemplateAsync(folderTemplateId, readBack);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<UserGroupDTO> ListUsersGroups(string pattern, SearchUserType type, int pageSize, int pageNumber)
        {
            return this.Channel.ListUsersGroups(pattern, type, pageSize, pageNumber);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<UserGroupDTO>> ListUsersGroupsAsync(string pattern, SearchUserType type, int pageSize, int pageNumber)
        {
            return this.Channel.ListUsersGroupsAsync(pattern, type, pageSize, pageNumber);
        }
        
        /// <inheritdoc />
        public int UserAdminAddMembers(PrincipalInfo group, System.Collections.Generic.List<PrincipalInfo> members)
        {
            return this.Channel.UserAdminAddMembers(group, members);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> UserAdminAddMembersAsync(PrincipalInfo group, System.Collections.Generic.List<PrincipalInfo> members)
        {
            return this.Channel.UserAdminAddMembersAsync(group, members);
        }
        
        /// <inheritdoc />
        public int UserAdminRemoveMembers(PrincipalInfo group, System.Collections.Generic.List<PrincipalInfo> members)
        {
            return this.Channel.UserAdminRemoveMembers(group, members);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> UserAdminRemoveMembersAsync(PrincipalInfo group, System.Collections.Generic.List<PrincipalInfo> members)
        {
            return this.Channel.UserAdminRemoveMembersAsync(group, members);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<UserDetails> UserAdminGetUserDetails(System.Collections.Generic.List<int> userIds)
        {
            return this.Channel.UserAdminGetUserDetails(userIds);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<UserDetails>> UserAdminGetUserDetailsAsync(System.Collections.Generic.List<int> userIds)
        {
            return this.Channel.UserAdminGetUserDetailsAsync(userIds);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<GroupDetails> UserAdminGetGroupDetails(System.Collections.Generic.List<int> groupIds)
        {
            return this.Channel.UserAdminGetGroupDetails(groupIds);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<GroupDetails>> UserAdminGetGroupDetailsAsync(System.Collections.Generic.List<int> groupIds)
        {
            return this.Channel.UserAdminGetGroupDetailsAsync(groupIds);
        }
        
        /// <inheritdoc />
        public DefaultArchiveUnitInfo GetDefaultInfo(int tenantId)
        {
            return this.Channel.GetDefaultInfo(tenantId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<DefaultArchiveUnitInfo> GetDefaultInfoAsync(int tenantId)
        {
            return this.Channel.GetDefaultInfoAsync(tenantId);
        }
        
        /// <inheritdoc />
        public bool UserIsEmailUniqueForCreate(string itemUri, string email)
        {
            return this.Channel.UserIsEmailUniqueForCreate(itemUri, email);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> UserIsEmailUniqueForCreateAsync(string itemUri, string email)
        {
            return this.Channel.UserIsEmailUniqueForCreateAsync(itemUri, email);
        }
        
        /// <inheritdoc />
        public string Fail(string exceptionType)
        {
            return this.Channel.Fail(exceptionType);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> FailAsync(string exceptionType)
        {
            return this.Channel.FailAsync(exceptionType);
        }
        
        /// <inheritdoc />
        public string WhoAmI()
        {
            return this.Channel.WhoAmI();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> WhoAmIAsync()
        {
            return this.Channel.WhoAmIAsync();
        }
        
        /// <inheritdoc />
        public UserInfo WhoAmIEx()
        {
            return this.Channel.WhoAmIEx();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<UserInfo> WhoAmIExAsync()
        {
            return this.Channel.WhoAmIExAsync();
        }
        
        /// <inheritdoc />
        public string NorneniaVersion()
        {
            return this.Channel.NorneniaVersion();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> NorneniaVersionAsync()
        {
            return this.Channel.NorneniaVersionAsync();
        }
        
        /// <inheritdoc />
        public string RepositoryModifyItem(string itemUri, System.Collections.Generic.List<NameValue> masterItemFields)
        {
            return this.Channel.RepositoryModifyItem(itemUri, masterItemFields);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> RepositoryModifyItemAsync(string itemUri, System.Collections.Generic.List<NameValue> masterItemFields)
        {
            return this.Channel.RepositoryModifyItemAsync(itemUri, masterItemFields);
        }
        
        /// <inheritdoc />
        public bool RepositoryDeleteItem(string itemUri)
        {
            return this.Channel.RepositoryDeleteItem(itemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> RepositoryDeleteItemAsync(string itemUri)
        {
            return this.Channel.RepositoryDeleteItemAsync(itemUri);
        }
        
        /// <inheritdoc />
        public string RepositoryMoveItem(string sourceItemUri, string targetItemUri, System.Collections.Generic.List<NameValue> masterItemFields)
        {
            return this.Channel.RepositoryMoveItem(sourceItemUri, targetItemUri, masterItemFields);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> RepositoryMoveItemAsync(string sourceItemUri, string targetItemUri, System.Collections.Generic.List<NameValue> masterItemFields)
        {
            return this.Channel.RepositoryMoveItemAsync(sourceItemUri, targetItemUri, masterItemFields);
        }
        
        /// <inheritdoc />
        public int RepositoryLevelCountItem(string itemUri)
        {
            return this.Channel.RepositoryLevelCountItem(itemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> RepositoryLevelCountItemAsync(string itemUri)
        {
            return this.Channel.RepositoryLevelCountItemAsync(itemUri);
        }
        
        /// <inheritdoc />
        public VerifyLevelCountResult VerifyLevelCount(string sourceFolderItemUri, int targetLevelCount)
        {
            return this.Channel.VerifyLevelCount(sourceFolderItemUri, targetLevelCount);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<VerifyLevelCountResult> VerifyLevelCountAsync(string sourceFolderItemUri, int targetLevelCount)
        {
            return this.Channel.VerifyLevelCountAsync(sourceFolderItemUri, targetLevelCount);
        }
        
        /// <inheritdoc />
        public void RepositoryLogicalDeleteItem(string itemUri)
        {
            this.Channel.RepositoryLogicalDeleteItem(itemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task RepositoryLogicalDeleteItemAsync(string itemUri)
        {
            return this.Channel.RepositoryLogicalDeleteItemAsync(itemUri);
        }
        
        /// <inheritdoc />
        public void RepositoryLogicalRestoreItem(string itemUri)
        {
            this.Channel.RepositoryLogicalRestoreItem(itemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task RepositoryLogicalRestoreItemAsync(string itemUri)
        {
            return this.Channel.RepositoryLogicalRestoreItemAsync(itemUri);
        }
        
        /// <inheritdoc />
        public string HierarchyShareItem(int hierarchyId, string shareName, string uri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, System.DateTime expiration)
        {
            return this.Channel.HierarchyShareItem(hierarchyId, shareName, uri, rights, expiration);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> HierarchyShareItemAsync(int hierarchyId, string shareName, string uri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, System.DateTime expiration)
        {
            return this.Channel.HierarchyShareItemAsync(hierarchyId, shareName, uri, rights, expiration);
        }
        
        /// <inheritdoc />
        public string HierarchyShareDocument(int hierarchyId, string shareName, string uri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, System.DateTime expiration)
        {
            return this.Channel.HierarchyShareDocument(hierarchyId, shareName, uri, rights, expiration);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> HierarchyShareDocumentAsync(int hierarchyId, string shareName, string uri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, System.DateTime expiration)
        {
            return this.Channel.HierarchyShareDocumentAsync(hierarchyId, shareName, uri, rights, expiration);
        }
        
        /// <inheritdoc />
        public bool HierarchyRemoveShare(string shareUri)
        {
            return this.Channel.HierarchyRemoveShare(shareUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> HierarchyRemoveShareAsync(string shareUri)
        {
            return this.Channel.HierarchyRemoveShareAsync(shareUri);
        }
        
        /// <inheritdoc />
        public bool IsItemOperationAllowed(string user, Nornenia.Security.FolderRights right, string itemUri, System.Collections.Generic.List<NameValue> properties)
        {
            return this.Channel.IsItemOperationAllowed(user, right, itemUri, properties);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> IsItemOperationAllowedAsync(string user, Nornenia.Security.FolderRights right, string itemUri, System.Collections.Generic.List<NameValue> properties)
        {
            return this.Channel.IsItemOperationAllowedAsync(user, right, itemUri, properties);
        }
        
        /// <inheritdoc />
        public FolderDocumentRights HierarchyFolderRights(string itemUri)
        {
            return this.Channel.HierarchyFolderRights(itemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<FolderDocumentRights> HierarchyFolderRightsAsync(string itemUri)
        {
            return this.Channel.HierarchyFolderRightsAsync(itemUri);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<ElementLink> HierarchyShareListAllowed()
        {
            return this.Channel.HierarchyShareListAllowed();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ElementLink>> HierarchyShareListAllowedAsync()
        {
            return this.Channel.HierarchyShareListAllowedAsync();
        }
        
        /// <inheritdoc />
        public void ItemClearContents(string textUri)
        {
            this.Channel.ItemClearContents(textUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task ItemClearContentsAsync(string textUri)
        {
            return this.Channel.ItemClearContentsAsync(textUri);
        }
        
        /// <inheritdoc />
        public string ItemResolveSimpleUri(string simpleItemuri, bool resolveLink)
        {
            return this.Channel.ItemResolveSimpleUri(simpleItemuri, resolveLink);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> ItemResolveSimpleUriAsync(string simpleItemuri, bool resolveLink)
        {
            return this.Channel.ItemResolveSimpleUriAsync(simpleItemuri, resolveLink);
        }
        
        /// <inheritdoc />
        public Report NotificationGetReport()
        {
            return this.Channel.NotificationGetReport();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<Report> NotificationGetReportAsync()
        {
            return this.Channel.NotificationGetReportAsync();
        }
        
        /// <inheritdoc />
        public System.Guid NotificationSendEmail(string senderName, string senderAddress, string source, System.Collections.Generic.List<string> objectIds, string recipientId, string recipientName, string recipientAddress, AddressType recipientType, string title, string body, MessageFormat format, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence, System.DateTime expiration)
        {
            return this.Channel.NotificationSendEmail(senderName, senderAddress, source, objectIds, recipientId, recipientName, recipientAddress, recipientType, title, body, format, priority, delivery, reoccurrence, expiration);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<string> objectIds, string recipientId, string recipientName, string recipientAddress, AddressType recipientType, string title, string body, MessageFormat format, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence, System.DateTime expiration)
        {
            return this.Channel.NotificationSendEmailAsync(senderName, senderAddress, source, objectIds, recipientId, recipientName, recipientAddress, recipientType, title, body, format, priority, delivery, reoccurrence, expiration);
        }
        
        /// <inheritdoc />
        public System.Guid NotificationSendEmailWithAttachment(string senderName, string senderAddress, string source, string recipients, string title, string body, System.Collections.Generic.List<string> attachments)
        {
            return this.Channel.NotificationSendEmailWithAttachment(senderName, senderAddress, source, recipients, title, body, attachments);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailWithAttachmentAsync(string senderName, string senderAddress, string source, string recipients, string title, string body, System.Collections.Generic.List<string> attachments)
        {
            return this.Channel.NotificationSendEmailWithAttachmentAsync(senderName, senderAddress, source, recipients, title, body, attachments);
        }
        
        /// <inheritdoc />
        public System.Guid NotificationSendEmailWithAttachmentDocument(string senderName, string senderAddress, string source, string recipients, string title, string body, System.Collections.Generic.List<string> textItemUris, bool sendPdfExtension)
        {
            return this.Channel.NotificationSendEmailWithAttachmentDocument(senderName, senderAddress, source, recipients, title, body, textItemUris, sendPdfExtension);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailWithAttachmentDocumentAsync(string senderName, string senderAddress, string source, string recipients, string title, string body, System.Collections.Generic.List<string> textItemUris, bool sendPdfExtension)
        {
            return this.Channel.NotificationSendEmailWithAttachmentDocumentAsync(senderName, senderAddress, source, recipients, title, body, textItemUris, sendPdfExtension);
        }
        
        /// <inheritdoc />
        public System.Guid NotificationSendEmailAsHtml(string senderName, string senderAddress, string source, string recipientId, string recipientName, string recipientAddress, string title, string body, Priority priority, System.DateTime delivery)
        {
            return this.Channel.NotificationSendEmailAsHtml(senderName, senderAddress, source, recipientId, recipientName, recipientAddress, title, body, priority, delivery);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailAsHtmlAsync(string senderName, string senderAddress, string source, string recipientId, string recipientName, string recipientAddress, string title, string body, Priority priority, System.DateTime delivery)
        {
            return this.Channel.NotificationSendEmailAsHtmlAsync(senderName, senderAddress, source, recipientId, recipientName, recipientAddress, title, body, priority, delivery);
        }
        
        /// <inheritdoc />
        public System.Guid NotificationSendEmailAsText(string senderName, string senderAddress, string source, string recipientId, string recipientName, string recipientAddress, string title, string body, Priority priority, System.DateTime delivery)
        {
            return this.Channel.NotificationSendEmailAsText(senderName, senderAddress, source, recipientId, recipientName, recipientAddress, title, body, priority, delivery);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailAsTextAsync(string senderName, string senderAddress, string source, string recipientId, string recipientName, string recipientAddress, string title, string body, Priority priority, System.DateTime delivery)
        {
            return this.Channel.NotificationSendEmailAsTextAsync(senderName, senderAddress, source, recipientId, recipientName, recipientAddress, title, body, priority, delivery);
        }
        
        /// <inheritdoc />
        public System.Guid NotificationSendEmailsAsHtml(string senderName, string senderAddress, string source, System.Collections.Generic.List<Recipient> recipients, string title, string body, Priority priority, System.DateTime delivery)
        {
            return this.Channel.NotificationSendEmailsAsHtml(senderName, senderAddress, source, recipients, title, body, priority, delivery);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsAsHtmlAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<Recipient> recipients, string title, string body, Priority priority, System.DateTime delivery)
        {
            return this.Channel.NotificationSendEmailsAsHtmlAsync(senderName, senderAddress, source, recipients, title, body, priority, delivery);
        }
        
        /// <inheritdoc />
        public System.Guid NotificationSendEmailsAsHtmlReoccurring(string senderName, string senderAddress, string source, System.Collections.Generic.List<Recipient> recipients, string title, string body, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence)
        {
            return this.Channel.NotificationSendEmailsAsHtmlReoccurring(senderName, senderAddress, source, recipients, title, body, priority, delivery, reoccurrence);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsAsHtmlReoccurringAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<Recipient> recipients, string title, string body, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence)
        {
            return this.Channel.NotificationSendEmailsAsHtmlReoccurringAsync(senderName, senderAddress, source, recipients, title, body, priority, delivery, reoccurrence);
        }
        
        /// <inheritdoc />
        public System.Guid NotificationSendEmailsAsText(string senderName, string senderAddress, string source, System.Collections.Generic.List<EmailRecipient> recipients, string title, string body, Priority priority, System.DateTime delivery)
        {
            return this.Channel.NotificationSendEmailsAsText(senderName, senderAddress, source, recipients, title, body, priority, delivery);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsAsTextAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<EmailRecipient> recipients, string title, string body, Priority priority, System.DateTime delivery)
        {
            return this.Channel.NotificationSendEmailsAsTextAsync(senderName, senderAddress, source, recipients, title, body, priority, delivery);
        }
        
        /// <inheritdoc />
        public System.Guid NotificationSendEmailsAsTextReoccurring(string senderName, string senderAddress, string source, System.Collections.Generic.List<EmailRecipient> recipients, string title, string body, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence)
        {
            return this.Channel.NotificationSendEmailsAsTextReoccurring(senderName, senderAddress, source, recipients, title, body, priority, delivery, reoccurrence);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsAsTextReoccurringAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<EmailRecipient> recipients, string title, string body, Priority priority, System.DateTime delivery, Reoccurrence reoccurrence)
        {
            return this.Channel.NotificationSendEmailsAsTextReoccurringAsync(senderName, senderAddress, source, recipients, title, body, priority, delivery, reoccurrence);
        }
        
        /// <inheritdoc />
        public System.Guid NotificationSendEmailsByIdAsHtml(string senderName, string senderAddress, string source, System.Collections.Generic.List<RecipientById> recipients, string title, string body, Priority priority, System.DateTime delivery)
        {
            return this.Channel.NotificationSendEmailsByIdAsHtml(senderName, senderAddress, source, recipients, title, body, priority, delivery);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Guid> NotificationSendEmailsByIdAsHtmlAsync(string senderName, string senderAddress, string source, System.Collections.Generic.List<RecipientById> recipients, string title, string body, Priority priority, System.DateTime delivery)
        {
            return this.Channel.NotificationSendEmailsByIdAsHtmlAsync(senderName, senderAddress, source, recipients, title, body, priority, delivery);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<Delivery> NotificationGetErrors()
        {
            return this.Channel.NotificationGetErrors();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetErrorsAsync()
        {
            return this.Channel.NotificationGetErrorsAsync();
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<Delivery> NotificationGetUnDeliverable()
        {
            return this.Channel.NotificationGetUnDeliverable();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetUnDeliverableAsync()
        {
            return this.Channel.NotificationGetUnDeliverableAsync();
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<Delivery> NotificationGetDeliveryByUserId(string userId)
        {
            return this.Channel.NotificationGetDeliveryByUserId(userId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetDeliveryByUserIdAsync(string userId)
        {
            return this.Channel.NotificationGetDeliveryByUserIdAsync(userId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<Delivery> NotificationGetDeliveriesByObjectId(string objectId)
        {
            return this.Channel.NotificationGetDeliveriesByObjectId(objectId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetDeliveriesByObjectIdAsync(string objectId)
        {
            return this.Channel.NotificationGetDeliveriesByObjectIdAsync(objectId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<Delivery> NotificationGetDeliveriesUpcoming(string userId, int timespanInMinutes)
        {
            return this.Channel.NotificationGetDeliveriesUpcoming(userId, timespanInMinutes);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetDeliveriesUpcomingAsync(string userId, int timespanInMinutes)
        {
            return this.Channel.NotificationGetDeliveriesUpcomingAsync(userId, timespanInMinutes);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<Delivery> NotificationGetDeliveriesReoccurring(string userId)
        {
            return this.Channel.NotificationGetDeliveriesReoccurring(userId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Delivery>> NotificationGetDeliveriesReoccurringAsync(string userId)
        {
            return this.Channel.NotificationGetDeliveriesReoccurringAsync(userId);
        }
        
        /// <inheritdoc />
        public User NotificationGetUser(string userId)
        {
            return this.Channel.NotificationGetUser(userId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<User> NotificationGetUserAsync(string userId)
        {
            return this.Channel.NotificationGetUserAsync(userId);
        }
        
        /// <inheritdoc />
        public void NotificationSetUserIntervalConfig(string userId, string source, Priority priority, Interval interval)
        {
            this.Channel.NotificationSetUserIntervalConfig(userId, source, priority, interval);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task NotificationSetUserIntervalConfigAsync(string userId, string source, Priority priority, Interval interval)
        {
            return this.Channel.NotificationSetUserIntervalConfigAsync(userId, source, priority, interval);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<User> NotificationGetUsers()
        {
            return this.Channel.NotificationGetUsers();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<User>> NotificationGetUsersAsync()
        {
            return this.Channel.NotificationGetUsersAsync();
        }
        
        /// <inheritdoc />
        public void NotificationCleanUp()
        {
            this.Channel.NotificationCleanUp();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task NotificationCleanUpAsync()
        {
            return this.Channel.NotificationCleanUpAsync();
        }
        
        /// <inheritdoc />
        public void NotificationDeleteUndeliverable()
        {
            this.Channel.NotificationDeleteUndeliverable();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task NotificationDeleteUndeliverableAsync()
        {
            return this.Channel.NotificationDeleteUndeliverableAsync();
        }
        
        /// <inheritdoc />
        public void NotificationResetRetry()
        {
            this.Channel.NotificationResetRetry();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task NotificationResetRetryAsync()
        {
            return this.Channel.NotificationResetRetryAsync();
        }
        
        /// <inheritdoc />
        public void NotificationDeliverAll()
        {
            this.Channel.NotificationDeliverAll();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task NotificationDeliverAllAsync()
        {
            return this.Channel.NotificationDeliverAllAsync();
        }
        
        /// <inheritdoc />
        public void NotificationDeliverInterval(Interval interval)
        {
            this.Channel.NotificationDeliverInterval(interval);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task NotificationDeliverIntervalAsync(Interval interval)
        {
            return this.Channel.NotificationDeliverIntervalAsync(interval);
        }
        
        /// <inheritdoc />
        public void NotificationDeliverIntervalDB(IntervalDB interval)
        {
            this.Channel.NotificationDeliverIntervalDB(interval);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task NotificationDeliverIntervalDBAsync(IntervalDB interval)
        {
            return this.Channel.NotificationDeliverIntervalDBAsync(interval);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<IntervalDB> NotificationGetIntervals()
        {
            return this.Channel.NotificationGetIntervals();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<IntervalDB>> NotificationGetIntervalsAsync()
        {
            return this.Channel.NotificationGetIntervalsAsync();
        }
        
        /// <inheritdoc />
        public FixInterval NotificationGetImmediateIntervalId()
        {
            return this.Channel.NotificationGetImmediateIntervalId();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<FixInterval> NotificationGetImmediateIntervalIdAsync()
        {
            return this.Channel.NotificationGetImmediateIntervalIdAsync();
        }
        
        /// <inheritdoc />
        public void NotificationDeleteErrors()
        {
            this.Channel.NotificationDeleteErrors();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task NotificationDeleteErrorsAsync()
        {
            return this.Channel.NotificationDeleteErrorsAsync();
        }
        
        /// <inheritdoc />
        public void NotificationDelete(System.Guid messageId)
        {
            this.Channel.NotificationDelete(messageId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task NotificationDeleteAsync(System.Guid messageId)
        {
            return this.Channel.NotificationDeleteAsync(messageId);
        }
        
        /// <inheritdoc />
        public void NotificationDeleteByMessageId(string messageId)
        {
            this.Channel.NotificationDeleteByMessageId(messageId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task NotificationDeleteByMessageIdAsync(string messageId)
        {
            return this.Channel.NotificationDeleteByMessageIdAsync(messageId);
        }
        
        /// <inheritdoc />
        public ItemResult GetItem(string textUri)
        {
            return this.Channel.GetItem(textUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<ItemResult> GetItemAsync(string textUri)
        {
            return this.Channel.GetItemAsync(textUri);
        }
        
        /// <inheritdoc />
        public FolderResult GetFilteredFolderItems(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, SearchOptions searchOptions)
        {
            return this.Channel.GetFilteredFolderItems(itemTextUri, searchParams, searchOptions);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<FolderResult> GetFilteredFolderItemsAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, SearchOptions searchOptions)
        {
            return this.Channel.GetFilteredFolderItemsAsync(itemTextUri, searchParams, searchOptions);
        }
        
        /// <inheritdoc />
        public DocumentResult GetFilteredDocuments(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, SearchOptions searchOptions)
        {
            return this.Channel.GetFilteredDocuments(itemTextUri, searchParams, searchOptions);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<DocumentResult> GetFilteredDocumentsAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, SearchOptions searchOptions)
        {
            return this.Channel.GetFilteredDocumentsAsync(itemTextUri, searchParams, searchOptions);
        }
        
        /// <inheritdoc />
        public int HierarchyGetElementCount(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams)
        {
            return this.Channel.HierarchyGetElementCount(itemTextUri, searchParams);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> HierarchyGetElementCountAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams)
        {
            return this.Channel.HierarchyGetElementCountAsync(itemTextUri, searchParams);
        }
        
        /// <inheritdoc />
        public ObjectPosition HierarchyGetElementPosition(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> elementPositionSearchParams, SearchOptions searchOptions)
        {
            return this.Channel.HierarchyGetElementPosition(itemTextUri, searchParams, elementPositionSearchParams, searchOptions);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<ObjectPosition> HierarchyGetElementPositionAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> elementPositionSearchParams, SearchOptions searchOptions)
        {
            return this.Channel.HierarchyGetElementPositionAsync(itemTextUri, searchParams, elementPositionSearchParams, searchOptions);
        }
        
        /// <inheritdoc />
        public int HierarchyGetDocumentCount(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams)
        {
            return this.Channel.HierarchyGetDocumentCount(itemTextUri, searchParams);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> HierarchyGetDocumentCountAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams)
        {
            return this.Channel.HierarchyGetDocumentCountAsync(itemTextUri, searchParams);
        }
        
        /// <inheritdoc />
        public ObjectPosition HierarchyGetDocumentPosition(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> docPositionSearchParams, SearchOptions searchOptions)
        {
            return this.Channel.HierarchyGetDocumentPosition(itemTextUri, searchParams, docPositionSearchParams, searchOptions);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<ObjectPosition> HierarchyGetDocumentPositionAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> docPositionSearchParams, SearchOptions searchOptions)
        {
            return this.Channel.HierarchyGetDocumentPositionAsync(itemTextUri, searchParams, docPositionSearchParams, searchOptions);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<DavHierarchyItem> WebDavListHierarchyItemsByUri(string uri)
        {
            return this.Channel.WebDavListHierarchyItemsByUri(uri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<DavHierarchyItem>> WebDavListHierarchyItemsByUriAsync(string uri)
        {
            return this.Channel.WebDavListHierarchyItemsByUriAsync(uri);
        }
        
        /// <inheritdoc />
        public string WebDavResolveHierarchyPath(string path)
        {
            return this.Channel.WebDavResolveHierarchyPath(path);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> WebDavResolveHierarchyPathAsync(string path)
        {
            return this.Channel.WebDavResolveHierarchyPathAsync(path);
        }
        
        /// <inheritdoc />
        public string WebDavResolveUriToFullPath(string uri)
        {
            return this.Channel.WebDavResolveUriToFullPath(uri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> WebDavResolveUriToFullPathAsync(string uri)
        {
            return this.Channel.WebDavResolveUriToFullPathAsync(uri);
        }
        
        /// <inheritdoc />
        public string WebDavResolveFullPathToUri(string path)
        {
            return this.Channel.WebDavResolveFullPathToUri(path);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> WebDavResolveFullPathToUriAsync(string path)
        {
            return this.Channel.WebDavResolveFullPathToUriAsync(path);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<WebDavDocument> WebDavGetDocuments(string uri)
        {
            return this.Channel.WebDavGetDocuments(uri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<WebDavDocument>> WebDavGetDocumentsAsync(string uri)
        {
            return this.Channel.WebDavGetDocumentsAsync(uri);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<WebDavDocument> WebDavGetDocumentsEx(string uri, string docProperty, string docPropertyValue)
        {
            return this.Channel.WebDavGetDocumentsEx(uri, docProperty, docPropertyValue);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<WebDavDocument>> WebDavGetDocumentsExAsync(string uri, string docProperty, string docPropertyValue)
        {
            return this.Channel.WebDavGetDocumentsExAsync(uri, docProperty, docPropertyValue);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<Nornenia.Security.AssignedRights> RepositoryGetAssignedRights(int aclId)
        {
            return this.Channel.RepositoryGetAssignedRights(aclId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Security.AssignedRights>> RepositoryGetAssignedRightsAsync(int aclId)
        {
            return this.Channel.RepositoryGetAssignedRightsAsync(aclId);
        }
        
        /// <inheritdoc />
        public void RepositoryResetSecurity(string itemUri)
        {
            this.Channel.RepositoryResetSecurity(itemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task RepositoryResetSecurityAsync(string itemUri)
        {
            return this.Channel.RepositoryResetSecurityAsync(itemUri);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<Nornenia.Security.SecurityRule> RepositoryGetElementFormatSecurityRules(int formatId)
        {
            return this.Channel.RepositoryGetElementFormatSecurityRules(formatId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Security.SecurityRule>> RepositoryGetElementFormatSecurityRulesAsync(int formatId)
        {
            return this.Channel.RepositoryGetElementFormatSecurityRulesAsync(formatId);
        }
        
        /// <inheritdoc />
        public AclInfo RepositoryGetSecurity(string itemUri)
        {
            return this.Channel.RepositoryGetSecurity(itemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<AclInfo> RepositoryGetSecurityAsync(string itemUri)
        {
            return this.Channel.RepositoryGetSecurityAsync(itemUri);
        }
        
        /// <inheritdoc />
        public void RepositorySetSecurity(string itemUri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, bool overwriteDifferentChildAcls)
        {
            this.Channel.RepositorySetSecurity(itemUri, rights, overwriteDifferentChildAcls);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task RepositorySetSecurityAsync(string itemUri, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, bool overwriteDifferentChildAcls)
        {
            return this.Channel.RepositorySetSecurityAsync(itemUri, rights, overwriteDifferentChildAcls);
        }
        
        /// <inheritdoc />
        public void RepositorySetExtendedSecurity(Nornenia.Security.ExtendedAcl extendedAcl)
        {
            this.Channel.RepositorySetExtendedSecurity(extendedAcl);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task RepositorySetExtendedSecurityAsync(Nornenia.Security.ExtendedAcl extendedAcl)
        {
            return this.Channel.RepositorySetExtendedSecurityAsync(extendedAcl);
        }
        
        /// <inheritdoc />
        public Nornenia.Security.ExtendedAcl RepositoryGetExtendedSecurity(int tenantId, Nornenia.Security.ItemType itemType, string itemUri)
        {
            return this.Channel.RepositoryGetExtendedSecurity(tenantId, itemType, itemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<Nornenia.Security.ExtendedAcl> RepositoryGetExtendedSecurityAsync(int tenantId, Nornenia.Security.ItemType itemType, string itemUri)
        {
            return this.Channel.RepositoryGetExtendedSecurityAsync(tenantId, itemType, itemUri);
        }
        
        /// <inheritdoc />
        public void RepositoryReevaluateSecurity(string itemUri)
        {
            this.Channel.RepositoryReevaluateSecurity(itemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task RepositoryReevaluateSecurityAsync(string itemUri)
        {
            return this.Channel.RepositoryReevaluateSecurityAsync(itemUri);
        }
        
        /// <inheritdoc />
        public void RepositoryReevaluateFromatRuleSecurity(string itemUri, int formatId)
        {
            this.Channel.RepositoryReevaluateFromatRuleSecurity(itemUri, formatId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task RepositoryReevaluateFromatRuleSecurityAsync(string itemUri, int formatId)
        {
            return this.Channel.RepositoryReevaluateFromatRuleSecurityAsync(itemUri, formatId);
        }
        
        /// <inheritdoc />
        public void RepositorySetPreprocessedSecurity(string itemUri, System.Collections.Generic.List<NameValue> preprocessedProperties, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, int aclId)
        {
            this.Channel.RepositorySetPreprocessedSecurity(itemUri, preprocessedProperties, rights, aclId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task RepositorySetPreprocessedSecurityAsync(string itemUri, System.Collections.Generic.List<NameValue> preprocessedProperties, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, int aclId)
        {
            return this.Channel.RepositorySetPreprocessedSecurityAsync(itemUri, preprocessedProperties, rights, aclId);
        }
        
        /// <inheritdoc />
        public int RepositoryCreateItemSecurityRule(string itemUri, string Name, string Description)
        {
            return this.Channel.RepositoryCreateItemSecurityRule(itemUri, Name, Description);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> RepositoryCreateItemSecurityRuleAsync(string itemUri, string Name, string Description)
        {
            return this.Channel.RepositoryCreateItemSecurityRuleAsync(itemUri, Name, Description);
        }
        
        /// <inheritdoc />
        public void RepositoryDeleteItemSecurityRule(string itemUri, int ruleId)
        {
            this.Channel.RepositoryDeleteItemSecurityRule(itemUri, ruleId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task RepositoryDeleteItemSecurityRuleAsync(string itemUri, int ruleId)
        {
            return this.Channel.RepositoryDeleteItemSecurityRuleAsync(itemUri, ruleId);
        }
        
        /// <inheritdoc />
        public void RepositorySetSecurityRule(string itemUri, Nornenia.Security.SecurityRule rule, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            this.Channel.RepositorySetSecurityRule(itemUri, rule, rights);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task RepositorySetSecurityRuleAsync(string itemUri, Nornenia.Security.SecurityRule rule, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            return this.Channel.RepositorySetSecurityRuleAsync(itemUri, rule, rights);
        }
        
        /// <inheritdoc />
        public void RepositoryDefineSecurityRuleParameters(string itemUri, int ruleId, System.Collections.Generic.List<Nornenia.Security.SecurityRuleParam> securityRuleParams)
        {
            this.Channel.RepositoryDefineSecurityRuleParameters(itemUri, ruleId, securityRuleParams);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task RepositoryDefineSecurityRuleParametersAsync(string itemUri, int ruleId, System.Collections.Generic.List<Nornenia.Security.SecurityRuleParam> securityRuleParams)
        {
            return this.Channel.RepositoryDefineSecurityRuleParametersAsync(itemUri, ruleId, securityRuleParams);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<Nornenia.Security.SecurityRule> RepositoryGetItemSecurityRules(string itemUri)
        {
            return this.Channel.RepositoryGetItemSecurityRules(itemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Security.SecurityRule>> RepositoryGetItemSecurityRulesAsync(string itemUri)
        {
            return this.Channel.RepositoryGetItemSecurityRulesAsync(itemUri);
        }
        
        /// <inheritdoc />
        public bool RepositorySetRulesOrder(string itemUri, System.Collections.Generic.List<int> ruleIdsInOrder)
        {
            return this.Channel.RepositorySetRulesOrder(itemUri, ruleIdsInOrder);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> RepositorySetRulesOrderAsync(string itemUri, System.Collections.Generic.List<int> ruleIdsInOrder)
        {
            return this.Channel.RepositorySetRulesOrderAsync(itemUri, ruleIdsInOrder);
        }
        
        /// <inheritdoc />
        public bool RepositoryAssignRules(string itemUri, int formatId, System.Collections.Generic.Dictionary<Nornenia.Security.SecurityRule, System.Collections.Generic.List<Nornenia.Security.AssignedRights>> rulesRights)
        {
            return this.Channel.RepositoryAssignRules(itemUri, formatId, rulesRights);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> RepositoryAssignRulesAsync(string itemUri, int formatId, System.Collections.Generic.Dictionary<Nornenia.Security.SecurityRule, System.Collections.Generic.List<Nornenia.Security.AssignedRights>> rulesRights)
        {
            return this.Channel.RepositoryAssignRulesAsync(itemUri, formatId, rulesRights);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> GetLookupValues(int lookupRepositoryID, string keyword, string parentKeyword)
        {
            return this.Channel.GetLookupValues(lookupRepositoryID, keyword, parentKeyword);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> GetLookupValuesAsync(int lookupRepositoryID, string keyword, string parentKeyword)
        {
            return this.Channel.GetLookupValuesAsync(lookupRepositoryID, keyword, parentKeyword);
        }
        
        /// <inheritdoc />
        public int CreateForm(BasicForm form)
        {
            return this.Channel.CreateForm(form);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> CreateFormAsync(BasicForm form)
        {
            return this.Channel.CreateFormAsync(form);
        }
        
        /// <inheritdoc />
        public void UpdateForm(BasicForm form)
        {
            this.Channel.UpdateForm(form);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task UpdateFormAsync(BasicForm form)
        {
            return this.Channel.UpdateFormAsync(form);
        }
        
        /// <inheritdoc />
        public void DeleteForm(int formID)
        {
            this.Channel.DeleteForm(formID);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task DeleteFormAsync(int formID)
        {
            return this.Channel.DeleteFormAsync(formID);
        }
        
        /// <inheritdoc />
        public object SqlExecutePredefinedScalar(string statementId, System.Collections.Generic.List<NameValue1> arguments)
        {
            return this.Channel.SqlExecutePredefinedScalar(statementId, arguments);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<object> SqlExecutePredefinedScalarAsync(string statementId, System.Collections.Generic.List<NameValue1> arguments)
        {
            return this.Channel.SqlExecutePredefinedScalarAsync(statementId, arguments);
        }
        
        /// <inheritdoc />
        public int SqlExecutePredefinedNonQuery(string statementId, System.Collections.Generic.List<NameValue1> arguments)
        {
            return this.Channel.SqlExecutePredefinedNonQuery(statementId, arguments);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> SqlExecutePredefinedNonQueryAsync(string statementId, System.Collections.Generic.List<NameValue1> arguments)
        {
            return this.Channel.SqlExecutePredefinedNonQueryAsync(statementId, arguments);
        }
        
        /// <inheritdoc />
        public NorneniaResultTable SqlExecutePredefinedReader(string statementId, System.Collections.Generic.List<NameValue1> arguments)
        {
            return this.Channel.SqlExecutePredefinedReader(statementId, arguments);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<NorneniaResultTable> SqlExecutePredefinedReaderAsync(string statementId, System.Collections.Generic.List<NameValue1> arguments)
        {
            return this.Channel.SqlExecutePredefinedReaderAsync(statementId, arguments);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<UserInfo> UserAdminSearchUsers(string searchPattern)
        {
            return this.Channel.UserAdminSearchUsers(searchPattern);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<UserInfo>> UserAdminSearchUsersAsync(string searchPattern)
        {
            return this.Channel.UserAdminSearchUsersAsync(searchPattern);
        }
        
        /// <inheritdoc />
        public PrincipalSearchResult UserAdminListPrincipals(int tenantId, PrincipalSearchOptions searchOption)
        {
            return this.Channel.UserAdminListPrincipals(tenantId, searchOption);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<PrincipalSearchResult> UserAdminListPrincipalsAsync(int tenantId, PrincipalSearchOptions searchOption)
        {
            return this.Channel.UserAdminListPrincipalsAsync(tenantId, searchOption);
        }
        
        /// <inheritdoc />
        public PrincipalSearchResult UserListPrincipals(PrincipalSearchOptions searchOptions)
        {
            return this.Channel.UserListPrincipals(searchOptions);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<PrincipalSearchResult> UserListPrincipalsAsync(PrincipalSearchOptions searchOptions)
        {
            return this.Channel.UserListPrincipalsAsync(searchOptions);
        }
        
        /// <inheritdoc />
        public UserDetails UserAdminCreateUser(UserDetails newUser)
        {
            return this.Channel.UserAdminCreateUser(newUser);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<UserDetails> UserAdminCreateUserAsync(UserDetails newUser)
        {
            return this.Channel.UserAdminCreateUserAsync(newUser);
        }
        
        /// <inheritdoc />
        public void UserSetPublicData(string key, byte[] userData)
        {
            this.Channel.UserSetPublicData(key, userData);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task UserSetPublicDataAsync(string key, byte[] userData)
        {
            return this.Channel.UserSetPublicDataAsync(key, userData);
        }
        
        /// <inheritdoc />
        public void UserClearPublicData(string key)
        {
            this.Channel.UserClearPublicData(key);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task UserClearPublicDataAsync(string key)
        {
            return this.Channel.UserClearPublicDataAsync(key);
        }
        
        /// <inheritdoc />
        public byte[] UserGetPublicData(string key)
        {
            return this.Channel.UserGetPublicData(key);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<byte[]> UserGetPublicDataAsync(string key)
        {
            return this.Channel.UserGetPublicDataAsync(key);
        }
        
        /// <inheritdoc />
        public void UserSetPrivateData(string key, byte[] userData)
        {
            this.Channel.UserSetPrivateData(key, userData);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task UserSetPrivateDataAsync(string key, byte[] userData)
        {
            return this.Channel.UserSetPrivateDataAsync(key, userData);
        }
        
        /// <inheritdoc />
        public void UserClearPrivateData(string key)
        {
            this.Channel.UserClearPrivateData(key);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task UserClearPrivateDataAsync(string key)
        {
            return this.Channel.UserClearPrivateDataAsync(key);
        }
        
        /// <inheritdoc />
        public byte[] UserGetPrivateData(string key)
        {
            return this.Channel.UserGetPrivateData(key);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<byte[]> UserGetPrivateDataAsync(string key)
        {
            return this.Channel.UserGetPrivateDataAsync(key);
        }
        
        /// <inheritdoc />
        public void UserClearPrivateDataWithPrefix(string keyPrefix)
        {
            this.Channel.UserClearPrivateDataWithPrefix(keyPrefix);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task UserClearPrivateDataWithPrefixAsync(string keyPrefix)
        {
            return this.Channel.UserClearPrivateDataWithPrefixAsync(keyPrefix);
        }
        
        /// <inheritdoc />
        public void UserClearPublicDataWithPrefix(string keyPrefix)
        {
            this.Channel.UserClearPublicDataWithPrefix(keyPrefix);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task UserClearPublicDataWithPrefixAsync(string keyPrefix)
        {
            return this.Channel.UserClearPublicDataWithPrefixAsync(keyPrefix);
        }
        
        /// <inheritdoc />
        public void UserClearAllDataWithPrefix(string keyPrefix)
        {
            this.Channel.UserClearAllDataWithPrefix(keyPrefix);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task UserClearAllDataWithPrefixAsync(string keyPrefix)
        {
            return this.Channel.UserClearAllDataWithPrefixAsync(keyPrefix);
        }
        
        /// <inheritdoc />
        public void UserClearAllData(string key)
        {
            this.Channel.UserClearAllData(key);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task UserClearAllDataAsync(string key)
        {
            return this.Channel.UserClearAllDataAsync(key);
        }
        
        /// <inheritdoc />
        public void UserClearElementLinks()
        {
            this.Channel.UserClearElementLinks();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task UserClearElementLinksAsync()
        {
            return this.Channel.UserClearElementLinksAsync();
        }
        
        /// <inheritdoc />
        public void UserDelete(int userId)
        {
            this.Channel.UserDelete(userId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task UserDeleteAsync(int userId)
        {
            return this.Channel.UserDeleteAsync(userId);
        }
        
        /// <inheritdoc />
        public void UserRemoveFromGroup(int userId, int groupId)
        {
            this.Channel.UserRemoveFromGroup(userId, groupId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task UserRemoveFromGroupAsync(int userId, int groupId)
        {
            return this.Channel.UserRemoveFromGroupAsync(userId, groupId);
        }
        
        /// <inheritdoc />
        public void GroupAddToGroup(int childGroupId, int targetGroupId)
        {
            this.Channel.GroupAddToGroup(childGroupId, targetGroupId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task GroupAddToGroupAsync(int childGroupId, int targetGroupId)
        {
            return this.Channel.GroupAddToGroupAsync(childGroupId, targetGroupId);
        }
        
        /// <inheritdoc />
        public void GroupUpdateMembers(int groupId, System.Collections.Generic.List<int> subGroupIds, System.Collections.Generic.List<int> userIds)
        {
            this.Channel.GroupUpdateMembers(groupId, subGroupIds, userIds);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task GroupUpdateMembersAsync(int groupId, System.Collections.Generic.List<int> subGroupIds, System.Collections.Generic.List<int> userIds)
        {
            return this.Channel.GroupUpdateMembersAsync(groupId, subGroupIds, userIds);
        }
        
        /// <inheritdoc />
        public GroupInfo GroupCreate(int tenantId, string userGroupName, string userGroupDescription, string email)
        {
            return this.Channel.GroupCreate(tenantId, userGroupName, userGroupDescription, email);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<GroupInfo> GroupCreateAsync(int tenantId, string userGroupName, string userGroupDescription, string email)
        {
            return this.Channel.GroupCreateAsync(tenantId, userGroupName, userGroupDescription, email);
        }
        
        /// <inheritdoc />
        public void GroupDelete(int groupId)
        {
            this.Channel.GroupDelete(groupId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task GroupDeleteAsync(int groupId)
        {
            return this.Channel.GroupDeleteAsync(groupId);
        }
        
        /// <inheritdoc />
        public GroupInfo GroupGetById(int groupId)
        {
            return this.Channel.GroupGetById(groupId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<GroupInfo> GroupGetByIdAsync(int groupId)
        {
            return this.Channel.GroupGetByIdAsync(groupId);
        }
        
        /// <inheritdoc />
        public bool UserRemoveElementLinkByUri(string itemUri, LinkType linkType)
        {
            return this.Channel.UserRemoveElementLinkByUri(itemUri, linkType);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> UserRemoveElementLinkByUriAsync(string itemUri, LinkType linkType)
        {
            return this.Channel.UserRemoveElementLinkByUriAsync(itemUri, linkType);
        }
        
        /// <inheritdoc />
        public bool UserAddElementLink(string itemUri, string name, LinkType linkType)
        {
            return this.Channel.UserAddElementLink(itemUri, name, linkType);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> UserAddElementLinkAsync(string itemUri, string name, LinkType linkType)
        {
            return this.Channel.UserAddElementLinkAsync(itemUri, name, linkType);
        }
        
        /// <inheritdoc />
        public bool UserAddSubscription(string itemUri, string name, int targetUserId, int targetGroupId)
        {
            return this.Channel.UserAddSubscription(itemUri, name, targetUserId, targetGroupId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> UserAddSubscriptionAsync(string itemUri, string name, int targetUserId, int targetGroupId)
        {
            return this.Channel.UserAddSubscriptionAsync(itemUri, name, targetUserId, targetGroupId);
        }
        
        /// <inheritdoc />
        public bool UserRemoveSubscription(int linkId)
        {
            return this.Channel.UserRemoveSubscription(linkId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> UserRemoveSubscriptionAsync(int linkId)
        {
            return this.Channel.UserRemoveSubscriptionAsync(linkId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<ElementLink> UserGetSubscriptions()
        {
            return this.Channel.UserGetSubscriptions();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ElementLink>> UserGetSubscriptionsAsync()
        {
            return this.Channel.UserGetSubscriptionsAsync();
        }
        
        /// <inheritdoc />
        public UserInfo UserGetById(int userId)
        {
            return this.Channel.UserGetById(userId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<UserInfo> UserGetByIdAsync(int userId)
        {
            return this.Channel.UserGetByIdAsync(userId);
        }
        
        /// <inheritdoc />
        public UserInfo UserGetByName(string userName)
        {
            return this.Channel.UserGetByName(userName);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<UserInfo> UserGetByNameAsync(string userName)
        {
            return this.Channel.UserGetByNameAsync(userName);
        }
        
        /// <inheritdoc />
        public bool TemplateAdd(string id, string culture, string data)
        {
            return this.Channel.TemplateAdd(id, culture, data);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> TemplateAddAsync(string id, string culture, string data)
        {
            return this.Channel.TemplateAddAsync(id, culture, data);
        }
        
        /// <inheritdoc />
        public cyroRel.Common.Templates.Template TemplateGet(string id, string culture, cyroRel.Common.Templates.TemplateGetOptions options)
        {
            return this.Channel.TemplateGet(id, culture, options);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<cyroRel.Common.Templates.Template> TemplateGetAsync(string id, string culture, cyroRel.Common.Templates.TemplateGetOptions options)
        {
            return this.Channel.TemplateGetAsync(id, culture, options);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<string> TemplateList()
        {
            return this.Channel.TemplateList();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> TemplateListAsync()
        {
            return this.Channel.TemplateListAsync();
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<string> TemplateListCultures(string id)
        {
            return this.Channel.TemplateListCultures(id);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> TemplateListCulturesAsync(string id)
        {
            return this.Channel.TemplateListCulturesAsync(id);
        }
        
        /// <inheritdoc />
        public bool TemplateExists(string id, string culture)
        {
            return this.Channel.TemplateExists(id, culture);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> TemplateExistsAsync(string id, string culture)
        {
            return this.Channel.TemplateExistsAsync(id, culture);
        }
        
        /// <inheritdoc />
        public bool TemplateDelete(string id, string culture)
        {
            return this.Channel.TemplateDelete(id, culture);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> TemplateDeleteAsync(string id, string culture)
        {
            return this.Channel.TemplateDeleteAsync(id, culture);
        }
        
        /// <inheritdoc />
        public bool TemplateUpdate(string id, string culture, string data)
        {
            return this.Channel.TemplateUpdate(id, culture, data);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> TemplateUpdateAsync(string id, string culture, string data)
        {
            return this.Channel.TemplateUpdateAsync(id, culture, data);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<CustomAction> GetActionsByDepartment(string pagelet, int tenantId, int userId)
        {
            return this.Channel.GetActionsByDepartment(pagelet, tenantId, userId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<CustomAction>> GetActionsByDepartmentAsync(string pagelet, int tenantId, int userId)
        {
            return this.Channel.GetActionsByDepartmentAsync(pagelet, tenantId, userId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<CustomAction> GetActionsMultiple(System.Collections.Generic.List<string> pagelets, int userId)
        {
            return this.Channel.GetActionsMultiple(pagelets, userId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<CustomAction>> GetActionsMultipleAsync(System.Collections.Generic.List<string> pagelets, int userId)
        {
            return this.Channel.GetActionsMultipleAsync(pagelets, userId);
        }
        
        /// <inheritdoc />
        public int ActionCreate(CustomAction customAction)
        {
            return this.Channel.ActionCreate(customAction);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> ActionCreateAsync(CustomAction customAction)
        {
            return this.Channel.ActionCreateAsync(customAction);
        }
        
        /// <inheritdoc />
        public void ActionUpdate(CustomAction customAction)
        {
            this.Channel.ActionUpdate(customAction);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task ActionUpdateAsync(CustomAction customAction)
        {
            return this.Channel.ActionUpdateAsync(customAction);
        }
        
        /// <inheritdoc />
        public void ActionDelete(CustomAction customAction)
        {
            this.Channel.ActionDelete(customAction);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task ActionDeleteAsync(CustomAction customAction)
        {
            return this.Channel.ActionDeleteAsync(customAction);
        }
        
        /// <inheritdoc />
        public void ActionDeleteAll(string pagelet, string htmlId, bool includeDefault)
        {
            this.Channel.ActionDeleteAll(pagelet, htmlId, includeDefault);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task ActionDeleteAllAsync(string pagelet, string htmlId, bool includeDefault)
        {
            return this.Channel.ActionDeleteAllAsync(pagelet, htmlId, includeDefault);
        }
        
        /// <inheritdoc />
        public void ActionReset(string pagelet, int tenantId)
        {
            this.Channel.ActionReset(pagelet, tenantId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task ActionResetAsync(string pagelet, int tenantId)
        {
            return this.Channel.ActionResetAsync(pagelet, tenantId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> AdminGetLookupTableRepositoriesSummary()
        {
            return this.Channel.AdminGetLookupTableRepositoriesSummary();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>>> AdminGetLookupTableRepositoriesSummaryAsync()
        {
            return this.Channel.AdminGetLookupTableRepositoriesSummaryAsync();
        }
        
        /// <inheritdoc />
        public void AdminUpdateRepositories(short archiveId, System.Nullable<short> archiveUnitId)
        {
            this.Channel.AdminUpdateRepositories(archiveId, archiveUnitId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task AdminUpdateRepositoriesAsync(short archiveId, System.Nullable<short> archiveUnitId)
        {
            return this.Channel.AdminUpdateRepositoriesAsync(archiveId, archiveUnitId);
        }
        
        /// <inheritdoc />
        public int AdminCreateAURepository(AURepository aURepository)
        {
            return this.Channel.AdminCreateAURepository(aURepository);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> AdminCreateAURepositoryAsync(AURepository aURepository)
        {
            return this.Channel.AdminCreateAURepositoryAsync(aURepository);
        }
        
        /// <inheritdoc />
        public void AdminModifyRepository(int repositoryId, string repositoryName, string repositoryDesc, string componentId, int tenantId, int defaultAclId, ComponentStatus status)
        {
            this.Channel.AdminModifyRepository(repositoryId, repositoryName, repositoryDesc, componentId, tenantId, defaultAclId, status);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task AdminModifyRepositoryAsync(int repositoryId, string repositoryName, string repositoryDesc, string componentId, int tenantId, int defaultAclId, ComponentStatus status)
        {
            return this.Channel.AdminModifyRepositoryAsync(repositoryId, repositoryName, repositoryDesc, componentId, tenantId, defaultAclId, status);
        }
        
        /// <inheritdoc />
        public void AdminDeleteRepository(int repositoryId)
        {
            this.Channel.AdminDeleteRepository(repositoryId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task AdminDeleteRepositoryAsync(int repositoryId)
        {
            return this.Channel.AdminDeleteRepositoryAsync(repositoryId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<AURepository> AdminGetAURepositories(int tenantId)
        {
            return this.Channel.AdminGetAURepositories(tenantId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<AURepository>> AdminGetAURepositoriesAsync(int tenantId)
        {
            return this.Channel.AdminGetAURepositoriesAsync(tenantId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<GsrRepository> AdminListGSRs(int tenantId, string siteName)
        {
            return this.Channel.AdminListGSRs(tenantId, siteName);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<GsrRepository>> AdminListGSRsAsync(int tenantId, string siteName)
        {
            return this.Channel.AdminListGSRsAsync(tenantId, siteName);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<DocumentRepository> AdminGetDocumentRepositories(int tenantId)
        {
            return this.Channel.AdminGetDocumentRepositories(tenantId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<DocumentRepository>> AdminGetDocumentRepositoriesAsync(int tenantId)
        {
            return this.Channel.AdminGetDocumentRepositoriesAsync(tenantId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<FolderRepository> AdminGetFolderRepositories(int tenantId)
        {
            return this.Channel.AdminGetFolderRepositories(tenantId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<FolderRepository>> AdminGetFolderRepositoriesAsync(int tenantId)
        {
            return this.Channel.AdminGetFolderRepositoriesAsync(tenantId);
        }
        
        /// <inheritdoc />
        public AURepository AdminGetAURepository(int repositoryId)
        {
            return this.Channel.AdminGetAURepository(repositoryId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<AURepository> AdminGetAURepositoryAsync(int repositoryId)
        {
            return this.Channel.AdminGetAURepositoryAsync(repositoryId);
        }
        
        /// <inheritdoc />
        public DocumentRepository AdminGetDocumentRepository(int repositoryId)
        {
            return this.Channel.AdminGetDocumentRepository(repositoryId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<DocumentRepository> AdminGetDocumentRepositoryAsync(int repositoryId)
        {
            return this.Channel.AdminGetDocumentRepositoryAsync(repositoryId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<SecurityInfoForArchiveUnit> AdminGetUsedSecurityForArchiveUnit(System.Nullable<short> archiveId, System.Collections.Generic.List<short> archiveUnitIds)
        {
            return this.Channel.AdminGetUsedSecurityForArchiveUnit(archiveId, archiveUnitIds);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<SecurityInfoForArchiveUnit>> AdminGetUsedSecurityForArchiveUnitAsync(System.Nullable<short> archiveId, System.Collections.Generic.List<short> archiveUnitIds)
        {
            return this.Channel.AdminGetUsedSecurityForArchiveUnitAsync(archiveId, archiveUnitIds);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<TableDetails> AdminGetLookupCandidates()
        {
            return this.Channel.AdminGetLookupCandidates();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<TableDetails>> AdminGetLookupCandidatesAsync()
        {
            return this.Channel.AdminGetLookupCandidatesAsync();
        }
        
        /// <inheritdoc />
        public int AdminCreateLookupRepository(LookupRepository lookupRepository)
        {
            return this.Channel.AdminCreateLookupRepository(lookupRepository);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> AdminCreateLookupRepositoryAsync(LookupRepository lookupRepository)
        {
            return this.Channel.AdminCreateLookupRepositoryAsync(lookupRepository);
        }
        
        /// <inheritdoc />
        public int AdminImportLookupRepository(LookupRepository lookupRepository)
        {
            return this.Channel.AdminImportLookupRepository(lookupRepository);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> AdminImportLookupRepositoryAsync(LookupRepository lookupRepository)
        {
            return this.Channel.AdminImportLookupRepositoryAsync(lookupRepository);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<LookupRepository> AdminGetLookupRepositories(int tenantId)
        {
            return this.Channel.AdminGetLookupRepositories(tenantId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LookupRepository>> AdminGetLookupRepositoriesAsync(int tenantId)
        {
            return this.Channel.AdminGetLookupRepositoriesAsync(tenantId);
        }
        
        /// <inheritdoc />
        public LookupRepository AdminGetLookupRepository(int repositoryId)
        {
            return this.Channel.AdminGetLookupRepository(repositoryId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<LookupRepository> AdminGetLookupRepositoryAsync(int repositoryId)
        {
            return this.Channel.AdminGetLookupRepositoryAsync(repositoryId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<ColumnInfo1> AdminGetLookupColumns(int repositoryId)
        {
            return this.Channel.AdminGetLookupColumns(repositoryId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ColumnInfo1>> AdminGetLookupColumnsAsync(int repositoryId)
        {
            return this.Channel.AdminGetLookupColumnsAsync(repositoryId);
        }
        
        /// <inheritdoc />
        public void AdminAddLookupColumns(int repositoryId, System.Collections.Generic.List<ColumnInfo1> columnsToAdd)
        {
            this.Channel.AdminAddLookupColumns(repositoryId, columnsToAdd);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task AdminAddLookupColumnsAsync(int repositoryId, System.Collections.Generic.List<ColumnInfo1> columnsToAdd)
        {
            return this.Channel.AdminAddLookupColumnsAsync(repositoryId, columnsToAdd);
        }
        
        /// <inheritdoc />
        public void AdminDropLookupColumns(int repositoryId, System.Collections.Generic.List<string> columnsToDrop)
        {
            this.Channel.AdminDropLookupColumns(repositoryId, columnsToDrop);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task AdminDropLookupColumnsAsync(int repositoryId, System.Collections.Generic.List<string> columnsToDrop)
        {
            return this.Channel.AdminDropLookupColumnsAsync(repositoryId, columnsToDrop);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<ColumnInfo1> AdminListValidColumnTypes()
        {
            return this.Channel.AdminListValidColumnTypes();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ColumnInfo1>> AdminListValidColumnTypesAsync()
        {
            return this.Channel.AdminListValidColumnTypesAsync();
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<string> AdminGetLookupColumnVisibility(int repositoryId)
        {
            return this.Channel.AdminGetLookupColumnVisibility(repositoryId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> AdminGetLookupColumnVisibilityAsync(int repositoryId)
        {
            return this.Channel.AdminGetLookupColumnVisibilityAsync(repositoryId);
        }
        
        /// <inheritdoc />
        public int AdminSetLookupColumnVisibility(int repositoryId, System.Collections.Generic.List<string> visibleColumnNames)
        {
            return this.Channel.AdminSetLookupColumnVisibility(repositoryId, visibleColumnNames);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> AdminSetLookupColumnVisibilityAsync(int repositoryId, System.Collections.Generic.List<string> visibleColumnNames)
        {
            return this.Channel.AdminSetLookupColumnVisibilityAsync(repositoryId, visibleColumnNames);
        }
        
        /// <inheritdoc />
        public void AdminDeleteLookup(int repositoryId, bool dropTableOrView)
        {
            this.Channel.AdminDeleteLookup(repositoryId, dropTableOrView);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task AdminDeleteLookupAsync(int repositoryId, bool dropTableOrView)
        {
            return this.Channel.AdminDeleteLookupAsync(repositoryId, dropTableOrView);
        }
        
        /// <inheritdoc />
        public int AdminCreateHierarchy(HierarchyInfo hierarchyInfo)
        {
            return this.Channel.AdminCreateHierarchy(hierarchyInfo);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> AdminCreateHierarchyAsync(HierarchyInfo hierarchyInfo)
        {
            return this.Channel.AdminCreateHierarchyAsync(hierarchyInfo);
        }
        
        /// <inheritdoc />
        public void AdminModifyHierarchy(int hierarchyId, string hierarchyName, string description, string componentId, int tenantId, bool fulltext, ComponentStatus status)
        {
            this.Channel.AdminModifyHierarchy(hierarchyId, hierarchyName, description, componentId, tenantId, fulltext, status);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task AdminModifyHierarchyAsync(int hierarchyId, string hierarchyName, string description, string componentId, int tenantId, bool fulltext, ComponentStatus status)
        {
            return this.Channel.AdminModifyHierarchyAsync(hierarchyId, hierarchyName, description, componentId, tenantId, fulltext, status);
        }
        
        /// <inheritdoc />
        public void AdminDeleteHierarchy(int hierarchyId)
        {
            this.Channel.AdminDeleteHierarchy(hierarchyId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task AdminDeleteHierarchyAsync(int hierarchyId)
        {
            return this.Channel.AdminDeleteHierarchyAsync(hierarchyId);
        }
        
        /// <inheritdoc />
        public HierarchyInfo AdminGetHierarchy(int hierarchyId)
        {
            return this.Channel.AdminGetHierarchy(hierarchyId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<HierarchyInfo> AdminGetHierarchyAsync(int hierarchyId)
        {
            return this.Channel.AdminGetHierarchyAsync(hierarchyId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<HierarchyInfo> AdminGetAllHierarchies(System.Nullable<int> tenantId, System.Nullable<int> repositoryId)
        {
            return this.Channel.AdminGetAllHierarchies(tenantId, repositoryId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<HierarchyInfo>> AdminGetAllHierarchiesAsync(System.Nullable<int> tenantId, System.Nullable<int> repositoryId)
        {
            return this.Channel.AdminGetAllHierarchiesAsync(tenantId, repositoryId);
        }
        
        /// <inheritdoc />
        public int AdminCreateACL(string aclName, string aclDescription, AclObjectType aclType, string componentId, int tenantId, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            return this.Channel.AdminCreateACL(aclName, aclDescription, aclType, componentId, tenantId, rights);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> AdminCreateACLAsync(string aclName, string aclDescription, AclObjectType aclType, string componentId, int tenantId, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            return this.Channel.AdminCreateACLAsync(aclName, aclDescription, aclType, componentId, tenantId, rights);
        }
        
        /// <inheritdoc />
        public void AdminModifyACL(int aclId, string aclName, string aclDescription, string componentId, int tenantId, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            this.Channel.AdminModifyACL(aclId, aclName, aclDescription, componentId, tenantId, rights);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task AdminModifyACLAsync(int aclId, string aclName, string aclDescription, string componentId, int tenantId, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            return this.Channel.AdminModifyACLAsync(aclId, aclName, aclDescription, componentId, tenantId, rights);
        }
        
        /// <inheritdoc />
        public void AdminDeleteACL(int aclId)
        {
            this.Channel.AdminDeleteACL(aclId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task AdminDeleteACLAsync(int aclId)
        {
            return this.Channel.AdminDeleteACLAsync(aclId);
        }
        
        /// <inheritdoc />
        public AccessControlList AdminGetACL(int aclId)
        {
            return this.Channel.AdminGetACL(aclId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<AccessControlList> AdminGetACLAsync(int aclId)
        {
            return this.Channel.AdminGetACLAsync(aclId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<Tenant> AdminGetTenants()
        {
            return this.Channel.AdminGetTenants();
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Tenant>> AdminGetTenantsAsync()
        {
            return this.Channel.AdminGetTenantsAsync();
        }
        
        /// <inheritdoc />
        public void AdminReloadRepository(int repositoryId)
        {
            this.Channel.AdminReloadRepository(repositoryId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task AdminReloadRepositoryAsync(int repositoryId)
        {
            return this.Channel.AdminReloadRepositoryAsync(repositoryId);
        }
        
        /// <inheritdoc />
        public void AdminReloadHierarchy(int hierarchyId)
        {
            this.Channel.AdminReloadHierarchy(hierarchyId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task AdminReloadHierarchyAsync(int hierarchyId)
        {
            return this.Channel.AdminReloadHierarchyAsync(hierarchyId);
        }
        
        /// <inheritdoc />
        public int AdSyncImportOrUpdateUser(System.Guid userGuid)
        {
            return this.Channel.AdSyncImportOrUpdateUser(userGuid);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> AdSyncImportOrUpdateUserAsync(System.Guid userGuid)
        {
            return this.Channel.AdSyncImportOrUpdateUserAsync(userGuid);
        }
        
        /// <inheritdoc />
        public int AdSyncImportOrUpdateGroup(System.Guid groupGuid)
        {
            return this.Channel.AdSyncImportOrUpdateGroup(groupGuid);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> AdSyncImportOrUpdateGroupAsync(System.Guid groupGuid)
        {
            return this.Channel.AdSyncImportOrUpdateGroupAsync(groupGuid);
        }
        
        /// <inheritdoc />
        public string AdSyncCreateJob(JobDescription jobDesc, AdSyncJobSettings jobSettings)
        {
            return this.Channel.AdSyncCreateJob(jobDesc, jobSettings);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> AdSyncCreateJobAsync(JobDescription jobDesc, AdSyncJobSettings jobSettings)
        {
            return this.Channel.AdSyncCreateJobAsync(jobDesc, jobSettings);
        }
        
        /// <inheritdoc />
        public void AdSyncUpdateJob(JobDescription jobDesc, AdSyncJobSettings jobSettings)
        {
            this.Channel.AdSyncUpdateJob(jobDesc, jobSettings);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task AdSyncUpdateJobAsync(JobDescription jobDesc, AdSyncJobSettings jobSettings)
        {
            return this.Channel.AdSyncUpdateJobAsync(jobDesc, jobSettings);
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
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<AdSyncGetJobResponse> AdSyncGetJobAsync(AdSyncGetJobRequest request)
        {
            return base.Channel.AdSyncGetJobAsync(request);
        }
        
        /// <inheritdoc />
        public void JobsClearLog(string jobId)
        {
            this.Channel.JobsClearLog(jobId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task JobsClearLogAsync(string jobId)
        {
            return this.Channel.JobsClearLogAsync(jobId);
        }
        
        /// <inheritdoc />
        public string JobsCreate(JobDescription job)
        {
            return this.Channel.JobsCreate(job);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> JobsCreateAsync(JobDescription job)
        {
            return this.Channel.JobsCreateAsync(job);
        }
        
        /// <inheritdoc />
        public bool JobsDelete(string jobId)
        {
            return this.Channel.JobsDelete(jobId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> JobsDeleteAsync(string jobId)
        {
            return this.Channel.JobsDeleteAsync(jobId);
        }
        
        /// <inheritdoc />
        public JobDescription JobsGetJob(string jobId)
        {
            return this.Channel.JobsGetJob(jobId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<JobDescription> JobsGetJobAsync(string jobId)
        {
            return this.Channel.JobsGetJobAsync(jobId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<LogEntry> JobsGetLog(string jobId)
        {
            return this.Channel.JobsGetLog(jobId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LogEntry>> JobsGetLogAsync(string jobId)
        {
            return this.Channel.JobsGetLogAsync(jobId);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<JobDescription> JobsListAllJobs(Product norneniaProduct)
        {
            return this.Channel.JobsListAllJobs(norneniaProduct);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<JobDescription>> JobsListAllJobsAsync(Product norneniaProduct)
        {
            return this.Channel.JobsListAllJobsAsync(norneniaProduct);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<JobDescription> JobsListRunningJobs(Product norneniaProduct)
        {
            return this.Channel.JobsListRunningJobs(norneniaProduct);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<JobDescription>> JobsListRunningJobsAsync(Product norneniaProduct)
        {
            return this.Channel.JobsListRunningJobsAsync(norneniaProduct);
        }
        
        /// <inheritdoc />
        public void JobsSetStatus(string jobId, bool active)
        {
            this.Channel.JobsSetStatus(jobId, active);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task JobsSetStatusAsync(string jobId, bool active)
        {
            return this.Channel.JobsSetStatusAsync(jobId, active);
        }
        
        /// <inheritdoc />
        public void JobsStart(string jobId)
        {
            this.Channel.JobsStart(jobId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task JobsStartAsync(string jobId)
        {
            return this.Channel.JobsStartAsync(jobId);
        }
        
        /// <inheritdoc />
        public bool JobsStop(string jobId)
        {
            return this.Channel.JobsStop(jobId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> JobsStopAsync(string jobId)
        {
            return this.Channel.JobsStopAsync(jobId);
        }
        
        /// <inheritdoc />
        public void JobsUpdate(JobDescription job)
        {
            this.Channel.JobsUpdate(job);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task JobsUpdateAsync(JobDescription job)
        {
            return this.Channel.JobsUpdateAsync(job);
        }
        
        /// <inheritdoc />
        public bool IsDocumentOperationAllowed(string user, Nornenia.Security.DocumentRights right, string docUri, System.Collections.Generic.List<NameValue> properties)
        {
            return this.Channel.IsDocumentOperationAllowed(user, right, docUri, properties);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> IsDocumentOperationAllowedAsync(string user, Nornenia.Security.DocumentRights right, string docUri, System.Collections.Generic.List<NameValue> properties)
        {
            return this.Channel.IsDocumentOperationAllowedAsync(user, right, docUri, properties);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<object> DocumentVersions(string textUri, bool excludeContentInfo)
        {
            return this.Channel.DocumentVersions(textUri, excludeContentInfo);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<object>> DocumentVersionsAsync(string textUri, bool excludeContentInfo)
        {
            return this.Channel.DocumentVersionsAsync(textUri, excludeContentInfo);
        }
        
        /// <inheritdoc />
        public DocumentDeleteResult.FailedPurgedItem DocumentCleanupVersion(string documentItemUri, System.Collections.Generic.List<int> keepVersions)
        {
            return this.Channel.DocumentCleanupVersion(documentItemUri, keepVersions);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<DocumentDeleteResult.FailedPurgedItem> DocumentCleanupVersionAsync(string documentItemUri, System.Collections.Generic.List<int> keepVersions)
        {
            return this.Channel.DocumentCleanupVersionAsync(documentItemUri, keepVersions);
        }
        
        /// <inheritdoc />
        public byte[] GetDocumentThumbnail(string textUri)
        {
            return this.Channel.GetDocumentThumbnail(textUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<byte[]> GetDocumentThumbnailAsync(string textUri)
        {
            return this.Channel.GetDocumentThumbnailAsync(textUri);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.Dictionary<string, string> CloudItemFind(string itemUri)
        {
            return this.Channel.CloudItemFind(itemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, string>> CloudItemFindAsync(string itemUri)
        {
            return this.Channel.CloudItemFindAsync(itemUri);
        }
        
        /// <inheritdoc />
        public cyroRel.Common.NameUnique ValidateItemNameForCreate(string webDavName, string parentElementItemUri, Nornenia.Unify.Common.ElementFormat elementFormat, bool forElement)
        {
            return this.Channel.ValidateItemNameForCreate(webDavName, parentElementItemUri, elementFormat, forElement);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateItemNameForCreateAsync(string webDavName, string parentElementItemUri, Nornenia.Unify.Common.ElementFormat elementFormat, bool forElement)
        {
            return this.Channel.ValidateItemNameForCreateAsync(webDavName, parentElementItemUri, elementFormat, forElement);
        }
        
        /// <inheritdoc />
        public DocumentRightList DocumentRights(string itemUri)
        {
            return this.Channel.DocumentRights(itemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<DocumentRightList> DocumentRightsAsync(string itemUri)
        {
            return this.Channel.DocumentRightsAsync(itemUri);
        }
        
        /// <inheritdoc />
        public DocumentDeleteResult DocumentDelete(System.Collections.Generic.List<string> docTextUris, bool purge)
        {
            return this.Channel.DocumentDelete(docTextUris, purge);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<DocumentDeleteResult> DocumentDeleteAsync(System.Collections.Generic.List<string> docTextUris, bool purge)
        {
            return this.Channel.DocumentDeleteAsync(docTextUris, purge);
        }
        
        /// <inheritdoc />
        public string MarkItemForDeleteDefinite(string itemUri)
        {
            return this.Channel.MarkItemForDeleteDefinite(itemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> MarkItemForDeleteDefiniteAsync(string itemUri)
        {
            return this.Channel.MarkItemForDeleteDefiniteAsync(itemUri);
        }
        
        /// <inheritdoc />
        public void DocumentRestoreLogical(System.Collections.Generic.List<string> docTextUris)
        {
            this.Channel.DocumentRestoreLogical(docTextUris);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task DocumentRestoreLogicalAsync(System.Collections.Generic.List<string> docTextUris)
        {
            return this.Channel.DocumentRestoreLogicalAsync(docTextUris);
        }
        
        /// <inheritdoc />
        public void DocumentDeleteLogical(System.Collections.Generic.List<string> docTextUris)
        {
            this.Channel.DocumentDeleteLogical(docTextUris);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task DocumentDeleteLogicalAsync(System.Collections.Generic.List<string> docTextUris)
        {
            return this.Channel.DocumentDeleteLogicalAsync(docTextUris);
        }
        
        /// <inheritdoc />
        public NorneniaFileHandle FileUploadStart(byte[] data)
        {
            return this.Channel.FileUploadStart(data);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<NorneniaFileHandle> FileUploadStartAsync(byte[] data)
        {
            return this.Channel.FileUploadStartAsync(data);
        }
        
        /// <inheritdoc />
        public void FileUploadPart(NorneniaFileHandle id, byte[] data)
        {
            this.Channel.FileUploadPart(id, data);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task FileUploadPartAsync(NorneniaFileHandle id, byte[] data)
        {
            return this.Channel.FileUploadPartAsync(id, data);
        }
        
        /// <inheritdoc />
        public void FileUploadPartOffset(NorneniaFileHandle id, long offset, byte[] data)
        {
            this.Channel.FileUploadPartOffset(id, offset, data);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task FileUploadPartOffsetAsync(NorneniaFileHandle id, long offset, byte[] data)
        {
            return this.Channel.FileUploadPartOffsetAsync(id, offset, data);
        }
        
        /// <inheritdoc />
        public void FileDeletePart(NorneniaFileHandle id)
        {
            this.Channel.FileDeletePart(id);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task FileDeletePartAsync(NorneniaFileHandle id)
        {
            return this.Channel.FileDeletePartAsync(id);
        }
        
        /// <inheritdoc />
        public byte[] FileDownloadPart(NorneniaFileHandle id, long offset, int length)
        {
            return this.Channel.FileDownloadPart(id, offset, length);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<byte[]> FileDownloadPartAsync(NorneniaFileHandle id, long offset, int length)
        {
            return this.Channel.FileDownloadPartAsync(id, offset, length);
        }
        
        /// <inheritdoc />
        public string FileDownloadGetCheckSum(NorneniaFileHandle id)
        {
            return this.Channel.FileDownloadGetCheckSum(id);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> FileDownloadGetCheckSumAsync(NorneniaFileHandle id)
        {
            return this.Channel.FileDownloadGetCheckSumAsync(id);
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
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<FileDownloadPartAndCheckSumResponse> FileDownloadPartAndCheckSumAsync(FileDownloadPartAndCheckSumRequest request)
        {
            return base.Channel.FileDownloadPartAndCheckSumAsync(request);
        }
        
        /// <inheritdoc />
        public NorneniaDocument DocumentRetrieve(string itemTextUri, string textEid, bool includeContentInfo, RetrieveOptions options)
        {
            return this.Channel.DocumentRetrieve(itemTextUri, textEid, includeContentInfo, options);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<NorneniaDocument> DocumentRetrieveAsync(string itemTextUri, string textEid, bool includeContentInfo, RetrieveOptions options)
        {
            return this.Channel.DocumentRetrieveAsync(itemTextUri, textEid, includeContentInfo, options);
        }
        
        /// <inheritdoc />
        public NorneniaDocument DocumentRetrieveBySearch(int hierarchyId, string searchField, object searchValue, RetrieveOptions options)
        {
            return this.Channel.DocumentRetrieveBySearch(hierarchyId, searchField, searchValue, options);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<NorneniaDocument> DocumentRetrieveBySearchAsync(int hierarchyId, string searchField, object searchValue, RetrieveOptions options)
        {
            return this.Channel.DocumentRetrieveBySearchAsync(hierarchyId, searchField, searchValue, options);
        }
        
        /// <inheritdoc />
        public bool DocumentEnsurePdf(string textItemUri)
        {
            return this.Channel.DocumentEnsurePdf(textItemUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> DocumentEnsurePdfAsync(string textItemUri)
        {
            return this.Channel.DocumentEnsurePdfAsync(textItemUri);
        }
        
        /// <inheritdoc />
        public RetrieveAsPdfResult DocumentRetrieveAsPdf(string textItemUri, string continueId)
        {
            return this.Channel.DocumentRetrieveAsPdf(textItemUri, continueId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<RetrieveAsPdfResult> DocumentRetrieveAsPdfAsync(string textItemUri, string continueId)
        {
            return this.Channel.DocumentRetrieveAsPdfAsync(textItemUri, continueId);
        }
        
        /// <inheritdoc />
        public string DocumentCreate(string itemTextUri, NorneniaDocument webDoc, ArchiveOptions options)
        {
            return this.Channel.DocumentCreate(itemTextUri, webDoc, options);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> DocumentCreateAsync(string itemTextUri, NorneniaDocument webDoc, ArchiveOptions options)
        {
            return this.Channel.DocumentCreateAsync(itemTextUri, webDoc, options);
        }
        
        /// <inheritdoc />
        public void DocumentModify(string itemTextUri, NorneniaDocument webDoc, ArchiveOptions options)
        {
            this.Channel.DocumentModify(itemTextUri, webDoc, options);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task DocumentModifyAsync(string itemTextUri, NorneniaDocument webDoc, ArchiveOptions options)
        {
            return this.Channel.DocumentModifyAsync(itemTextUri, webDoc, options);
        }
        
        /// <inheritdoc />
        public void DocumentLock(string itemTextUri, string userMachineName)
        {
            this.Channel.DocumentLock(itemTextUri, userMachineName);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task DocumentLockAsync(string itemTextUri, string userMachineName)
        {
            return this.Channel.DocumentLockAsync(itemTextUri, userMachineName);
        }
        
        /// <inheritdoc />
        public void DocumentUnlock(string itemTextUri)
        {
            this.Channel.DocumentUnlock(itemTextUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task DocumentUnlockAsync(string itemTextUri)
        {
            return this.Channel.DocumentUnlockAsync(itemTextUri);
        }
        
        /// <inheritdoc />
        public bool DocumentRestoreVersion(string documentItemUriWithVersion, ArchiveOptions options)
        {
            return this.Channel.DocumentRestoreVersion(documentItemUriWithVersion, options);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> DocumentRestoreVersionAsync(string documentItemUriWithVersion, ArchiveOptions options)
        {
            return this.Channel.DocumentRestoreVersionAsync(documentItemUriWithVersion, options);
        }
        
        /// <inheritdoc />
        public string DocumentCopy(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument newWebDoc, ArchiveOptions options)
        {
            return this.Channel.DocumentCopy(sourceDocumentItemURI, targetFolderItemURI, newWebDoc, options);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> DocumentCopyAsync(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument newWebDoc, ArchiveOptions options)
        {
            return this.Channel.DocumentCopyAsync(sourceDocumentItemURI, targetFolderItemURI, newWebDoc, options);
        }
        
        /// <inheritdoc />
        public string DocumentMove(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument newWebDoc, ArchiveOptions options)
        {
            return this.Channel.DocumentMove(sourceDocumentItemURI, targetFolderItemURI, newWebDoc, options);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> DocumentMoveAsync(string sourceDocumentItemURI, string targetFolderItemURI, NorneniaDocument newWebDoc, ArchiveOptions options)
        {
            return this.Channel.DocumentMoveAsync(sourceDocumentItemURI, targetFolderItemURI, newWebDoc, options);
        }
        
        /// <inheritdoc />
        public bool DocumentCopyMultiple(System.Collections.Generic.List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options)
        {
            return this.Channel.DocumentCopyMultiple(sourceDocumentItemURIs, targetFolderItemURI, options);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> DocumentCopyMultipleAsync(System.Collections.Generic.List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options)
        {
            return this.Channel.DocumentCopyMultipleAsync(sourceDocumentItemURIs, targetFolderItemURI, options);
        }
        
        /// <inheritdoc />
        public bool DocumentMoveMultiple(System.Collections.Generic.List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options)
        {
            return this.Channel.DocumentMoveMultiple(sourceDocumentItemURIs, targetFolderItemURI, options);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> DocumentMoveMultipleAsync(System.Collections.Generic.List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options)
        {
            return this.Channel.DocumentMoveMultipleAsync(sourceDocumentItemURIs, targetFolderItemURI, options);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<NameValueEx> DocumentListProperties(string itemTextUri)
        {
            return this.Channel.DocumentListProperties(itemTextUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<NameValueEx>> DocumentListPropertiesAsync(string itemTextUri)
        {
            return this.Channel.DocumentListPropertiesAsync(itemTextUri);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<StorageSchemeInfo> DocumentListStorageSchemes(string itemTextUri)
        {
            return this.Channel.DocumentListStorageSchemes(itemTextUri);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<StorageSchemeInfo>> DocumentListStorageSchemesAsync(string itemTextUri)
        {
            return this.Channel.DocumentListStorageSchemesAsync(itemTextUri);
        }
        
        /// <inheritdoc />
        public int LocalizationSet(int id, string area, string language, string value)
        {
            return this.Channel.LocalizationSet(id, area, language, value);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<int> LocalizationSetAsync(int id, string area, string language, string value)
        {
            return this.Channel.LocalizationSetAsync(id, area, language, value);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<LocalizationValue> LocalizationSetAll(string area, string language, System.Collections.Generic.List<LocalizationValue> localizations)
        {
            return this.Channel.LocalizationSetAll(area, language, localizations);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LocalizationValue>> LocalizationSetAllAsync(string area, string language, System.Collections.Generic.List<LocalizationValue> localizations)
        {
            return this.Channel.LocalizationSetAllAsync(area, language, localizations);
        }
        
        /// <inheritdoc />
        public string LocalizationGetArea(int localizationId)
        {
            return this.Channel.LocalizationGetArea(localizationId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> LocalizationGetAreaAsync(int localizationId)
        {
            return this.Channel.LocalizationGetAreaAsync(localizationId);
        }
        
        /// <inheritdoc />
        public string LocalizationGet(int id, string language, bool allowDefault)
        {
            return this.Channel.LocalizationGet(id, language, allowDefault);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> LocalizationGetAsync(int id, string language, bool allowDefault)
        {
            return this.Channel.LocalizationGetAsync(id, language, allowDefault);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<LocalizationValue> LocalizationGetAll(string area, string language, bool allowDefault)
        {
            return this.Channel.LocalizationGetAll(area, language, allowDefault);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LocalizationValue>> LocalizationGetAllAsync(string area, string language, bool allowDefault)
        {
            return this.Channel.LocalizationGetAllAsync(area, language, allowDefault);
        }
        
        /// <inheritdoc />
        public void LocalizationDelete(string area, string language)
        {
            this.Channel.LocalizationDelete(area, language);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task LocalizationDeleteAsync(string area, string language)
        {
            return this.Channel.LocalizationDeleteAsync(area, language);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<LocalizationCopy> LocalizationCopyArea(string sourceArea, string targetArea)
        {
            return this.Channel.LocalizationCopyArea(sourceArea, targetArea);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LocalizationCopy>> LocalizationCopyAreaAsync(string sourceArea, string targetArea)
        {
            return this.Channel.LocalizationCopyAreaAsync(sourceArea, targetArea);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetMasterLinkRows(int masterRepId, int linkRepId, string linkRepValue, SearchOptions searchOptions)
        {
            return this.Channel.LookupGetMasterLinkRows(masterRepId, linkRepId, linkRepValue, searchOptions);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetMasterLinkRowsAsync(int masterRepId, int linkRepId, string linkRepValue, SearchOptions searchOptions)
        {
            return this.Channel.LookupGetMasterLinkRowsAsync(masterRepId, linkRepId, linkRepValue, searchOptions);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetFilteredMasterLinkRows(int masterRepId, int linkRepId, string linkRepValue, LookupOptions lookupOptions)
        {
            return this.Channel.LookupGetFilteredMasterLinkRows(masterRepId, linkRepId, linkRepValue, lookupOptions);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetFilteredMasterLinkRowsAsync(int masterRepId, int linkRepId, string linkRepValue, LookupOptions lookupOptions)
        {
            return this.Channel.LookupGetFilteredMasterLinkRowsAsync(masterRepId, linkRepId, linkRepValue, lookupOptions);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetRows(int repositoryId, string value, SearchOptions searchOptions)
        {
            return this.Channel.LookupGetRows(repositoryId, value, searchOptions);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetRowsAsync(int repositoryId, string value, SearchOptions searchOptions)
        {
            return this.Channel.LookupGetRowsAsync(repositoryId, value, searchOptions);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetFilteredRows(int repositoryId, string value, LookupOptions lookupOptions)
        {
            return this.Channel.LookupGetFilteredRows(repositoryId, value, lookupOptions);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetFilteredRowsAsync(int repositoryId, string value, LookupOptions lookupOptions)
        {
            return this.Channel.LookupGetFilteredRowsAsync(repositoryId, value, lookupOptions);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetRowsFiltered(int repositoryId, LookupOptionsWithFilters lookupOptions)
        {
            return this.Channel.LookupGetRowsFiltered(repositoryId, lookupOptions);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetRowsFilteredAsync(int repositoryId, LookupOptionsWithFilters lookupOptions)
        {
            return this.Channel.LookupGetRowsFilteredAsync(repositoryId, lookupOptions);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<LookupUpdateMultipleRows> LookupUpdateMultipleRows(string itemUriText, int repositoryId, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> values)
        {
            return this.Channel.LookupUpdateMultipleRows(itemUriText, repositoryId, values);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LookupUpdateMultipleRows>> LookupUpdateMultipleRowsAsync(string itemUriText, int repositoryId, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> values)
        {
            return this.Channel.LookupUpdateMultipleRowsAsync(itemUriText, repositoryId, values);
        }
        
        /// <inheritdoc />
        public bool LookupDeleteRows(string itemUriText, int repositoryId, System.Collections.Generic.List<int> seqIds)
        {
            return this.Channel.LookupDeleteRows(itemUriText, repositoryId, seqIds);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<bool> LookupDeleteRowsAsync(string itemUriText, int repositoryId, System.Collections.Generic.List<int> seqIds)
        {
            return this.Channel.LookupDeleteRowsAsync(itemUriText, repositoryId, seqIds);
        }
        
        /// <inheritdoc />
        public System.Collections.Generic.List<RepositoryField> LookupGetFields(int repositoryId)
        {
            return this.Channel.LookupGetFields(repositoryId);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<System.Collections.Generic.List<RepositoryField>> LookupGetFieldsAsync(int repositoryId)
        {
            return this.Channel.LookupGetFieldsAsync(repositoryId);
        }
        
        /// <inheritdoc />
        public string RepositoryCreateItem(string itemUriParent, System.Collections.Generic.List<NameValue> masterItemFields)
        {
            return this.Channel.RepositoryCreateItem(itemUriParent, masterItemFields);
        }
        
        /// <inheritdoc />
        public System.Threading.Tasks.Task<string> RepositoryCreateItemAsync(string itemUriParent, System.Collections.Generic.List<NameValue> masterItemFields)
        {
            return this.Channel.RepositoryCreateItemAsync(itemUriParent, masterItemFields);
        }
    }
}
