namespace cyroRel.API.Service
{
    using cyroRel.API.Service;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    
    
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
        
        public UserDetails UserAdminCreateUser(UserDetails newUser)
        {
            return base.Channel.UserAdminCreateUser(newUser);
        }
        
        public System.Threading.Tasks.Task<UserDetails> UserAdminCreateUserAsync(UserDetails newUser)
        {
            return base.Channel.UserAdminCreateUserAsync(newUser);
        }
        
        public UserDetails UserAdminUpdateUser(UserDetails existingUser)
        {
            return base.Channel.UserAdminUpdateUser(existingUser);
        }
        
        public System.Threading.Tasks.Task<UserDetails> UserAdminUpdateUserAsync(UserDetails existingUser)
        {
            return base.Channel.UserAdminUpdateUserAsync(existingUser);
        }
        
        public GroupDetails UserAdminCreateGroup2(GroupDetails newGroup)
        {
            return base.Channel.UserAdminCreateGroup2(newGroup);
        }
        
        public System.Threading.Tasks.Task<GroupDetails> UserAdminCreateGroup2Async(GroupDetails newGroup)
        {
            return base.Channel.UserAdminCreateGroup2Async(newGroup);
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
        
        public byte[] UserGetAnyData(string key)
        {
            return base.Channel.UserGetAnyData(key);
        }
        
        public System.Threading.Tasks.Task<byte[]> UserGetAnyDataAsync(string key)
        {
            return base.Channel.UserGetAnyDataAsync(key);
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
        
        public bool UserDisableById(int userId)
        {
            return base.Channel.UserDisableById(userId);
        }
        
        public System.Threading.Tasks.Task<bool> UserDisableByIdAsync(int userId)
        {
            return base.Channel.UserDisableByIdAsync(userId);
        }
        
        public bool UserDisableByGuid(System.Guid userGuid)
        {
            return base.Channel.UserDisableByGuid(userGuid);
        }
        
        public System.Threading.Tasks.Task<bool> UserDisableByGuidAsync(System.Guid userGuid)
        {
            return base.Channel.UserDisableByGuidAsync(userGuid);
        }
        
        public bool UserEnableById(int userId)
        {
            return base.Channel.UserEnableById(userId);
        }
        
        public System.Threading.Tasks.Task<bool> UserEnableByIdAsync(int userId)
        {
            return base.Channel.UserEnableByIdAsync(userId);
        }
        
        public bool UserEnableByGuid(System.Guid userGuid)
        {
            return base.Channel.UserEnableByGuid(userGuid);
        }
        
        public System.Threading.Tasks.Task<bool> UserEnableByGuidAsync(System.Guid userGuid)
        {
            return base.Channel.UserEnableByGuidAsync(userGuid);
        }
        
        public void UserAddToGroup(int userId, int groupId)
        {
            base.Channel.UserAddToGroup(userId, groupId);
        }
        
        public System.Threading.Tasks.Task UserAddToGroupAsync(int userId, int groupId)
        {
            return base.Channel.UserAddToGroupAsync(userId, groupId);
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
        
        public bool GroupUpdate(GroupDetails groupDetails)
        {
            return base.Channel.GroupUpdate(groupDetails);
        }
        
        public System.Threading.Tasks.Task<bool> GroupUpdateAsync(GroupDetails groupDetails)
        {
            return base.Channel.GroupUpdateAsync(groupDetails);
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
        
        public bool UserRemoveElementLink(int linkId)
        {
            return base.Channel.UserRemoveElementLink(linkId);
        }
        
        public System.Threading.Tasks.Task<bool> UserRemoveElementLinkAsync(int linkId)
        {
            return base.Channel.UserRemoveElementLinkAsync(linkId);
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
        
        public System.Collections.Generic.List<ElementLink> UserGetElementLinks()
        {
            return base.Channel.UserGetElementLinks();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ElementLink>> UserGetElementLinksAsync()
        {
            return base.Channel.UserGetElementLinksAsync();
        }
        
        public System.Collections.Generic.List<ElementLink> GlobalGetAllLinks()
        {
            return base.Channel.GlobalGetAllLinks();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ElementLink>> GlobalGetAllLinksAsync()
        {
            return base.Channel.GlobalGetAllLinksAsync();
        }
        
        public System.Collections.Generic.List<ElementLink> GlobalGetDocumentLinks()
        {
            return base.Channel.GlobalGetDocumentLinks();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ElementLink>> GlobalGetDocumentLinksAsync()
        {
            return base.Channel.GlobalGetDocumentLinksAsync();
        }
        
        public bool GlobalRemoveElementLinkByUri(string itemUri)
        {
            return base.Channel.GlobalRemoveElementLinkByUri(itemUri);
        }
        
        public System.Threading.Tasks.Task<bool> GlobalRemoveElementLinkByUriAsync(string itemUri)
        {
            return base.Channel.GlobalRemoveElementLinkByUriAsync(itemUri);
        }
        
        public void UserDeleteAllElementLink(LinkType linkType)
        {
            base.Channel.UserDeleteAllElementLink(linkType);
        }
        
        public System.Threading.Tasks.Task UserDeleteAllElementLinkAsync(LinkType linkType)
        {
            return base.Channel.UserDeleteAllElementLinkAsync(linkType);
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
        
        public System.Collections.Generic.List<ElementLink> UserGetSubscriptions()
        {
            return base.Channel.UserGetSubscriptions();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ElementLink>> UserGetSubscriptionsAsync()
        {
            return base.Channel.UserGetSubscriptionsAsync();
        }
        
        public System.Collections.Generic.List<ElementLink> GlobalGetAllSubscriptions()
        {
            return base.Channel.GlobalGetAllSubscriptions();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ElementLink>> GlobalGetAllSubscriptionsAsync()
        {
            return base.Channel.GlobalGetAllSubscriptionsAsync();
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
        
        public int UserAdminAddMembers(PrincipalInfo group, System.Collections.Generic.List<PrincipalInfo> members)
        {
            return base.Channel.UserAdminAddMembers(group, members);
        }
        
        public System.Threading.Tasks.Task<int> UserAdminAddMembersAsync(PrincipalInfo group, System.Collections.Generic.List<PrincipalInfo> members)
        {
            return base.Channel.UserAdminAddMembersAsync(group, members);
        }
        
        public int UserAdminRemoveMembers(PrincipalInfo group, System.Collections.Generic.List<PrincipalInfo> members)
        {
            return base.Channel.UserAdminRemoveMembers(group, members);
        }
        
        public System.Threading.Tasks.Task<int> UserAdminRemoveMembersAsync(PrincipalInfo group, System.Collections.Generic.List<PrincipalInfo> members)
        {
            return base.Channel.UserAdminRemoveMembersAsync(group, members);
        }
        
        public System.Collections.Generic.List<UserDetails> UserAdminGetUserDetails(System.Collections.Generic.List<int> userIds)
        {
            return base.Channel.UserAdminGetUserDetails(userIds);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<UserDetails>> UserAdminGetUserDetailsAsync(System.Collections.Generic.List<int> userIds)
        {
            return base.Channel.UserAdminGetUserDetailsAsync(userIds);
        }
        
        public System.Collections.Generic.List<GroupDetails> UserAdminGetGroupDetails(System.Collections.Generic.List<int> groupIds)
        {
            return base.Channel.UserAdminGetGroupDetails(groupIds);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<GroupDetails>> UserAdminGetGroupDetailsAsync(System.Collections.Generic.List<int> groupIds)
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
        
        public int UserAddExternal(string itemUri, string email, string name)
        {
            return base.Channel.UserAddExternal(itemUri, email, name);
        }
        
        public System.Threading.Tasks.Task<int> UserAddExternalAsync(string itemUri, string email, string name)
        {
            return base.Channel.UserAddExternalAsync(itemUri, email, name);
        }
        
        public bool UserIsEmailUniqueForCreate(string itemUri, string email)
        {
            return base.Channel.UserIsEmailUniqueForCreate(itemUri, email);
        }
        
        public System.Threading.Tasks.Task<bool> UserIsEmailUniqueForCreateAsync(string itemUri, string email)
        {
            return base.Channel.UserIsEmailUniqueForCreateAsync(itemUri, email);
        }
        
        public void CancelWorkflowProcess(int processId)
        {
            base.Channel.CancelWorkflowProcess(processId);
        }
        
        public System.Threading.Tasks.Task CancelWorkflowProcessAsync(int processId)
        {
            return base.Channel.CancelWorkflowProcessAsync(processId);
        }
        
        public System.Collections.Generic.List<NameIdOfstring> WorkflowListForUser()
        {
            return base.Channel.WorkflowListForUser();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<NameIdOfstring>> WorkflowListForUserAsync()
        {
            return base.Channel.WorkflowListForUserAsync();
        }
        
        public bool IsTaskAssignedToUser(int userId, int taskId, string wfInternalId)
        {
            return base.Channel.IsTaskAssignedToUser(userId, taskId, wfInternalId);
        }
        
        public System.Threading.Tasks.Task<bool> IsTaskAssignedToUserAsync(int userId, int taskId, string wfInternalId)
        {
            return base.Channel.IsTaskAssignedToUserAsync(userId, taskId, wfInternalId);
        }
        
        public int WorflowStart(string wfInternalId, System.Collections.Generic.List<NameValue> workflowProperties, System.Collections.Generic.List<string> documents, System.Collections.Generic.List<NameValue> documentProperties, string extendedProperties, string masterItemUri)
        {
            return base.Channel.WorflowStart(wfInternalId, workflowProperties, documents, documentProperties, extendedProperties, masterItemUri);
        }
        
        public System.Threading.Tasks.Task<int> WorflowStartAsync(string wfInternalId, System.Collections.Generic.List<NameValue> workflowProperties, System.Collections.Generic.List<string> documents, System.Collections.Generic.List<NameValue> documentProperties, string extendedProperties, string masterItemUri)
        {
            return base.Channel.WorflowStartAsync(wfInternalId, workflowProperties, documents, documentProperties, extendedProperties, masterItemUri);
        }
        
        public System.Collections.Generic.List<string> WorflowListVisibleFields(string wfInternalId)
        {
            return base.Channel.WorflowListVisibleFields(wfInternalId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> WorflowListVisibleFieldsAsync(string wfInternalId)
        {
            return base.Channel.WorflowListVisibleFieldsAsync(wfInternalId);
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
        
        public string RepositoryCreateItem(string itemUriParent, System.Collections.Generic.List<NameValue> masterItemFields)
        {
            return base.Channel.RepositoryCreateItem(itemUriParent, masterItemFields);
        }
        
        public System.Threading.Tasks.Task<string> RepositoryCreateItemAsync(string itemUriParent, System.Collections.Generic.List<NameValue> masterItemFields)
        {
            return base.Channel.RepositoryCreateItemAsync(itemUriParent, masterItemFields);
        }
        
        public System.Collections.Generic.List<NameValueEx> RepositoryGetItemInfo(string itemUri, bool getNextFolderLevelInfo)
        {
            return base.Channel.RepositoryGetItemInfo(itemUri, getNextFolderLevelInfo);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<NameValueEx>> RepositoryGetItemInfoAsync(string itemUri, bool getNextFolderLevelInfo)
        {
            return base.Channel.RepositoryGetItemInfoAsync(itemUri, getNextFolderLevelInfo);
        }
        
        public string RepositoryModifyItem(string itemUri, System.Collections.Generic.List<NameValue> masterItemFields)
        {
            return base.Channel.RepositoryModifyItem(itemUri, masterItemFields);
        }
        
        public System.Threading.Tasks.Task<string> RepositoryModifyItemAsync(string itemUri, System.Collections.Generic.List<NameValue> masterItemFields)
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
        
        public string RepositoryMoveItem(string sourceItemUri, string targetItemUri, System.Collections.Generic.List<NameValue> masterItemFields)
        {
            return base.Channel.RepositoryMoveItem(sourceItemUri, targetItemUri, masterItemFields);
        }
        
        public System.Threading.Tasks.Task<string> RepositoryMoveItemAsync(string sourceItemUri, string targetItemUri, System.Collections.Generic.List<NameValue> masterItemFields)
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
        
        public void RepositoryPublishDocuments(string targetItemUri, System.Collections.Generic.List<string> sourceDocTextUris)
        {
            base.Channel.RepositoryPublishDocuments(targetItemUri, sourceDocTextUris);
        }
        
        public System.Threading.Tasks.Task RepositoryPublishDocumentsAsync(string targetItemUri, System.Collections.Generic.List<string> sourceDocTextUris)
        {
            return base.Channel.RepositoryPublishDocumentsAsync(targetItemUri, sourceDocTextUris);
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
        
        public string RepositoryCreateItemSimple(string itemUri, System.Collections.Generic.List<SimpleNameValue> masterItemFields)
        {
            return base.Channel.RepositoryCreateItemSimple(itemUri, masterItemFields);
        }
        
        public System.Threading.Tasks.Task<string> RepositoryCreateItemSimpleAsync(string itemUri, System.Collections.Generic.List<SimpleNameValue> masterItemFields)
        {
            return base.Channel.RepositoryCreateItemSimpleAsync(itemUri, masterItemFields);
        }
        
        public string RepositoryGetItemInfoSimple(string itemUri, bool getNextFolderLevelInfo)
        {
            return base.Channel.RepositoryGetItemInfoSimple(itemUri, getNextFolderLevelInfo);
        }
        
        public System.Threading.Tasks.Task<string> RepositoryGetItemInfoSimpleAsync(string itemUri, bool getNextFolderLevelInfo)
        {
            return base.Channel.RepositoryGetItemInfoSimpleAsync(itemUri, getNextFolderLevelInfo);
        }
        
        public string RepositoryModifyItemSimple(string itemUri, System.Collections.Generic.List<SimpleNameValue> masterItemFields)
        {
            return base.Channel.RepositoryModifyItemSimple(itemUri, masterItemFields);
        }
        
        public System.Threading.Tasks.Task<string> RepositoryModifyItemSimpleAsync(string itemUri, System.Collections.Generic.List<SimpleNameValue> masterItemFields)
        {
            return base.Channel.RepositoryModifyItemSimpleAsync(itemUri, masterItemFields);
        }
        
        public bool IsItemOperationAllowedSimple(string user, Nornenia.Security.FolderRights right, string itemUri)
        {
            return base.Channel.IsItemOperationAllowedSimple(user, right, itemUri);
        }
        
        public System.Threading.Tasks.Task<bool> IsItemOperationAllowedSimpleAsync(string user, Nornenia.Security.FolderRights right, string itemUri)
        {
            return base.Channel.IsItemOperationAllowedSimpleAsync(user, right, itemUri);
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
        
        public string ItemIsNameUniqueForCreate(string parentUri, string newItemName)
        {
            return base.Channel.ItemIsNameUniqueForCreate(parentUri, newItemName);
        }
        
        public System.Threading.Tasks.Task<string> ItemIsNameUniqueForCreateAsync(string parentUri, string newItemName)
        {
            return base.Channel.ItemIsNameUniqueForCreateAsync(parentUri, newItemName);
        }
        
        public string ItemIsNameUniqueForUpdate(string itemUri, string itemName)
        {
            return base.Channel.ItemIsNameUniqueForUpdate(itemUri, itemName);
        }
        
        public System.Threading.Tasks.Task<string> ItemIsNameUniqueForUpdateAsync(string itemUri, string itemName)
        {
            return base.Channel.ItemIsNameUniqueForUpdateAsync(itemUri, itemName);
        }
        
        public NameUniqueResult ItemIsNameUnique(string parentUri, string webDavName)
        {
            return base.Channel.ItemIsNameUnique(parentUri, webDavName);
        }
        
        public System.Threading.Tasks.Task<NameUniqueResult> ItemIsNameUniqueAsync(string parentUri, string webDavName)
        {
            return base.Channel.ItemIsNameUniqueAsync(parentUri, webDavName);
        }
        
        public System.Collections.Generic.List<string> GetFieldLevelReferences(int repositoryFieldId)
        {
            return base.Channel.GetFieldLevelReferences(repositoryFieldId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetFieldLevelReferencesAsync(int repositoryFieldId)
        {
            return base.Channel.GetFieldLevelReferencesAsync(repositoryFieldId);
        }
        
        public System.Collections.Generic.List<string> GetColumnLevelReferences(string columnName, System.Collections.Generic.List<string> fullTableNames)
        {
            return base.Channel.GetColumnLevelReferences(columnName, fullTableNames);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetColumnLevelReferencesAsync(string columnName, System.Collections.Generic.List<string> fullTableNames)
        {
            return base.Channel.GetColumnLevelReferencesAsync(columnName, fullTableNames);
        }
        
        public System.Collections.Generic.List<RecycleBinEntry> RecycleBinListAll()
        {
            return base.Channel.RecycleBinListAll();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<RecycleBinEntry>> RecycleBinListAllAsync()
        {
            return base.Channel.RecycleBinListAllAsync();
        }
        
        public System.Collections.Generic.List<RecycleBinEntry> RecycleBinList()
        {
            return base.Channel.RecycleBinList();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<RecycleBinEntry>> RecycleBinListAsync()
        {
            return base.Channel.RecycleBinListAsync();
        }
        
        public bool IsItemOperationAllowed(string user, Nornenia.Security.FolderRights right, string itemUri, System.Collections.Generic.List<NameValue> properties)
        {
            return base.Channel.IsItemOperationAllowed(user, right, itemUri, properties);
        }
        
        public System.Threading.Tasks.Task<bool> IsItemOperationAllowedAsync(string user, Nornenia.Security.FolderRights right, string itemUri, System.Collections.Generic.List<NameValue> properties)
        {
            return base.Channel.IsItemOperationAllowedAsync(user, right, itemUri, properties);
        }
        
        public FolderDocumentRights HierarchyFolderRights(string itemUri)
        {
            return base.Channel.HierarchyFolderRights(itemUri);
        }
        
        public System.Threading.Tasks.Task<FolderDocumentRights> HierarchyFolderRightsAsync(string itemUri)
        {
            return base.Channel.HierarchyFolderRightsAsync(itemUri);
        }
        
        public System.Collections.Generic.List<int> HierarchyAclsListAllowed()
        {
            return base.Channel.HierarchyAclsListAllowed();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<int>> HierarchyAclsListAllowedAsync()
        {
            return base.Channel.HierarchyAclsListAllowedAsync();
        }
        
        public System.Collections.Generic.List<int> HierarchyShareListAllowedId()
        {
            return base.Channel.HierarchyShareListAllowedId();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<int>> HierarchyShareListAllowedIdAsync()
        {
            return base.Channel.HierarchyShareListAllowedIdAsync();
        }
        
        public System.Collections.Generic.List<ElementLink> HierarchyShareListAllowed()
        {
            return base.Channel.HierarchyShareListAllowed();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ElementLink>> HierarchyShareListAllowedAsync()
        {
            return base.Channel.HierarchyShareListAllowedAsync();
        }
        
        public NameUniqueResult HierarchyShareIsNameUnique(string webDavName)
        {
            return base.Channel.HierarchyShareIsNameUnique(webDavName);
        }
        
        public System.Threading.Tasks.Task<NameUniqueResult> HierarchyShareIsNameUniqueAsync(string webDavName)
        {
            return base.Channel.HierarchyShareIsNameUniqueAsync(webDavName);
        }
        
        public string HierarchyPreprocessedIdList()
        {
            return base.Channel.HierarchyPreprocessedIdList();
        }
        
        public System.Threading.Tasks.Task<string> HierarchyPreprocessedIdListAsync()
        {
            return base.Channel.HierarchyPreprocessedIdListAsync();
        }
        
        public void HierarchyCreateDefaultResultFormat(int hierarchyId)
        {
            base.Channel.HierarchyCreateDefaultResultFormat(hierarchyId);
        }
        
        public System.Threading.Tasks.Task HierarchyCreateDefaultResultFormatAsync(int hierarchyId)
        {
            return base.Channel.HierarchyCreateDefaultResultFormatAsync(hierarchyId);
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
        
        public void TestException(string message)
        {
            base.Channel.TestException(message);
        }
        
        public System.Threading.Tasks.Task TestExceptionAsync(string message)
        {
            return base.Channel.TestExceptionAsync(message);
        }
        
        public string TestEx(string message)
        {
            return base.Channel.TestEx(message);
        }
        
        public System.Threading.Tasks.Task<string> TestExAsync(string message)
        {
            return base.Channel.TestExAsync(message);
        }
        
        public System.Guid NotificationTestSend(string email, string delivery, Reoccurrence reoccurance, string expires)
        {
            return base.Channel.NotificationTestSend(email, delivery, reoccurance, expires);
        }
        
        public System.Threading.Tasks.Task<System.Guid> NotificationTestSendAsync(string email, string delivery, Reoccurrence reoccurance, string expires)
        {
            return base.Channel.NotificationTestSendAsync(email, delivery, reoccurance, expires);
        }
        
        public void NotificationTest(string email)
        {
            base.Channel.NotificationTest(email);
        }
        
        public System.Threading.Tasks.Task NotificationTestAsync(string email)
        {
            return base.Channel.NotificationTestAsync(email);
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
        
        public ItemResult GetItem(string textUri)
        {
            return base.Channel.GetItem(textUri);
        }
        
        public System.Threading.Tasks.Task<ItemResult> GetItemAsync(string textUri)
        {
            return base.Channel.GetItemAsync(textUri);
        }
        
        public FolderResult GetFolderItems(string itemTextUri, int page, string orderBy, string sortOrder)
        {
            return base.Channel.GetFolderItems(itemTextUri, page, orderBy, sortOrder);
        }
        
        public System.Threading.Tasks.Task<FolderResult> GetFolderItemsAsync(string itemTextUri, int page, string orderBy, string sortOrder)
        {
            return base.Channel.GetFolderItemsAsync(itemTextUri, page, orderBy, sortOrder);
        }
        
        public FolderResult GetFilteredFolderItems(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, SearchOptions searchOptions)
        {
            return base.Channel.GetFilteredFolderItems(itemTextUri, searchParams, searchOptions);
        }
        
        public System.Threading.Tasks.Task<FolderResult> GetFilteredFolderItemsAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, SearchOptions searchOptions)
        {
            return base.Channel.GetFilteredFolderItemsAsync(itemTextUri, searchParams, searchOptions);
        }
        
        public DocumentResult GetDocuments(string itemTextUri, int page, string orderBy, string sortOrder)
        {
            return base.Channel.GetDocuments(itemTextUri, page, orderBy, sortOrder);
        }
        
        public System.Threading.Tasks.Task<DocumentResult> GetDocumentsAsync(string itemTextUri, int page, string orderBy, string sortOrder)
        {
            return base.Channel.GetDocumentsAsync(itemTextUri, page, orderBy, sortOrder);
        }
        
        public DocumentResult GetFilteredDocuments(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, SearchOptions searchOptions)
        {
            return base.Channel.GetFilteredDocuments(itemTextUri, searchParams, searchOptions);
        }
        
        public System.Threading.Tasks.Task<DocumentResult> GetFilteredDocumentsAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, SearchOptions searchOptions)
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
        
        public ObjectPosition HierarchyGetElementPosition(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> elementPositionSearchParams, SearchOptions searchOptions)
        {
            return base.Channel.HierarchyGetElementPosition(itemTextUri, searchParams, elementPositionSearchParams, searchOptions);
        }
        
        public System.Threading.Tasks.Task<ObjectPosition> HierarchyGetElementPositionAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> elementPositionSearchParams, SearchOptions searchOptions)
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
        
        public DocumentResult HierarchySearchDocuments(string itemTextUri, System.Collections.Generic.List<object> searchFields, SearchOptions searchOptions)
        {
            return base.Channel.HierarchySearchDocuments(itemTextUri, searchFields, searchOptions);
        }
        
        public System.Threading.Tasks.Task<DocumentResult> HierarchySearchDocumentsAsync(string itemTextUri, System.Collections.Generic.List<object> searchFields, SearchOptions searchOptions)
        {
            return base.Channel.HierarchySearchDocumentsAsync(itemTextUri, searchFields, searchOptions);
        }
        
        public ObjectPosition HierarchyGetDocumentPosition(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> docPositionSearchParams, SearchOptions searchOptions)
        {
            return base.Channel.HierarchyGetDocumentPosition(itemTextUri, searchParams, docPositionSearchParams, searchOptions);
        }
        
        public System.Threading.Tasks.Task<ObjectPosition> HierarchyGetDocumentPositionAsync(string itemTextUri, System.Collections.Generic.List<SearchParam> searchParams, System.Collections.Generic.List<SearchParam> docPositionSearchParams, SearchOptions searchOptions)
        {
            return base.Channel.HierarchyGetDocumentPositionAsync(itemTextUri, searchParams, docPositionSearchParams, searchOptions);
        }
        
        public System.Collections.Generic.List<DavHierarchyItem> WebDavListHierarchyItemsByUri(string uri)
        {
            return base.Channel.WebDavListHierarchyItemsByUri(uri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<DavHierarchyItem>> WebDavListHierarchyItemsByUriAsync(string uri)
        {
            return base.Channel.WebDavListHierarchyItemsByUriAsync(uri);
        }
        
        public System.Collections.Generic.List<DavHierarchyItem> WebDavListHierarchyItemsByPath(string path)
        {
            return base.Channel.WebDavListHierarchyItemsByPath(path);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<DavHierarchyItem>> WebDavListHierarchyItemsByPathAsync(string path)
        {
            return base.Channel.WebDavListHierarchyItemsByPathAsync(path);
        }
        
        public string WebDavResolveHierarchyPath(string path)
        {
            return base.Channel.WebDavResolveHierarchyPath(path);
        }
        
        public System.Threading.Tasks.Task<string> WebDavResolveHierarchyPathAsync(string path)
        {
            return base.Channel.WebDavResolveHierarchyPathAsync(path);
        }
        
        public string WebDavResolveUriToPath(string uri)
        {
            return base.Channel.WebDavResolveUriToPath(uri);
        }
        
        public System.Threading.Tasks.Task<string> WebDavResolveUriToPathAsync(string uri)
        {
            return base.Channel.WebDavResolveUriToPathAsync(uri);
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
        
        public System.Collections.Generic.List<WebDavDocument> WebDavGetDocuments(string uri)
        {
            return base.Channel.WebDavGetDocuments(uri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<WebDavDocument>> WebDavGetDocumentsAsync(string uri)
        {
            return base.Channel.WebDavGetDocumentsAsync(uri);
        }
        
        public System.Collections.Generic.List<WebDavDocument> WebDavGetDocumentsEx(string uri, string docProperty, string docPropertyValue)
        {
            return base.Channel.WebDavGetDocumentsEx(uri, docProperty, docPropertyValue);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<WebDavDocument>> WebDavGetDocumentsExAsync(string uri, string docProperty, string docPropertyValue)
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
        
        public int RepositoryCreateElementFormatSecurityRule(int formatId, string itemUri, string name, string description)
        {
            return base.Channel.RepositoryCreateElementFormatSecurityRule(formatId, itemUri, name, description);
        }
        
        public System.Threading.Tasks.Task<int> RepositoryCreateElementFormatSecurityRuleAsync(int formatId, string itemUri, string name, string description)
        {
            return base.Channel.RepositoryCreateElementFormatSecurityRuleAsync(formatId, itemUri, name, description);
        }
        
        public void RepositoryDeleteElementFormatSecurityRule(int formatId, int ruleId)
        {
            base.Channel.RepositoryDeleteElementFormatSecurityRule(formatId, ruleId);
        }
        
        public System.Threading.Tasks.Task RepositoryDeleteElementFormatSecurityRuleAsync(int formatId, int ruleId)
        {
            return base.Channel.RepositoryDeleteElementFormatSecurityRuleAsync(formatId, ruleId);
        }
        
        public void RepositorySetElementFormatSecurityRule(Nornenia.Security.SecurityRule rule, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            base.Channel.RepositorySetElementFormatSecurityRule(rule, rights);
        }
        
        public System.Threading.Tasks.Task RepositorySetElementFormatSecurityRuleAsync(Nornenia.Security.SecurityRule rule, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights)
        {
            return base.Channel.RepositorySetElementFormatSecurityRuleAsync(rule, rights);
        }
        
        public void RepositoryDefineElementFormatSecurityRuleParameters(int ruleId, System.Collections.Generic.List<Nornenia.Security.SecurityRuleParam> securityRuleParams)
        {
            base.Channel.RepositoryDefineElementFormatSecurityRuleParameters(ruleId, securityRuleParams);
        }
        
        public System.Threading.Tasks.Task RepositoryDefineElementFormatSecurityRuleParametersAsync(int ruleId, System.Collections.Generic.List<Nornenia.Security.SecurityRuleParam> securityRuleParams)
        {
            return base.Channel.RepositoryDefineElementFormatSecurityRuleParametersAsync(ruleId, securityRuleParams);
        }
        
        public System.Collections.Generic.List<Nornenia.Security.SecurityRule> RepositoryGetElementFormatSecurityRules(int formatId)
        {
            return base.Channel.RepositoryGetElementFormatSecurityRules(formatId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Security.SecurityRule>> RepositoryGetElementFormatSecurityRulesAsync(int formatId)
        {
            return base.Channel.RepositoryGetElementFormatSecurityRulesAsync(formatId);
        }
        
        public Nornenia.Security.SecurityRule RepositoryGetElementFormatSecurityRule(int formatId, int ruleId)
        {
            return base.Channel.RepositoryGetElementFormatSecurityRule(formatId, ruleId);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Security.SecurityRule> RepositoryGetElementFormatSecurityRuleAsync(int formatId, int ruleId)
        {
            return base.Channel.RepositoryGetElementFormatSecurityRuleAsync(formatId, ruleId);
        }
        
        public AclInfo RepositoryGetSecurity(string itemUri)
        {
            return base.Channel.RepositoryGetSecurity(itemUri);
        }
        
        public System.Threading.Tasks.Task<AclInfo> RepositoryGetSecurityAsync(string itemUri)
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
        
        public void RepositoryReevaluateSecurity(string itemUri)
        {
            base.Channel.RepositoryReevaluateSecurity(itemUri);
        }
        
        public System.Threading.Tasks.Task RepositoryReevaluateSecurityAsync(string itemUri)
        {
            return base.Channel.RepositoryReevaluateSecurityAsync(itemUri);
        }
        
        public void RepositorySetPreprocessedSecurity(string itemUri, System.Collections.Generic.List<NameValue> preprocessedProperties, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, int aclId)
        {
            base.Channel.RepositorySetPreprocessedSecurity(itemUri, preprocessedProperties, rights, aclId);
        }
        
        public System.Threading.Tasks.Task RepositorySetPreprocessedSecurityAsync(string itemUri, System.Collections.Generic.List<NameValue> preprocessedProperties, System.Collections.Generic.List<Nornenia.Security.AssignedRights> rights, int aclId)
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
        
        public Nornenia.Security.SecurityRule RepositoryGetItemSecurityRule(string itemUri, int ruleId)
        {
            return base.Channel.RepositoryGetItemSecurityRule(itemUri, ruleId);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Security.SecurityRule> RepositoryGetItemSecurityRuleAsync(string itemUri, int ruleId)
        {
            return base.Channel.RepositoryGetItemSecurityRuleAsync(itemUri, ruleId);
        }
        
        public bool RepositorySetRulesOrder(string itemUri, System.Collections.Generic.List<int> ruleIdsInOrder)
        {
            return base.Channel.RepositorySetRulesOrder(itemUri, ruleIdsInOrder);
        }
        
        public System.Threading.Tasks.Task<bool> RepositorySetRulesOrderAsync(string itemUri, System.Collections.Generic.List<int> ruleIdsInOrder)
        {
            return base.Channel.RepositorySetRulesOrderAsync(itemUri, ruleIdsInOrder);
        }
        
        public AllSearchFormsSummariesDTO GetAllSearchFormsSummaries()
        {
            return base.Channel.GetAllSearchFormsSummaries();
        }
        
        public System.Threading.Tasks.Task<AllSearchFormsSummariesDTO> GetAllSearchFormsSummariesAsync()
        {
            return base.Channel.GetAllSearchFormsSummariesAsync();
        }
        
        public SearchFormData GetSearchForm(string textUri)
        {
            return base.Channel.GetSearchForm(textUri);
        }
        
        public System.Threading.Tasks.Task<SearchFormData> GetSearchFormAsync(string textUri)
        {
            return base.Channel.GetSearchFormAsync(textUri);
        }
        
        public BaseFormData GetItemForm(string textUri)
        {
            return base.Channel.GetItemForm(textUri);
        }
        
        public System.Threading.Tasks.Task<BaseFormData> GetItemFormAsync(string textUri)
        {
            return base.Channel.GetItemFormAsync(textUri);
        }
        
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> GetLookupValues(int lookupRepositoryID, string keyword, string parentKeyword)
        {
            return base.Channel.GetLookupValues(lookupRepositoryID, keyword, parentKeyword);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> GetLookupValuesAsync(int lookupRepositoryID, string keyword, string parentKeyword)
        {
            return base.Channel.GetLookupValuesAsync(lookupRepositoryID, keyword, parentKeyword);
        }
        
        public BasicForm GetForm(int formID)
        {
            return base.Channel.GetForm(formID);
        }
        
        public System.Threading.Tasks.Task<BasicForm> GetFormAsync(int formID)
        {
            return base.Channel.GetFormAsync(formID);
        }
        
        public int CreateForm(BasicForm form)
        {
            return base.Channel.CreateForm(form);
        }
        
        public System.Threading.Tasks.Task<int> CreateFormAsync(BasicForm form)
        {
            return base.Channel.CreateFormAsync(form);
        }
        
        public void UpdateForm(BasicForm form)
        {
            base.Channel.UpdateForm(form);
        }
        
        public System.Threading.Tasks.Task UpdateFormAsync(BasicForm form)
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
        
        public System.Collections.Generic.List<BasicForm> ListFormsInfo()
        {
            return base.Channel.ListFormsInfo();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<BasicForm>> ListFormsInfoAsync()
        {
            return base.Channel.ListFormsInfoAsync();
        }
        
        public System.Collections.Generic.List<BasicForm> ListFormsInfoWithXml()
        {
            return base.Channel.ListFormsInfoWithXml();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<BasicForm>> ListFormsInfoWithXmlAsync()
        {
            return base.Channel.ListFormsInfoWithXmlAsync();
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
        
        public int UserAdminCreateGroup(string groupName, string description, string emailAddress, System.Collections.Generic.List<int> groupIds, System.Collections.Generic.List<int> userIds, string componentId, bool createPublic)
        {
            return base.Channel.UserAdminCreateGroup(groupName, description, emailAddress, groupIds, userIds, componentId, createPublic);
        }
        
        public System.Threading.Tasks.Task<int> UserAdminCreateGroupAsync(string groupName, string description, string emailAddress, System.Collections.Generic.List<int> groupIds, System.Collections.Generic.List<int> userIds, string componentId, bool createPublic)
        {
            return base.Channel.UserAdminCreateGroupAsync(groupName, description, emailAddress, groupIds, userIds, componentId, createPublic);
        }
        
        public System.Collections.Generic.List<int> UserAdminSearchGroupByContains(System.Collections.Generic.List<int> userIDs)
        {
            return base.Channel.UserAdminSearchGroupByContains(userIDs);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<int>> UserAdminSearchGroupByContainsAsync(System.Collections.Generic.List<int> userIDs)
        {
            return base.Channel.UserAdminSearchGroupByContainsAsync(userIDs);
        }
        
        public System.Collections.Generic.List<UserInfo> UserAdminSearchUsers(string searchPattern)
        {
            return base.Channel.UserAdminSearchUsers(searchPattern);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<UserInfo>> UserAdminSearchUsersAsync(string searchPattern)
        {
            return base.Channel.UserAdminSearchUsersAsync(searchPattern);
        }
        
        public TenantUserDetails UserAdminListUsers(int tenantId, string searchCriteria)
        {
            return base.Channel.UserAdminListUsers(tenantId, searchCriteria);
        }
        
        public System.Threading.Tasks.Task<TenantUserDetails> UserAdminListUsersAsync(int tenantId, string searchCriteria)
        {
            return base.Channel.UserAdminListUsersAsync(tenantId, searchCriteria);
        }
        
        public System.Collections.Generic.List<GroupInfo> UserAdminSearchPrivateGroups(string searchPattern)
        {
            return base.Channel.UserAdminSearchPrivateGroups(searchPattern);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<GroupInfo>> UserAdminSearchPrivateGroupsAsync(string searchPattern)
        {
            return base.Channel.UserAdminSearchPrivateGroupsAsync(searchPattern);
        }
        
        public System.Collections.Generic.List<GroupInfo> UserAdminSearchPublicGroups(string searchPattern)
        {
            return base.Channel.UserAdminSearchPublicGroups(searchPattern);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<GroupInfo>> UserAdminSearchPublicGroupsAsync(string searchPattern)
        {
            return base.Channel.UserAdminSearchPublicGroupsAsync(searchPattern);
        }
        
        public TenantGroupDetails UserAdminListGroups(int tenantId, string searchCriteria, bool includePrivateGroups)
        {
            return base.Channel.UserAdminListGroups(tenantId, searchCriteria, includePrivateGroups);
        }
        
        public System.Threading.Tasks.Task<TenantGroupDetails> UserAdminListGroupsAsync(int tenantId, string searchCriteria, bool includePrivateGroups)
        {
            return base.Channel.UserAdminListGroupsAsync(tenantId, searchCriteria, includePrivateGroups);
        }
        
        public PrincipalSearchResult UserAdminListPrincipals(int tenantId, PrincipalSearchOptions searchOption)
        {
            return base.Channel.UserAdminListPrincipals(tenantId, searchOption);
        }
        
        public System.Threading.Tasks.Task<PrincipalSearchResult> UserAdminListPrincipalsAsync(int tenantId, PrincipalSearchOptions searchOption)
        {
            return base.Channel.UserAdminListPrincipalsAsync(tenantId, searchOption);
        }
        
        public PrincipalSearchResult UserListPrincipals(PrincipalSearchOptions searchOptions)
        {
            return base.Channel.UserListPrincipals(searchOptions);
        }
        
        public System.Threading.Tasks.Task<PrincipalSearchResult> UserListPrincipalsAsync(PrincipalSearchOptions searchOptions)
        {
            return base.Channel.UserListPrincipalsAsync(searchOptions);
        }
        
        public System.Collections.Generic.List<CustomAction> GetActions(string pagelet, int userId)
        {
            return base.Channel.GetActions(pagelet, userId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<CustomAction>> GetActionsAsync(string pagelet, int userId)
        {
            return base.Channel.GetActionsAsync(pagelet, userId);
        }
        
        public System.Collections.Generic.List<CustomAction> GetActionsByDepartment(string pagelet, int tenantId, int userId)
        {
            return base.Channel.GetActionsByDepartment(pagelet, tenantId, userId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<CustomAction>> GetActionsByDepartmentAsync(string pagelet, int tenantId, int userId)
        {
            return base.Channel.GetActionsByDepartmentAsync(pagelet, tenantId, userId);
        }
        
        public System.Collections.Generic.List<CustomAction> GetActionsMultiple(System.Collections.Generic.List<string> pagelets, int userId)
        {
            return base.Channel.GetActionsMultiple(pagelets, userId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<CustomAction>> GetActionsMultipleAsync(System.Collections.Generic.List<string> pagelets, int userId)
        {
            return base.Channel.GetActionsMultipleAsync(pagelets, userId);
        }
        
        public int ActionCreate(CustomAction customAction)
        {
            return base.Channel.ActionCreate(customAction);
        }
        
        public System.Threading.Tasks.Task<int> ActionCreateAsync(CustomAction customAction)
        {
            return base.Channel.ActionCreateAsync(customAction);
        }
        
        public void ActionUpdate(CustomAction customAction)
        {
            base.Channel.ActionUpdate(customAction);
        }
        
        public System.Threading.Tasks.Task ActionUpdateAsync(CustomAction customAction)
        {
            return base.Channel.ActionUpdateAsync(customAction);
        }
        
        public void ActionDelete(CustomAction customAction)
        {
            base.Channel.ActionDelete(customAction);
        }
        
        public System.Threading.Tasks.Task ActionDeleteAsync(CustomAction customAction)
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
        
        public bool IsRoot()
        {
            return base.Channel.IsRoot();
        }
        
        public System.Threading.Tasks.Task<bool> IsRootAsync()
        {
            return base.Channel.IsRootAsync();
        }
        
        public bool IsTenantAdmin()
        {
            return base.Channel.IsTenantAdmin();
        }
        
        public System.Threading.Tasks.Task<bool> IsTenantAdminAsync()
        {
            return base.Channel.IsTenantAdminAsync();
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
        
        public int AdminCreateDocumentRepository(DocumentRepository documentRepository)
        {
            return base.Channel.AdminCreateDocumentRepository(documentRepository);
        }
        
        public System.Threading.Tasks.Task<int> AdminCreateDocumentRepositoryAsync(DocumentRepository documentRepository)
        {
            return base.Channel.AdminCreateDocumentRepositoryAsync(documentRepository);
        }
        
        public int AdminCreateFolderRepository(FolderRepository folderRepository)
        {
            return base.Channel.AdminCreateFolderRepository(folderRepository);
        }
        
        public System.Threading.Tasks.Task<int> AdminCreateFolderRepositoryAsync(FolderRepository folderRepository)
        {
            return base.Channel.AdminCreateFolderRepositoryAsync(folderRepository);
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
        
        public FolderRepository AdminGetFolderRepository(int repositoryId)
        {
            return base.Channel.AdminGetFolderRepository(repositoryId);
        }
        
        public System.Threading.Tasks.Task<FolderRepository> AdminGetFolderRepositoryAsync(int repositoryId)
        {
            return base.Channel.AdminGetFolderRepositoryAsync(repositoryId);
        }
        
        public int AdminCreateRepositoryFields(int repositoryId)
        {
            return base.Channel.AdminCreateRepositoryFields(repositoryId);
        }
        
        public System.Threading.Tasks.Task<int> AdminCreateRepositoryFieldsAsync(int repositoryId)
        {
            return base.Channel.AdminCreateRepositoryFieldsAsync(repositoryId);
        }
        
        public System.Collections.Generic.List<SecurityInfoForArchiveUnit> AdminGetUsedSecurityForArchiveUnit(System.Nullable<short> archiveId, System.Collections.Generic.List<short> archiveUnitIds)
        {
            return base.Channel.AdminGetUsedSecurityForArchiveUnit(archiveId, archiveUnitIds);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<SecurityInfoForArchiveUnit>> AdminGetUsedSecurityForArchiveUnitAsync(System.Nullable<short> archiveId, System.Collections.Generic.List<short> archiveUnitIds)
        {
            return base.Channel.AdminGetUsedSecurityForArchiveUnitAsync(archiveId, archiveUnitIds);
        }
        
        public RepositorySecurityMode AdminUsedSecurityForFolder(string owner, string tableName)
        {
            return base.Channel.AdminUsedSecurityForFolder(owner, tableName);
        }
        
        public System.Threading.Tasks.Task<RepositorySecurityMode> AdminUsedSecurityForFolderAsync(string owner, string tableName)
        {
            return base.Channel.AdminUsedSecurityForFolderAsync(owner, tableName);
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
        
        public System.Collections.Generic.List<ColumnInfo1> AdminGetLookupColumns(int repositoryId)
        {
            return base.Channel.AdminGetLookupColumns(repositoryId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ColumnInfo1>> AdminGetLookupColumnsAsync(int repositoryId)
        {
            return base.Channel.AdminGetLookupColumnsAsync(repositoryId);
        }
        
        public void AdminAddLookupColumns(int repositoryId, System.Collections.Generic.List<ColumnInfo1> columnsToAdd)
        {
            base.Channel.AdminAddLookupColumns(repositoryId, columnsToAdd);
        }
        
        public System.Threading.Tasks.Task AdminAddLookupColumnsAsync(int repositoryId, System.Collections.Generic.List<ColumnInfo1> columnsToAdd)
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
        
        public System.Collections.Generic.List<ColumnInfo1> AdminListValidColumnTypes()
        {
            return base.Channel.AdminListValidColumnTypes();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ColumnInfo1>> AdminListValidColumnTypesAsync()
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
        
        public System.Collections.Generic.List<HierarchyInfo> AdminGetHierarchies(int tenantId)
        {
            return base.Channel.AdminGetHierarchies(tenantId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<HierarchyInfo>> AdminGetHierarchiesAsync(int tenantId)
        {
            return base.Channel.AdminGetHierarchiesAsync(tenantId);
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
        
        public System.Collections.Generic.List<AccessControlList> AdminGetACLs(int tenantId, AclObjectType aclType)
        {
            return base.Channel.AdminGetACLs(tenantId, aclType);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<AccessControlList>> AdminGetACLsAsync(int tenantId, AclObjectType aclType)
        {
            return base.Channel.AdminGetACLsAsync(tenantId, aclType);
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
            cyroRel.API.Service.AdSyncGetJobRequest inValue = new cyroRel.API.Service.AdSyncGetJobRequest();
            inValue.jobId = jobId;
            cyroRel.API.Service.AdSyncGetJobResponse retVal = ((cyroRel.API.Service.INorneniaWCF)(this)).AdSyncGetJob(inValue);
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
        
        public DocumentFolderDTO GetDocumentFolder(string norneniaUriText)
        {
            return base.Channel.GetDocumentFolder(norneniaUriText);
        }
        
        public System.Threading.Tasks.Task<DocumentFolderDTO> GetDocumentFolderAsync(string norneniaUriText)
        {
            return base.Channel.GetDocumentFolderAsync(norneniaUriText);
        }
        
        public DocumentContentFolderDTO GetDocumentContents(string eid)
        {
            return base.Channel.GetDocumentContents(eid);
        }
        
        public System.Threading.Tasks.Task<DocumentContentFolderDTO> GetDocumentContentsAsync(string eid)
        {
            return base.Channel.GetDocumentContentsAsync(eid);
        }
        
        public bool IsDocumentOperationAllowed(string user, Nornenia.Security.DocumentRights right, string docUri, System.Collections.Generic.List<NameValue> properties)
        {
            return base.Channel.IsDocumentOperationAllowed(user, right, docUri, properties);
        }
        
        public System.Threading.Tasks.Task<bool> IsDocumentOperationAllowedAsync(string user, Nornenia.Security.DocumentRights right, string docUri, System.Collections.Generic.List<NameValue> properties)
        {
            return base.Channel.IsDocumentOperationAllowedAsync(user, right, docUri, properties);
        }
        
        public string DocumentIsNameUniqueForCreate(string textUri, string newDocName)
        {
            return base.Channel.DocumentIsNameUniqueForCreate(textUri, newDocName);
        }
        
        public System.Threading.Tasks.Task<string> DocumentIsNameUniqueForCreateAsync(string textUri, string newDocName)
        {
            return base.Channel.DocumentIsNameUniqueForCreateAsync(textUri, newDocName);
        }
        
        public string DocumentIsNameUniqueForUpdate(string textUri, string docName)
        {
            return base.Channel.DocumentIsNameUniqueForUpdate(textUri, docName);
        }
        
        public System.Threading.Tasks.Task<string> DocumentIsNameUniqueForUpdateAsync(string textUri, string docName)
        {
            return base.Channel.DocumentIsNameUniqueForUpdateAsync(textUri, docName);
        }
        
        public NameUniqueResult DocumentIsNameUnique(string textUri, string webDavName)
        {
            return base.Channel.DocumentIsNameUnique(textUri, webDavName);
        }
        
        public System.Threading.Tasks.Task<NameUniqueResult> DocumentIsNameUniqueAsync(string textUri, string webDavName)
        {
            return base.Channel.DocumentIsNameUniqueAsync(textUri, webDavName);
        }
        
        public System.Collections.Generic.List<object> DocumentVersions(string textUri, bool excludeContentInfo)
        {
            return base.Channel.DocumentVersions(textUri, excludeContentInfo);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<object>> DocumentVersionsAsync(string textUri, bool excludeContentInfo)
        {
            return base.Channel.DocumentVersionsAsync(textUri, excludeContentInfo);
        }
        
        public DocumentDeleteResult.FailedPurgedItem DocumentCleanupVersion(string documentItemUri, System.Collections.Generic.List<int> keepVersions)
        {
            return base.Channel.DocumentCleanupVersion(documentItemUri, keepVersions);
        }
        
        public System.Threading.Tasks.Task<DocumentDeleteResult.FailedPurgedItem> DocumentCleanupVersionAsync(string documentItemUri, System.Collections.Generic.List<int> keepVersions)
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
        
        public bool IsFileAllowed(short archive, short unit, string fileName, long fileSize)
        {
            return base.Channel.IsFileAllowed(archive, unit, fileName, fileSize);
        }
        
        public System.Threading.Tasks.Task<bool> IsFileAllowedAsync(short archive, short unit, string fileName, long fileSize)
        {
            return base.Channel.IsFileAllowedAsync(archive, unit, fileName, fileSize);
        }
        
        public DocumentRightList DocumentRights(string itemUri)
        {
            return base.Channel.DocumentRights(itemUri);
        }
        
        public System.Threading.Tasks.Task<DocumentRightList> DocumentRightsAsync(string itemUri)
        {
            return base.Channel.DocumentRightsAsync(itemUri);
        }
        
        public bool IsFileAllowedRepositoryName(string repositoryName, string fileName, long fileSize)
        {
            return base.Channel.IsFileAllowedRepositoryName(repositoryName, fileName, fileSize);
        }
        
        public System.Threading.Tasks.Task<bool> IsFileAllowedRepositoryNameAsync(string repositoryName, string fileName, long fileSize)
        {
            return base.Channel.IsFileAllowedRepositoryNameAsync(repositoryName, fileName, fileSize);
        }
        
        public bool IsFileAllowedRepositoryId(int repositoryId, string fileName, long fileSize)
        {
            return base.Channel.IsFileAllowedRepositoryId(repositoryId, fileName, fileSize);
        }
        
        public System.Threading.Tasks.Task<bool> IsFileAllowedRepositoryIdAsync(int repositoryId, string fileName, long fileSize)
        {
            return base.Channel.IsFileAllowedRepositoryIdAsync(repositoryId, fileName, fileSize);
        }
        
        public DocumentDeleteResult DocumentDelete(System.Collections.Generic.List<string> docTextUris, bool purge)
        {
            return base.Channel.DocumentDelete(docTextUris, purge);
        }
        
        public System.Threading.Tasks.Task<DocumentDeleteResult> DocumentDeleteAsync(System.Collections.Generic.List<string> docTextUris, bool purge)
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
        
        public void DeleteDocumentsFromDesk(System.Collections.Generic.List<string> docTextUris)
        {
            base.Channel.DeleteDocumentsFromDesk(docTextUris);
        }
        
        public System.Threading.Tasks.Task DeleteDocumentsFromDeskAsync(System.Collections.Generic.List<string> docTextUris)
        {
            return base.Channel.DeleteDocumentsFromDeskAsync(docTextUris);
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
            cyroRel.API.Service.FileDownloadPartAndCheckSumRequest inValue = new cyroRel.API.Service.FileDownloadPartAndCheckSumRequest();
            inValue.id = id;
            inValue.offset = offset;
            inValue.length = length;
            cyroRel.API.Service.FileDownloadPartAndCheckSumResponse retVal = ((cyroRel.API.Service.INorneniaWCF)(this)).FileDownloadPartAndCheckSum(inValue);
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
        
        public RetrieveAsPdfResult DocumentRetrieveAsPdf(string textItemUri, string continueId)
        {
            return base.Channel.DocumentRetrieveAsPdf(textItemUri, continueId);
        }
        
        public System.Threading.Tasks.Task<RetrieveAsPdfResult> DocumentRetrieveAsPdfAsync(string textItemUri, string continueId)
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
        
        public System.Collections.Generic.List<NameValueEx> DocumentListProperties(string itemTextUri)
        {
            return base.Channel.DocumentListProperties(itemTextUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<NameValueEx>> DocumentListPropertiesAsync(string itemTextUri)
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
        
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetMasterLinkRows(int masterRepId, int linkRepId, string linkRepValue, SearchOptions searchOptions)
        {
            return base.Channel.LookupGetMasterLinkRows(masterRepId, linkRepId, linkRepValue, searchOptions);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetMasterLinkRowsAsync(int masterRepId, int linkRepId, string linkRepValue, SearchOptions searchOptions)
        {
            return base.Channel.LookupGetMasterLinkRowsAsync(masterRepId, linkRepId, linkRepValue, searchOptions);
        }
        
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetFilteredMasterLinkRows(int masterRepId, int linkRepId, string linkRepValue, LookupOptions lookupOptions)
        {
            return base.Channel.LookupGetFilteredMasterLinkRows(masterRepId, linkRepId, linkRepValue, lookupOptions);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetFilteredMasterLinkRowsAsync(int masterRepId, int linkRepId, string linkRepValue, LookupOptions lookupOptions)
        {
            return base.Channel.LookupGetFilteredMasterLinkRowsAsync(masterRepId, linkRepId, linkRepValue, lookupOptions);
        }
        
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetRows(int repositoryId, string value, SearchOptions searchOptions)
        {
            return base.Channel.LookupGetRows(repositoryId, value, searchOptions);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetRowsAsync(int repositoryId, string value, SearchOptions searchOptions)
        {
            return base.Channel.LookupGetRowsAsync(repositoryId, value, searchOptions);
        }
        
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> LookupGetFilteredRows(int repositoryId, string value, LookupOptions lookupOptions)
        {
            return base.Channel.LookupGetFilteredRows(repositoryId, value, lookupOptions);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> LookupGetFilteredRowsAsync(int repositoryId, string value, LookupOptions lookupOptions)
        {
            return base.Channel.LookupGetFilteredRowsAsync(repositoryId, value, lookupOptions);
        }
        
        public int LookupUpdateRows(string itemUriText, int repositoryId, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> values)
        {
            return base.Channel.LookupUpdateRows(itemUriText, repositoryId, values);
        }
        
        public System.Threading.Tasks.Task<int> LookupUpdateRowsAsync(string itemUriText, int repositoryId, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> values)
        {
            return base.Channel.LookupUpdateRowsAsync(itemUriText, repositoryId, values);
        }
        
        public bool LookupDeleteRows(string itemUriText, int repositoryId, System.Collections.Generic.List<int> seqIds)
        {
            return base.Channel.LookupDeleteRows(itemUriText, repositoryId, seqIds);
        }
        
        public System.Threading.Tasks.Task<bool> LookupDeleteRowsAsync(string itemUriText, int repositoryId, System.Collections.Generic.List<int> seqIds)
        {
            return base.Channel.LookupDeleteRowsAsync(itemUriText, repositoryId, seqIds);
        }
        
        public System.Collections.Generic.List<RepositoryField> LookupGetFields(int repositoryId)
        {
            return base.Channel.LookupGetFields(repositoryId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<RepositoryField>> LookupGetFieldsAsync(int repositoryId)
        {
            return base.Channel.LookupGetFieldsAsync(repositoryId);
        }
        
        public HierarchyFolderDTO GetHierarchyFolder(string norneniaUri)
        {
            return base.Channel.GetHierarchyFolder(norneniaUri);
        }
        
        public System.Threading.Tasks.Task<HierarchyFolderDTO> GetHierarchyFolderAsync(string norneniaUri)
        {
            return base.Channel.GetHierarchyFolderAsync(norneniaUri);
        }
    }
}
