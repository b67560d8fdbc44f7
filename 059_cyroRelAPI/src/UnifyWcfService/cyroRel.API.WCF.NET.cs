namespace cyroRel.API.UnifyWcfService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public class UnifyWcfClient : System.ServiceModel.ClientBase<IUnifyWcf>, IUnifyWcf {
        public UnifyWcfClient() : 
                base(UnifyWcfClient.GetDefaultBinding(), UnifyWcfClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.WSHttpBinding_IUnifyWcf.ToString();
        }
        
        public UnifyWcfClient(EndpointConfiguration endpointConfiguration) : 
                base(UnifyWcfClient.GetBindingForEndpoint(endpointConfiguration), UnifyWcfClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public UnifyWcfClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(UnifyWcfClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public UnifyWcfClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(UnifyWcfClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public UnifyWcfClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool Ping() {
            return base.Channel.Ping();
        }
        
        public System.Threading.Tasks.Task<bool> PingAsync() {
            return base.Channel.PingAsync();
        }
        
        public string Fail(string exceptionType) {
            return base.Channel.Fail(exceptionType);
        }
        
        public System.Threading.Tasks.Task<string> FailAsync(string exceptionType) {
            return base.Channel.FailAsync(exceptionType);
        }
        
        public string WhoAmI() {
            return base.Channel.WhoAmI();
        }
        
        public System.Threading.Tasks.Task<string> WhoAmIAsync() {
            return base.Channel.WhoAmIAsync();
        }
        
        public System.Collections.Generic.List<cyroRel.Common.HierarchyInfoWCF> AdminGetAllHierarchies(int? tenantId, int? repositoryId) {
            return base.Channel.AdminGetAllHierarchies(tenantId, repositoryId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.HierarchyInfoWCF>> AdminGetAllHierarchiesAsync(int? tenantId, int? repositoryId) {
            return base.Channel.AdminGetAllHierarchiesAsync(tenantId, repositoryId);
        }
        
        [System.Obsolete("Will be removed 2026.3! Replaced by ServiceVersionCheckEx", true)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceVersionCheckResponse IUnifyWcf.ServiceVersionCheck(ServiceVersionCheckRequest request) {
            return base.Channel.ServiceVersionCheck(request);
        }
        
        [System.Obsolete("Will be removed 2026.3! Replaced by ServiceVersionCheckEx", true)]
        public bool ServiceVersionCheck(Nornenia.Unify.Common.ServiceVersion clientVersion, out Nornenia.Unify.Common.ServiceVersion serverVersion) {
            ServiceVersionCheckRequest inValue = new ServiceVersionCheckRequest();
            inValue.clientVersion = clientVersion;
            ServiceVersionCheckResponse retVal = ((IUnifyWcf)(this)).ServiceVersionCheck(inValue);
            serverVersion = retVal.serverVersion;
            return retVal.ServiceVersionCheckResult;
        }
        
        [System.Obsolete("Will be removed 2026.3! Replaced by ServiceVersionCheckExAsync", true)]
        public System.Threading.Tasks.Task<ServiceVersionCheckResponse> ServiceVersionCheckAsync(ServiceVersionCheckRequest request) {
            return base.Channel.ServiceVersionCheckAsync(request);
        }
        
        public (bool, Nornenia.Unify.Common.ServiceVersion, string) ServiceVersionCheckEx(Nornenia.Unify.Common.ServiceVersion clientVersion) {
            return base.Channel.ServiceVersionCheckEx(clientVersion);
        }
        
        public System.Threading.Tasks.Task<(bool, Nornenia.Unify.Common.ServiceVersion, string)> ServiceVersionCheckExAsync(Nornenia.Unify.Common.ServiceVersion clientVersion) {
            return base.Channel.ServiceVersionCheckExAsync(clientVersion);
        }
        
        public Nornenia.Unify.Common.InitProviderResult Bundle_InitProvider(bool slim) {
            return base.Channel.Bundle_InitProvider(slim);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.InitProviderResult> Bundle_InitProviderAsync(bool slim) {
            return base.Channel.Bundle_InitProviderAsync(slim);
        }
        
        public string GetBreadcrumb(string itemUri) {
            return base.Channel.GetBreadcrumb(itemUri);
        }
        
        public System.Threading.Tasks.Task<string> GetBreadcrumbAsync(string itemUri) {
            return base.Channel.GetBreadcrumbAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.BreadcrumbItem> GetBreadcrumbPath(string itemUri) {
            return base.Channel.GetBreadcrumbPath(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.BreadcrumbItem>> GetBreadcrumbPathAsync(string itemUri) {
            return base.Channel.GetBreadcrumbPathAsync(itemUri);
        }
        
        public Nornenia.Unify.Common.ToolTipData GetToolTipData(string itemUri) {
            return base.Channel.GetToolTipData(itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.ToolTipData> GetToolTipDataAsync(string itemUri) {
            return base.Channel.GetToolTipDataAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetFolderItemsBySiteTypeWithLinks(Nornenia.Unify.Common.HierarchySiteType siteType) {
            return base.Channel.GetFolderItemsBySiteTypeWithLinks(siteType);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetFolderItemsBySiteTypeWithLinksAsync(Nornenia.Unify.Common.HierarchySiteType siteType) {
            return base.Channel.GetFolderItemsBySiteTypeWithLinksAsync(siteType);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetTreeItemChildsWithLinks(string itemUriOrLink) {
            return base.Channel.GetTreeItemChildsWithLinks(itemUriOrLink);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetTreeItemChildsWithLinksAsync(string itemUriOrLink) {
            return base.Channel.GetTreeItemChildsWithLinksAsync(itemUriOrLink);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetTreeItemChilds(Nornenia.Unify.Common.DocListPageRequest request) {
            return base.Channel.GetTreeItemChilds(request);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetTreeItemChildsAsync(Nornenia.Unify.Common.DocListPageRequest request) {
            return base.Channel.GetTreeItemChildsAsync(request);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetTreeItemsDownToItem(string itemUri, bool? includeDeleted) {
            return base.Channel.GetTreeItemsDownToItem(itemUri, includeDeleted);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetTreeItemsDownToItemAsync(string itemUri, bool? includeDeleted) {
            return base.Channel.GetTreeItemsDownToItemAsync(itemUri, includeDeleted);
        }
        
        public System.Tuple<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>, Nornenia.Unify.Common.HierarchyDocument> GetTreeItemsDownToItemWithDocument(string path) {
            return base.Channel.GetTreeItemsDownToItemWithDocument(path);
        }
        
        public System.Threading.Tasks.Task<System.Tuple<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>, Nornenia.Unify.Common.HierarchyDocument>> GetTreeItemsDownToItemWithDocumentAsync(string path) {
            return base.Channel.GetTreeItemsDownToItemWithDocumentAsync(path);
        }
        
        public Nornenia.Unify.Common.TreeItem GetTreeItemWithLinks(string itemUriOrLink) {
            return base.Channel.GetTreeItemWithLinks(itemUriOrLink);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.TreeItem> GetTreeItemWithLinksAsync(string itemUriOrLink) {
            return base.Channel.GetTreeItemWithLinksAsync(itemUriOrLink);
        }
        
        public void DeleteItemDependentObjects(string itemUri) {
            base.Channel.DeleteItemDependentObjects(itemUri);
        }
        
        public System.Threading.Tasks.Task DeleteItemDependentObjectsAsync(string itemUri) {
            return base.Channel.DeleteItemDependentObjectsAsync(itemUri);
        }
        
        public Nornenia.Unify.Common.HierarchyElement GetHierarchyElement(string itemUri) {
            return base.Channel.GetHierarchyElement(itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.HierarchyElement> GetHierarchyElementAsync(string itemUri) {
            return base.Channel.GetHierarchyElementAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetHierarchyElementChildsWithLinks(string itemUriOrLink) {
            return base.Channel.GetHierarchyElementChildsWithLinks(itemUriOrLink);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetHierarchyElementChildsWithLinksAsync(string itemUriOrLink) {
            return base.Channel.GetHierarchyElementChildsWithLinksAsync(itemUriOrLink);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetHierarchyElementsBySiteTypeWithLinks(Nornenia.Unify.Common.HierarchySiteType siteType) {
            return base.Channel.GetHierarchyElementsBySiteTypeWithLinks(siteType);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetHierarchyElementsBySiteTypeWithLinksAsync(Nornenia.Unify.Common.HierarchySiteType siteType) {
            return base.Channel.GetHierarchyElementsBySiteTypeWithLinksAsync(siteType);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.SiteItem> ListHierarchyAreas(Nornenia.Unify.Common.HierarchySiteType types) {
            return base.Channel.ListHierarchyAreas(types);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.SiteItem>> ListHierarchyAreasAsync(Nornenia.Unify.Common.HierarchySiteType types) {
            return base.Channel.ListHierarchyAreasAsync(types);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetRecycleBinElements() {
            return base.Channel.GetRecycleBinElements();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetRecycleBinElementsAsync() {
            return base.Channel.GetRecycleBinElementsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetRecycleBinDocuments() {
            return base.Channel.GetRecycleBinDocuments();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetRecycleBinDocumentsAsync() {
            return base.Channel.GetRecycleBinDocumentsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetRecycleBinItems() {
            return base.Channel.GetRecycleBinItems();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetRecycleBinItemsAsync() {
            return base.Channel.GetRecycleBinItemsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> RecycleBin_GetDocuments(Nornenia.Unify.Common.DocListPageRequest pageRequest, bool includeMarkForDeletion) {
            return base.Channel.RecycleBin_GetDocuments(pageRequest, includeMarkForDeletion);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> RecycleBin_GetDocumentsAsync(Nornenia.Unify.Common.DocListPageRequest pageRequest, bool includeMarkForDeletion) {
            return base.Channel.RecycleBin_GetDocumentsAsync(pageRequest, includeMarkForDeletion);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetFavoriteElementsWithLinks() {
            return base.Channel.GetFavoriteElementsWithLinks();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetFavoriteElementsWithLinksAsync() {
            return base.Channel.GetFavoriteElementsWithLinksAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetFavoriteDocuments() {
            return base.Channel.GetFavoriteDocuments();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetFavoriteDocumentsAsync() {
            return base.Channel.GetFavoriteDocumentsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetFavoriteItemsWithLinks() {
            return base.Channel.GetFavoriteItemsWithLinks();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetFavoriteItemsWithLinksAsync() {
            return base.Channel.GetFavoriteItemsWithLinksAsync();
        }
        
        public System.Collections.Generic.List<string> GetFavoriteItemUris() {
            return base.Channel.GetFavoriteItemUris();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetFavoriteItemUrisAsync() {
            return base.Channel.GetFavoriteItemUrisAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetDocumentVersions(string documentItemUri) {
            return base.Channel.GetDocumentVersions(documentItemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetDocumentVersionsAsync(string documentItemUri) {
            return base.Channel.GetDocumentVersionsAsync(documentItemUri);
        }
        
        public Nornenia.Unify.Common.ListDocumentVersionsResult DocumentListVersions(Nornenia.Unify.Common.ListDocumentVersionsRequest listDocumentVersions) {
            return base.Channel.DocumentListVersions(listDocumentVersions);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.ListDocumentVersionsResult> DocumentListVersionsAsync(Nornenia.Unify.Common.ListDocumentVersionsRequest listDocumentVersions) {
            return base.Channel.DocumentListVersionsAsync(listDocumentVersions);
        }
        
        public Nornenia.Unify.Common.HierarchyDocument GetDocument(string documentItemUri, bool returnDeleted) {
            return base.Channel.GetDocument(documentItemUri, returnDeleted);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.HierarchyDocument> GetDocumentAsync(string documentItemUri, bool returnDeleted) {
            return base.Channel.GetDocumentAsync(documentItemUri, returnDeleted);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetMultipleDocuments(System.Collections.Generic.List<string> itemUris, bool returnDeleted, bool returnRemaining) {
            return base.Channel.GetMultipleDocuments(itemUris, returnDeleted, returnRemaining);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetMultipleDocumentsAsync(System.Collections.Generic.List<string> itemUris, bool returnDeleted, bool returnRemaining) {
            return base.Channel.GetMultipleDocumentsAsync(itemUris, returnDeleted, returnRemaining);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetDocumentsWithLinks(string itemUri) {
            return base.Channel.GetDocumentsWithLinks(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetDocumentsWithLinksAsync(string itemUri) {
            return base.Channel.GetDocumentsWithLinksAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetDocumentsBySearchQuery(Nornenia.Unify.Common.Search.SearchQuery searchQuery) {
            return base.Channel.GetDocumentsBySearchQuery(searchQuery);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetDocumentsBySearchQueryAsync(Nornenia.Unify.Common.Search.SearchQuery searchQuery) {
            return base.Channel.GetDocumentsBySearchQueryAsync(searchQuery);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfo> ListElementFormatsHierarchy(Nornenia.Unify.Common.ElementType type, int siteId, int hierarchyId) {
            return base.Channel.ListElementFormatsHierarchy(type, siteId, hierarchyId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfo>> ListElementFormatsHierarchyAsync(Nornenia.Unify.Common.ElementType type, int siteId, int hierarchyId) {
            return base.Channel.ListElementFormatsHierarchyAsync(type, siteId, hierarchyId);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfoWithCount> ListElementFormatsForElement(Nornenia.Unify.Common.HierarchyElement element, Nornenia.Unify.Common.ElementType type, bool listAllElementTypes) {
            return base.Channel.ListElementFormatsForElement(element, type, listAllElementTypes);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfoWithCount>> ListElementFormatsForElementAsync(Nornenia.Unify.Common.HierarchyElement element, Nornenia.Unify.Common.ElementType type, bool listAllElementTypes) {
            return base.Channel.ListElementFormatsForElementAsync(element, type, listAllElementTypes);
        }
        
        public Nornenia.Unify.Common.ElementFormat GetElementFormat(int ownerFormatId) {
            return base.Channel.GetElementFormat(ownerFormatId);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.ElementFormat> GetElementFormatAsync(int ownerFormatId) {
            return base.Channel.GetElementFormatAsync(ownerFormatId);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.MailFieldViewSettings> GetMailFieldViewSettings() {
            return base.Channel.GetMailFieldViewSettings();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.MailFieldViewSettings>> GetMailFieldViewSettingsAsync() {
            return base.Channel.GetMailFieldViewSettingsAsync();
        }
        
        public Nornenia.Unify.Common.ElementFormat GetElementFormatByItemUri(string itemURI) {
            return base.Channel.GetElementFormatByItemUri(itemURI);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.ElementFormat> GetElementFormatByItemUriAsync(string itemURI) {
            return base.Channel.GetElementFormatByItemUriAsync(itemURI);
        }
        
        public int CreateElementFormat(Nornenia.Unify.Common.ElementFormat elementFormat) {
            return base.Channel.CreateElementFormat(elementFormat);
        }
        
        public System.Threading.Tasks.Task<int> CreateElementFormatAsync(Nornenia.Unify.Common.ElementFormat elementFormat) {
            return base.Channel.CreateElementFormatAsync(elementFormat);
        }
        
        public int DeleteElementFormat(int elementFormatId) {
            return base.Channel.DeleteElementFormat(elementFormatId);
        }
        
        public System.Threading.Tasks.Task<int> DeleteElementFormatAsync(int elementFormatId) {
            return base.Channel.DeleteElementFormatAsync(elementFormatId);
        }
        
        public bool ModifyElementFormat(Nornenia.Unify.Common.ElementFormat format) {
            return base.Channel.ModifyElementFormat(format);
        }
        
        public System.Threading.Tasks.Task<bool> ModifyElementFormatAsync(Nornenia.Unify.Common.ElementFormat format) {
            return base.Channel.ModifyElementFormatAsync(format);
        }
        
        public int ModifyElementFormatOwner(int formatId, Nornenia.Unify.Common.ElementFormat format, bool clearUserFormats) {
            return base.Channel.ModifyElementFormatOwner(formatId, format, clearUserFormats);
        }
        
        public System.Threading.Tasks.Task<int> ModifyElementFormatOwnerAsync(int formatId, Nornenia.Unify.Common.ElementFormat format, bool clearUserFormats) {
            return base.Channel.ModifyElementFormatOwnerAsync(formatId, format, clearUserFormats);
        }
        
        public System.Collections.Generic.List<int> ApplyElementFormat(Nornenia.Unify.Common.HierarchyElement element, Nornenia.Unify.Common.ElementFormatScope scope, Nornenia.Unify.Common.ElementFormatInfo formatInfo) {
            return base.Channel.ApplyElementFormat(element, scope, formatInfo);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<int>> ApplyElementFormatAsync(Nornenia.Unify.Common.HierarchyElement element, Nornenia.Unify.Common.ElementFormatScope scope, Nornenia.Unify.Common.ElementFormatInfo formatInfo) {
            return base.Channel.ApplyElementFormatAsync(element, scope, formatInfo);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.DocumentWithShareInfo> GetSharedDocuments() {
            return base.Channel.GetSharedDocuments();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.DocumentWithShareInfo>> GetSharedDocumentsAsync() {
            return base.Channel.GetSharedDocumentsAsync();
        }
        
        [System.Obsolete("Will be removed after 2026.3! Use GetShareInfosElements and GetShareInfosDocuments instead!", true)]
        public System.Tuple<System.Collections.Generic.List<Nornenia.Unify.Common.ElementShareInfo>, System.Collections.Generic.List<Nornenia.Unify.Common.DocumentShareInfo>> GetShareInfos() {
            return base.Channel.GetShareInfos();
        }
        
        [System.Obsolete("Will be removed after 2026.3! Use GetShareInfosElements and GetShareInfosDocuments instead!", true)]
        public System.Threading.Tasks.Task<System.Tuple<System.Collections.Generic.List<Nornenia.Unify.Common.ElementShareInfo>, System.Collections.Generic.List<Nornenia.Unify.Common.DocumentShareInfo>>> GetShareInfosAsync() {
            return base.Channel.GetShareInfosAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ElementShareInfo> GetShareInfosElements(string itemUri, int? shareId, bool withoutPermissions, bool calculateBreadCrumb) {
            return base.Channel.GetShareInfosElements(itemUri, shareId, withoutPermissions, calculateBreadCrumb);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementShareInfo>> GetShareInfosElementsAsync(string itemUri, int? shareId, bool withoutPermissions, bool calculateBreadCrumb) {
            return base.Channel.GetShareInfosElementsAsync(itemUri, shareId, withoutPermissions, calculateBreadCrumb);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.DocumentShareInfo> GetShareInfosDocuments(string itemUri, int? shareId, bool withoutPermissions, bool calculateBreadCrumb) {
            return base.Channel.GetShareInfosDocuments(itemUri, shareId, withoutPermissions, calculateBreadCrumb);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.DocumentShareInfo>> GetShareInfosDocumentsAsync(string itemUri, int? shareId, bool withoutPermissions, bool calculateBreadCrumb) {
            return base.Channel.GetShareInfosDocumentsAsync(itemUri, shareId, withoutPermissions, calculateBreadCrumb);
        }
        
        public string ShareElement(Nornenia.Unify.Common.ElementShareInfo shareInfo, bool disableMailNotification, System.Collections.Generic.List<int> notificationUsers, System.Collections.Generic.List<int> notificationGroups) {
            return base.Channel.ShareElement(shareInfo, disableMailNotification, notificationUsers, notificationGroups);
        }
        
        public System.Threading.Tasks.Task<string> ShareElementAsync(Nornenia.Unify.Common.ElementShareInfo shareInfo, bool disableMailNotification, System.Collections.Generic.List<int> notificationUsers, System.Collections.Generic.List<int> notificationGroups) {
            return base.Channel.ShareElementAsync(shareInfo, disableMailNotification, notificationUsers, notificationGroups);
        }
        
        public string ShareDocument(Nornenia.Unify.Common.DocumentShareInfo shareInfo, bool disableMailNotification, System.Collections.Generic.List<int> notificationUsers, System.Collections.Generic.List<int> notificationGroups) {
            return base.Channel.ShareDocument(shareInfo, disableMailNotification, notificationUsers, notificationGroups);
        }
        
        public System.Threading.Tasks.Task<string> ShareDocumentAsync(Nornenia.Unify.Common.DocumentShareInfo shareInfo, bool disableMailNotification, System.Collections.Generic.List<int> notificationUsers, System.Collections.Generic.List<int> notificationGroups) {
            return base.Channel.ShareDocumentAsync(shareInfo, disableMailNotification, notificationUsers, notificationGroups);
        }
        
        public bool ShareRemove(string shareUri) {
            return base.Channel.ShareRemove(shareUri);
        }
        
        public System.Threading.Tasks.Task<bool> ShareRemoveAsync(string shareUri) {
            return base.Channel.ShareRemoveAsync(shareUri);
        }
        
        public void SetServerSettings(Nornenia.Unify.Common.UnifyUserData settings) {
            base.Channel.SetServerSettings(settings);
        }
        
        public System.Threading.Tasks.Task SetServerSettingsAsync(Nornenia.Unify.Common.UnifyUserData settings) {
            return base.Channel.SetServerSettingsAsync(settings);
        }
        
        public Nornenia.Unify.Common.UnifyUserData GetServerSettings() {
            return base.Channel.GetServerSettings();
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.UnifyUserData> GetServerSettingsAsync() {
            return base.Channel.GetServerSettingsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormat> GetElementFormats(System.Collections.Generic.List<int> formatIds) {
            return base.Channel.GetElementFormats(formatIds);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormat>> GetElementFormatsAsync(System.Collections.Generic.List<int> formatIds) {
            return base.Channel.GetElementFormatsAsync(formatIds);
        }
        
        public void DeleteReminder(int reminderID, bool deleteDependentObjects) {
            base.Channel.DeleteReminder(reminderID, deleteDependentObjects);
        }
        
        public System.Threading.Tasks.Task DeleteReminderAsync(int reminderID, bool deleteDependentObjects) {
            return base.Channel.DeleteReminderAsync(reminderID, deleteDependentObjects);
        }
        
        public int CreateUpdateReminder(Nornenia.Unify.Common.Reminder toCreateUpdate) {
            return base.Channel.CreateUpdateReminder(toCreateUpdate);
        }
        
        public System.Threading.Tasks.Task<int> CreateUpdateReminderAsync(Nornenia.Unify.Common.Reminder toCreateUpdate) {
            return base.Channel.CreateUpdateReminderAsync(toCreateUpdate);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.Reminder> GetReminders(int? creatorId, int? recipientUserId, int? recipientGroupId, System.DateTime? reminderDateFrom, string itemURI, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter) {
            return base.Channel.GetReminders(creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemURI, itemIncludeSubtree, fillOptions, filter);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Reminder>> GetRemindersAsync(int? creatorId, int? recipientUserId, int? recipientGroupId, System.DateTime? reminderDateFrom, string itemURI, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter) {
            return base.Channel.GetRemindersAsync(creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemURI, itemIncludeSubtree, fillOptions, filter);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.Reminder> GetRemindersMultiItemUri(System.Collections.Generic.List<string> itemURIs, int? creatorId, int? recipientUserId, int? recipientGroupId, System.DateTime? reminderDateFrom, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter) {
            return base.Channel.GetRemindersMultiItemUri(itemURIs, creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemIncludeSubtree, fillOptions, filter);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Reminder>> GetRemindersMultiItemUriAsync(System.Collections.Generic.List<string> itemURIs, int? creatorId, int? recipientUserId, int? recipientGroupId, System.DateTime? reminderDateFrom, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter) {
            return base.Channel.GetRemindersMultiItemUriAsync(itemURIs, creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemIncludeSubtree, fillOptions, filter);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.Reminder> GetRemindersActiveForItemUri(string itemUri, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter) {
            return base.Channel.GetRemindersActiveForItemUri(itemUri, fillOptions, filter);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Reminder>> GetRemindersActiveForItemUriAsync(string itemUri, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter) {
            return base.Channel.GetRemindersActiveForItemUriAsync(itemUri, fillOptions, filter);
        }
        
        public int GetRemindersCount(int? creatorId, int? recipientUserId, int? recipientGroupId, System.DateTime? reminderDateFrom, string itemURI, bool itemIncludeSubtree) {
            return base.Channel.GetRemindersCount(creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemURI, itemIncludeSubtree);
        }
        
        public System.Threading.Tasks.Task<int> GetRemindersCountAsync(int? creatorId, int? recipientUserId, int? recipientGroupId, System.DateTime? reminderDateFrom, string itemURI, bool itemIncludeSubtree) {
            return base.Channel.GetRemindersCountAsync(creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemURI, itemIncludeSubtree);
        }
        
        public System.Guid CreateNotificationMessageRecipientsById(Nornenia.Unify.Common.NotificationMessage message) {
            return base.Channel.CreateNotificationMessageRecipientsById(message);
        }
        
        public System.Threading.Tasks.Task<System.Guid> CreateNotificationMessageRecipientsByIdAsync(Nornenia.Unify.Common.NotificationMessage message) {
            return base.Channel.CreateNotificationMessageRecipientsByIdAsync(message);
        }
        
        public void DeleteNotificationMessage(System.Guid notificationMessageGuid) {
            base.Channel.DeleteNotificationMessage(notificationMessageGuid);
        }
        
        public System.Threading.Tasks.Task DeleteNotificationMessageAsync(System.Guid notificationMessageGuid) {
            return base.Channel.DeleteNotificationMessageAsync(notificationMessageGuid);
        }
        
        public System.Guid CreateReminderNotificationMessage(Nornenia.Unify.Common.Reminder followupEntry) {
            return base.Channel.CreateReminderNotificationMessage(followupEntry);
        }
        
        public System.Threading.Tasks.Task<System.Guid> CreateReminderNotificationMessageAsync(Nornenia.Unify.Common.Reminder followupEntry) {
            return base.Channel.CreateReminderNotificationMessageAsync(followupEntry);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.FormField> GetFormFields() {
            return base.Channel.GetFormFields();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.FormField>> GetFormFieldsAsync() {
            return base.Channel.GetFormFieldsAsync();
        }
        
        public Nornenia.Unify.Common.SearchForm GetSearchForm(int searchFormId) {
            return base.Channel.GetSearchForm(searchFormId);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.SearchForm> GetSearchFormAsync(int searchFormId) {
            return base.Channel.GetSearchFormAsync(searchFormId);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.RecentSearchItem> GetRecentSearchTerms(int count) {
            return base.Channel.GetRecentSearchTerms(count);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.RecentSearchItem>> GetRecentSearchTermsAsync(int count) {
            return base.Channel.GetRecentSearchTermsAsync(count);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.FavoriteSearchItem> GetFavoriteSearchTerms(int? count) {
            return base.Channel.GetFavoriteSearchTerms(count);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.FavoriteSearchItem>> GetFavoriteSearchTermsAsync(int? count) {
            return base.Channel.GetFavoriteSearchTermsAsync(count);
        }
        
        public int SaveSearchTermAsRecent(string term) {
            return base.Channel.SaveSearchTermAsRecent(term);
        }
        
        public System.Threading.Tasks.Task<int> SaveSearchTermAsRecentAsync(string term) {
            return base.Channel.SaveSearchTermAsRecentAsync(term);
        }
        
        public int SaveSearchTermAsFavorite(string term, string name) {
            return base.Channel.SaveSearchTermAsFavorite(term, name);
        }
        
        public System.Threading.Tasks.Task<int> SaveSearchTermAsFavoriteAsync(string term, string name) {
            return base.Channel.SaveSearchTermAsFavoriteAsync(term, name);
        }
        
        public void RemoveSearchTermFromFavorites(int linkId) {
            base.Channel.RemoveSearchTermFromFavorites(linkId);
        }
        
        public System.Threading.Tasks.Task RemoveSearchTermFromFavoritesAsync(int linkId) {
            return base.Channel.RemoveSearchTermFromFavoritesAsync(linkId);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.SearchFormInfo> ListSearchFormInfos() {
            return base.Channel.ListSearchFormInfos();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.SearchFormInfo>> ListSearchFormInfosAsync() {
            return base.Channel.ListSearchFormInfosAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetFolderItemsWithLinks(string itemUriOrLink) {
            return base.Channel.GetFolderItemsWithLinks(itemUriOrLink);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetFolderItemsWithLinksAsync(string itemUriOrLink) {
            return base.Channel.GetFolderItemsWithLinksAsync(itemUriOrLink);
        }
        
        public Nornenia.Unify.Common.TreeItem GetFolderItemWithLinks(string itemUriOrLink) {
            return base.Channel.GetFolderItemWithLinks(itemUriOrLink);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.TreeItem> GetFolderItemWithLinksAsync(string itemUriOrLink) {
            return base.Channel.GetFolderItemWithLinksAsync(itemUriOrLink);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.WCF.PluginInfo> GetPluginInfosForVersion(string fileVersion) {
            return base.Channel.GetPluginInfosForVersion(fileVersion);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.WCF.PluginInfo>> GetPluginInfosForVersionAsync(string fileVersion) {
            return base.Channel.GetPluginInfosForVersionAsync(fileVersion);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetSharedTreeItemsWithLinks() {
            return base.Channel.GetSharedTreeItemsWithLinks();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetSharedTreeItemsWithLinksAsync() {
            return base.Channel.GetSharedTreeItemsWithLinksAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetSharedHierarchyDocuments() {
            return base.Channel.GetSharedHierarchyDocuments();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetSharedHierarchyDocumentsAsync() {
            return base.Channel.GetSharedHierarchyDocumentsAsync();
        }
        
        public System.Collections.Generic.List<string> GetSearchAdDomains() {
            return base.Channel.GetSearchAdDomains();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetSearchAdDomainsAsync() {
            return base.Channel.GetSearchAdDomainsAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetBasketDocuments() {
            return base.Channel.GetBasketDocuments();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetBasketDocumentsAsync() {
            return base.Channel.GetBasketDocumentsAsync();
        }
        
        public bool ClearBasket() {
            return base.Channel.ClearBasket();
        }
        
        public System.Threading.Tasks.Task<bool> ClearBasketAsync() {
            return base.Channel.ClearBasketAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.RecentHierarchyItem> GetRecentFoldersWithLinks() {
            return base.Channel.GetRecentFoldersWithLinks();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.RecentHierarchyItem>> GetRecentFoldersWithLinksAsync() {
            return base.Channel.GetRecentFoldersWithLinksAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.MailBoxDocument> GetMailBoxDocuments(string itemUri) {
            return base.Channel.GetMailBoxDocuments(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.MailBoxDocument>> GetMailBoxDocumentsAsync(string itemUri) {
            return base.Channel.GetMailBoxDocumentsAsync(itemUri);
        }
        
        public Nornenia.Unify.Common.MailBoxDocument GetMailBoxDocument(string itemUri) {
            return base.Channel.GetMailBoxDocument(itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.MailBoxDocument> GetMailBoxDocumentAsync(string itemUri) {
            return base.Channel.GetMailBoxDocumentAsync(itemUri);
        }
        
        public string CheckMySite() {
            return base.Channel.CheckMySite();
        }
        
        public System.Threading.Tasks.Task<string> CheckMySiteAsync() {
            return base.Channel.CheckMySiteAsync();
        }
        
        public System.Collections.Generic.List<string> ListAdministrableSites() {
            return base.Channel.ListAdministrableSites();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> ListAdministrableSitesAsync() {
            return base.Channel.ListAdministrableSitesAsync();
        }
        
        public Nornenia.Unify.WCF.DocumentLockInfos DocumentListLocksWithLinks(Nornenia.API.PagingOptions paging) {
            return base.Channel.DocumentListLocksWithLinks(paging);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.WCF.DocumentLockInfos> DocumentListLocksWithLinksAsync(Nornenia.API.PagingOptions paging) {
            return base.Channel.DocumentListLocksWithLinksAsync(paging);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetRelatedDocuments(string hash) {
            return base.Channel.GetRelatedDocuments(hash);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetRelatedDocumentsAsync(string hash) {
            return base.Channel.GetRelatedDocumentsAsync(hash);
        }
        
        public string GetWebDavHttpPath(string itemUri, bool officeAuthentication) {
            return base.Channel.GetWebDavHttpPath(itemUri, officeAuthentication);
        }
        
        public System.Threading.Tasks.Task<string> GetWebDavHttpPathAsync(string itemUri, bool officeAuthentication) {
            return base.Channel.GetWebDavHttpPathAsync(itemUri, officeAuthentication);
        }
        
        public string GetWebDavUNCPath(string itemUri) {
            return base.Channel.GetWebDavUNCPath(itemUri);
        }
        
        public System.Threading.Tasks.Task<string> GetWebDavUNCPathAsync(string itemUri) {
            return base.Channel.GetWebDavUNCPathAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> Attribute_GetAll(string itemUri) {
            return base.Channel.Attribute_GetAll(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue>> Attribute_GetAllAsync(string itemUri) {
            return base.Channel.Attribute_GetAllAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> Attribute_GetMultiple(string itemUri, System.Collections.Generic.List<string> names) {
            return base.Channel.Attribute_GetMultiple(itemUri, names);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue>> Attribute_GetMultipleAsync(string itemUri, System.Collections.Generic.List<string> names) {
            return base.Channel.Attribute_GetMultipleAsync(itemUri, names);
        }
        
        public Nornenia.Unify.CommonItemURI.NameValue Attribute_GetSpecific(string itemUri, string name) {
            return base.Channel.Attribute_GetSpecific(itemUri, name);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.CommonItemURI.NameValue> Attribute_GetSpecificAsync(string itemUri, string name) {
            return base.Channel.Attribute_GetSpecificAsync(itemUri, name);
        }
        
        public bool Attribute_SetMultiple(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> nameValues) {
            return base.Channel.Attribute_SetMultiple(itemUri, nameValues);
        }
        
        public System.Threading.Tasks.Task<bool> Attribute_SetMultipleAsync(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> nameValues) {
            return base.Channel.Attribute_SetMultipleAsync(itemUri, nameValues);
        }
        
        public bool Attribute_SetSpecific(string itemUri, Nornenia.Unify.CommonItemURI.NameValue nameValue) {
            return base.Channel.Attribute_SetSpecific(itemUri, nameValue);
        }
        
        public System.Threading.Tasks.Task<bool> Attribute_SetSpecificAsync(string itemUri, Nornenia.Unify.CommonItemURI.NameValue nameValue) {
            return base.Channel.Attribute_SetSpecificAsync(itemUri, nameValue);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> Attribute_GetAllType(string itemUri) {
            return base.Channel.Attribute_GetAllType(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType>> Attribute_GetAllTypeAsync(string itemUri) {
            return base.Channel.Attribute_GetAllTypeAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> Attribute_GetMultipleType(string itemUri, System.Collections.Generic.List<string> names) {
            return base.Channel.Attribute_GetMultipleType(itemUri, names);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType>> Attribute_GetMultipleTypeAsync(string itemUri, System.Collections.Generic.List<string> names) {
            return base.Channel.Attribute_GetMultipleTypeAsync(itemUri, names);
        }
        
        public Nornenia.Unify.CommonItemURI.NameValueType Attribute_GetSpecificType(string itemUri, string name) {
            return base.Channel.Attribute_GetSpecificType(itemUri, name);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.CommonItemURI.NameValueType> Attribute_GetSpecificTypeAsync(string itemUri, string name) {
            return base.Channel.Attribute_GetSpecificTypeAsync(itemUri, name);
        }
        
        public bool Attribute_SetMultipleType(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> nameValues) {
            return base.Channel.Attribute_SetMultipleType(itemUri, nameValues);
        }
        
        public System.Threading.Tasks.Task<bool> Attribute_SetMultipleTypeAsync(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> nameValues) {
            return base.Channel.Attribute_SetMultipleTypeAsync(itemUri, nameValues);
        }
        
        public bool Attribute_SetSpecificType(string itemUri, Nornenia.Unify.CommonItemURI.NameValueType nameValue) {
            return base.Channel.Attribute_SetSpecificType(itemUri, nameValue);
        }
        
        public System.Threading.Tasks.Task<bool> Attribute_SetSpecificTypeAsync(string itemUri, Nornenia.Unify.CommonItemURI.NameValueType nameValue) {
            return base.Channel.Attribute_SetSpecificTypeAsync(itemUri, nameValue);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.WorkflowTask> Workflow_GetUserTasks() {
            return base.Channel.Workflow_GetUserTasks();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.WorkflowTask>> Workflow_GetUserTasksAsync() {
            return base.Channel.Workflow_GetUserTasksAsync();
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.Workflow> Workflow_GetUserWorkflows() {
            return base.Channel.Workflow_GetUserWorkflows();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Workflow>> Workflow_GetUserWorkflowsAsync() {
            return base.Channel.Workflow_GetUserWorkflowsAsync();
        }
        
        public System.Collections.Generic.List<string> Workflow_ListWebServiceStarts() {
            return base.Channel.Workflow_ListWebServiceStarts();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> Workflow_ListWebServiceStartsAsync() {
            return base.Channel.Workflow_ListWebServiceStartsAsync();
        }
        
        public bool Workflow_VisibleForUser() {
            return base.Channel.Workflow_VisibleForUser();
        }
        
        public System.Threading.Tasks.Task<bool> Workflow_VisibleForUserAsync() {
            return base.Channel.Workflow_VisibleForUserAsync();
        }
        
        public string Workflow_CreateOrUpdateReport(string reportItemUri, System.Collections.Generic.List<string> documentsInWFCaseItemUris, string reportDisplayName, string reportFilePath, bool hidden) {
            return base.Channel.Workflow_CreateOrUpdateReport(reportItemUri, documentsInWFCaseItemUris, reportDisplayName, reportFilePath, hidden);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_CreateOrUpdateReportAsync(string reportItemUri, System.Collections.Generic.List<string> documentsInWFCaseItemUris, string reportDisplayName, string reportFilePath, bool hidden) {
            return base.Channel.Workflow_CreateOrUpdateReportAsync(reportItemUri, documentsInWFCaseItemUris, reportDisplayName, reportFilePath, hidden);
        }
        
        public string Workflow_StartNew(string wfName, string startUser, System.Collections.Generic.List<string> itemUris, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties, string extendedProperties) {
            return base.Channel.Workflow_StartNew(wfName, startUser, itemUris, properties, extendedProperties);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_StartNewAsync(string wfName, string startUser, System.Collections.Generic.List<string> itemUris, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties, string extendedProperties) {
            return base.Channel.Workflow_StartNewAsync(wfName, startUser, itemUris, properties, extendedProperties);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.WFDocument> Workflow_GetDocuments(System.Collections.Generic.List<string> itemUris, string userName, string ipAddress) {
            return base.Channel.Workflow_GetDocuments(itemUris, userName, ipAddress);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.WFDocument>> Workflow_GetDocumentsAsync(System.Collections.Generic.List<string> itemUris, string userName, string ipAddress) {
            return base.Channel.Workflow_GetDocumentsAsync(itemUris, userName, ipAddress);
        }
        
        public string Workflow_CreateOrUpdateDocument(string folderItemUri, string documentDisplayName, string documentFilePath, string impersonationUser) {
            return base.Channel.Workflow_CreateOrUpdateDocument(folderItemUri, documentDisplayName, documentFilePath, impersonationUser);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_CreateOrUpdateDocumentAsync(string folderItemUri, string documentDisplayName, string documentFilePath, string impersonationUser) {
            return base.Channel.Workflow_CreateOrUpdateDocumentAsync(folderItemUri, documentDisplayName, documentFilePath, impersonationUser);
        }
        
        public string Workflow_UploadFile(string uploadId, byte[] data) {
            return base.Channel.Workflow_UploadFile(uploadId, data);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_UploadFileAsync(string uploadId, byte[] data) {
            return base.Channel.Workflow_UploadFileAsync(uploadId, data);
        }
        
        public void Workflow_AddCaseId(System.Collections.Generic.List<string> itemUris, int caseId, string caseName) {
            base.Channel.Workflow_AddCaseId(itemUris, caseId, caseName);
        }
        
        public System.Threading.Tasks.Task Workflow_AddCaseIdAsync(System.Collections.Generic.List<string> itemUris, int caseId, string caseName) {
            return base.Channel.Workflow_AddCaseIdAsync(itemUris, caseId, caseName);
        }
        
        public void Workflow_ClearCaseId(System.Collections.Generic.List<string> itemUris, int caseId) {
            base.Channel.Workflow_ClearCaseId(itemUris, caseId);
        }
        
        public System.Threading.Tasks.Task Workflow_ClearCaseIdAsync(System.Collections.Generic.List<string> itemUris, int caseId) {
            return base.Channel.Workflow_ClearCaseIdAsync(itemUris, caseId);
        }
        
        public void Workflow_DeleteDocuments(System.Collections.Generic.List<string> itemUris) {
            base.Channel.Workflow_DeleteDocuments(itemUris);
        }
        
        public System.Threading.Tasks.Task Workflow_DeleteDocumentsAsync(System.Collections.Generic.List<string> itemUris) {
            return base.Channel.Workflow_DeleteDocumentsAsync(itemUris);
        }
        
        public string Workflow_ShareFolder(string itemUri, string shareName, System.DateTime shareUntil, bool shareForever, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.ElementAllowedActions> userPermissions, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.ElementAllowedActions> groupPermissions, bool makeShareNameUnique, bool disableMailNotification) {
            return base.Channel.Workflow_ShareFolder(itemUri, shareName, shareUntil, shareForever, userPermissions, groupPermissions, makeShareNameUnique, disableMailNotification);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_ShareFolderAsync(string itemUri, string shareName, System.DateTime shareUntil, bool shareForever, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.ElementAllowedActions> userPermissions, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.ElementAllowedActions> groupPermissions, bool makeShareNameUnique, bool disableMailNotification) {
            return base.Channel.Workflow_ShareFolderAsync(itemUri, shareName, shareUntil, shareForever, userPermissions, groupPermissions, makeShareNameUnique, disableMailNotification);
        }
        
        public string Workflow_ShareDocument(string itemUri, string shareName, System.DateTime shareUntil, bool shareForever, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.DocumentAllowedActions> userPermissions, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.DocumentAllowedActions> groupPermissions, bool makeShareNameUnique, bool disableMailNotification) {
            return base.Channel.Workflow_ShareDocument(itemUri, shareName, shareUntil, shareForever, userPermissions, groupPermissions, makeShareNameUnique, disableMailNotification);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_ShareDocumentAsync(string itemUri, string shareName, System.DateTime shareUntil, bool shareForever, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.DocumentAllowedActions> userPermissions, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.DocumentAllowedActions> groupPermissions, bool makeShareNameUnique, bool disableMailNotification) {
            return base.Channel.Workflow_ShareDocumentAsync(itemUri, shareName, shareUntil, shareForever, userPermissions, groupPermissions, makeShareNameUnique, disableMailNotification);
        }
        
        public bool Workflow_ShareRemove(string itemUri) {
            return base.Channel.Workflow_ShareRemove(itemUri);
        }
        
        public System.Threading.Tasks.Task<bool> Workflow_ShareRemoveAsync(string itemUri) {
            return base.Channel.Workflow_ShareRemoveAsync(itemUri);
        }
        
        public string Workflow_MoveDocument(string sourceDocumentItemUri, string targetFolderItemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> nameValues) {
            return base.Channel.Workflow_MoveDocument(sourceDocumentItemUri, targetFolderItemUri, nameValues);
        }
        
        public System.Threading.Tasks.Task<string> Workflow_MoveDocumentAsync(string sourceDocumentItemUri, string targetFolderItemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> nameValues) {
            return base.Channel.Workflow_MoveDocumentAsync(sourceDocumentItemUri, targetFolderItemUri, nameValues);
        }
        
        public int JobQueue_Add(string jobType, string itemUri, byte[] settings) {
            return base.Channel.JobQueue_Add(jobType, itemUri, settings);
        }
        
        public System.Threading.Tasks.Task<int> JobQueue_AddAsync(string jobType, string itemUri, byte[] settings) {
            return base.Channel.JobQueue_AddAsync(jobType, itemUri, settings);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.Job.cyroRelJob> JobQueue_FindJob(string jobType, string itemUri) {
            return base.Channel.JobQueue_FindJob(jobType, itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Job.cyroRelJob>> JobQueue_FindJobAsync(string jobType, string itemUri) {
            return base.Channel.JobQueue_FindJobAsync(jobType, itemUri);
        }
        
        public Nornenia.Unify.Common.Job.cyroRelJob JobQueue_FindJobLatest(string jobType, string itemUri) {
            return base.Channel.JobQueue_FindJobLatest(jobType, itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.Job.cyroRelJob> JobQueue_FindJobLatestAsync(string jobType, string itemUri) {
            return base.Channel.JobQueue_FindJobLatestAsync(jobType, itemUri);
        }
        
        public Nornenia.Unify.Common.Job.cyroRelJob JobQueue_GetJob(int jobId) {
            return base.Channel.JobQueue_GetJob(jobId);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.Job.cyroRelJob> JobQueue_GetJobAsync(int jobId) {
            return base.Channel.JobQueue_GetJobAsync(jobId);
        }
        
        public bool UserGroup_IsUserInGroup(int userId, int groupId) {
            return base.Channel.UserGroup_IsUserInGroup(userId, groupId);
        }
        
        public System.Threading.Tasks.Task<bool> UserGroup_IsUserInGroupAsync(int userId, int groupId) {
            return base.Channel.UserGroup_IsUserInGroupAsync(userId, groupId);
        }
        
        public Nornenia.Unify.Common.UnifyUser User_AddExternal(string itemUri, string email, string name) {
            return base.Channel.User_AddExternal(itemUri, email, name);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.UnifyUser> User_AddExternalAsync(string itemUri, string email, string name) {
            return base.Channel.User_AddExternalAsync(itemUri, email, name);
        }
        
        public Nornenia.Unify.Common.Setting Setting_Get(string name, int hierarchyId, int siteId, int formatId, string itemUri) {
            return base.Channel.Setting_Get(name, hierarchyId, siteId, formatId, itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.Setting> Setting_GetAsync(string name, int hierarchyId, int siteId, int formatId, string itemUri) {
            return base.Channel.Setting_GetAsync(name, hierarchyId, siteId, formatId, itemUri);
        }
        
        public string Setting_GetValue(string name, int hierarchyId, int siteId, int formatId, string itemUri) {
            return base.Channel.Setting_GetValue(name, hierarchyId, siteId, formatId, itemUri);
        }
        
        public System.Threading.Tasks.Task<string> Setting_GetValueAsync(string name, int hierarchyId, int siteId, int formatId, string itemUri) {
            return base.Channel.Setting_GetValueAsync(name, hierarchyId, siteId, formatId, itemUri);
        }
        
        public Nornenia.Unify.Common.Setting Setting_GetExact(string name, int tenantId, int hierarchyId, int siteId, int userId, int formatId, string itemUri) {
            return base.Channel.Setting_GetExact(name, tenantId, hierarchyId, siteId, userId, formatId, itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.Setting> Setting_GetExactAsync(string name, int tenantId, int hierarchyId, int siteId, int userId, int formatId, string itemUri) {
            return base.Channel.Setting_GetExactAsync(name, tenantId, hierarchyId, siteId, userId, formatId, itemUri);
        }
        
        public System.Collections.Generic.Dictionary<string, string> Setting_GetValues(System.Collections.Generic.List<string> names, int hierarchyId, int siteId, int formatId, string itemUri) {
            return base.Channel.Setting_GetValues(names, hierarchyId, siteId, formatId, itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, string>> Setting_GetValuesAsync(System.Collections.Generic.List<string> names, int hierarchyId, int siteId, int formatId, string itemUri) {
            return base.Channel.Setting_GetValuesAsync(names, hierarchyId, siteId, formatId, itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.CascadingSetting> Setting_GetAllSettings(System.Collections.Generic.List<string> names, Nornenia.Unify.Common.SettingsLevel maxLevel, int hierarchyId, int siteId, int formatId, string itemUri, int? overrideUserId, int? overrideTenantId, bool exactFolderMatch) {
            return base.Channel.Setting_GetAllSettings(names, maxLevel, hierarchyId, siteId, formatId, itemUri, overrideUserId, overrideTenantId, exactFolderMatch);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.CascadingSetting>> Setting_GetAllSettingsAsync(System.Collections.Generic.List<string> names, Nornenia.Unify.Common.SettingsLevel maxLevel, int hierarchyId, int siteId, int formatId, string itemUri, int? overrideUserId, int? overrideTenantId, bool exactFolderMatch) {
            return base.Channel.Setting_GetAllSettingsAsync(names, maxLevel, hierarchyId, siteId, formatId, itemUri, overrideUserId, overrideTenantId, exactFolderMatch);
        }
        
        public int Setting_Set(Nornenia.Unify.Common.Setting setting) {
            return base.Channel.Setting_Set(setting);
        }
        
        public System.Threading.Tasks.Task<int> Setting_SetAsync(Nornenia.Unify.Common.Setting setting) {
            return base.Channel.Setting_SetAsync(setting);
        }
        
        public void Setting_DeleteById(int id) {
            base.Channel.Setting_DeleteById(id);
        }
        
        public System.Threading.Tasks.Task Setting_DeleteByIdAsync(int id) {
            return base.Channel.Setting_DeleteByIdAsync(id);
        }
        
        public void Setting_DeleteByName(string name, Nornenia.Unify.Common.SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri) {
            base.Channel.Setting_DeleteByName(name, level, tenantId, hierarchyId, siteId, formatid, userId, itemUri);
        }
        
        public System.Threading.Tasks.Task Setting_DeleteByNameAsync(string name, Nornenia.Unify.Common.SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri) {
            return base.Channel.Setting_DeleteByNameAsync(name, level, tenantId, hierarchyId, siteId, formatid, userId, itemUri);
        }
        
        public void Setting_DeleteExact(string name, Nornenia.Unify.Common.SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri) {
            base.Channel.Setting_DeleteExact(name, level, tenantId, hierarchyId, siteId, formatid, userId, itemUri);
        }
        
        public System.Threading.Tasks.Task Setting_DeleteExactAsync(string name, Nornenia.Unify.Common.SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri) {
            return base.Channel.Setting_DeleteExactAsync(name, level, tenantId, hierarchyId, siteId, formatid, userId, itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ItemLink> ItemLink_GetLinksFromSource(string itemUri, Nornenia.Unify.Common.ItemLinkType? itemType) {
            return base.Channel.ItemLink_GetLinksFromSource(itemUri, itemType);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ItemLink>> ItemLink_GetLinksFromSourceAsync(string itemUri, Nornenia.Unify.Common.ItemLinkType? itemType) {
            return base.Channel.ItemLink_GetLinksFromSourceAsync(itemUri, itemType);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ItemLink> ItemLink_GetLinksToTarget(string itemUri, Nornenia.Unify.Common.ItemLinkType? itemType) {
            return base.Channel.ItemLink_GetLinksToTarget(itemUri, itemType);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ItemLink>> ItemLink_GetLinksToTargetAsync(string itemUri, Nornenia.Unify.Common.ItemLinkType? itemType) {
            return base.Channel.ItemLink_GetLinksToTargetAsync(itemUri, itemType);
        }
        
        public int ItemLink_Delete(string sourceItemUri, string targetItemUri, Nornenia.Unify.Common.ItemLinkType? linkType) {
            return base.Channel.ItemLink_Delete(sourceItemUri, targetItemUri, linkType);
        }
        
        public System.Threading.Tasks.Task<int> ItemLink_DeleteAsync(string sourceItemUri, string targetItemUri, Nornenia.Unify.Common.ItemLinkType? linkType) {
            return base.Channel.ItemLink_DeleteAsync(sourceItemUri, targetItemUri, linkType);
        }
        
        public int ItemLink_Create(string sourceItemUri, string targetItemUri, Nornenia.Unify.Common.ItemLinkType linkType, string description) {
            return base.Channel.ItemLink_Create(sourceItemUri, targetItemUri, linkType, description);
        }
        
        public System.Threading.Tasks.Task<int> ItemLink_CreateAsync(string sourceItemUri, string targetItemUri, Nornenia.Unify.Common.ItemLinkType linkType, string description) {
            return base.Channel.ItemLink_CreateAsync(sourceItemUri, targetItemUri, linkType, description);
        }
        
        public Nornenia.API.UserNote ItemNotes_Create(string itemUri, Nornenia.API.UserNote newUserNote) {
            return base.Channel.ItemNotes_Create(itemUri, newUserNote);
        }
        
        public System.Threading.Tasks.Task<Nornenia.API.UserNote> ItemNotes_CreateAsync(string itemUri, Nornenia.API.UserNote newUserNote) {
            return base.Channel.ItemNotes_CreateAsync(itemUri, newUserNote);
        }
        
        public System.Collections.Generic.List<Nornenia.API.UserNote> ItemNotes_Read(string itemUri, long? comment_id, int? pageSize, int? pageNum) {
            return base.Channel.ItemNotes_Read(itemUri, comment_id, pageSize, pageNum);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.UserNote>> ItemNotes_ReadAsync(string itemUri, long? comment_id, int? pageSize, int? pageNum) {
            return base.Channel.ItemNotes_ReadAsync(itemUri, comment_id, pageSize, pageNum);
        }
        
        public cyroRel.Common.Notes.ListItemNotesResult ItemNotes_List(cyroRel.Common.Notes.ListItemNotesRequest noteRequest) {
            return base.Channel.ItemNotes_List(noteRequest);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.Notes.ListItemNotesResult> ItemNotes_ListAsync(cyroRel.Common.Notes.ListItemNotesRequest noteRequest) {
            return base.Channel.ItemNotes_ListAsync(noteRequest);
        }
        
        public cyroRel.Common.Notes.ItemNote ItemNotes_CreateNote(string itemUri, cyroRel.Common.Notes.ItemNote itemNote) {
            return base.Channel.ItemNotes_CreateNote(itemUri, itemNote);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.Notes.ItemNote> ItemNotes_CreateNoteAsync(string itemUri, cyroRel.Common.Notes.ItemNote itemNote) {
            return base.Channel.ItemNotes_CreateNoteAsync(itemUri, itemNote);
        }
        
        public cyroRel.Common.Notes.ItemNote ItemNotes_ModifyNote(string itemUri, cyroRel.Common.Notes.ItemNote itemNote) {
            return base.Channel.ItemNotes_ModifyNote(itemUri, itemNote);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.Notes.ItemNote> ItemNotes_ModifyNoteAsync(string itemUri, cyroRel.Common.Notes.ItemNote itemNote) {
            return base.Channel.ItemNotes_ModifyNoteAsync(itemUri, itemNote);
        }
        
        public Nornenia.API.UserNote ItemNotes_Modify(string itemUri, Nornenia.API.UserNote toModifyUserNote) {
            return base.Channel.ItemNotes_Modify(itemUri, toModifyUserNote);
        }
        
        public System.Threading.Tasks.Task<Nornenia.API.UserNote> ItemNotes_ModifyAsync(string itemUri, Nornenia.API.UserNote toModifyUserNote) {
            return base.Channel.ItemNotes_ModifyAsync(itemUri, toModifyUserNote);
        }
        
        public bool ItemNotes_Delete(string itemUri, long comment_id) {
            return base.Channel.ItemNotes_Delete(itemUri, comment_id);
        }
        
        public System.Threading.Tasks.Task<bool> ItemNotes_DeleteAsync(string itemUri, long comment_id) {
            return base.Channel.ItemNotes_DeleteAsync(itemUri, comment_id);
        }
        
        public void ItemStatus_Update(string itemUri) {
            base.Channel.ItemStatus_Update(itemUri);
        }
        
        public System.Threading.Tasks.Task ItemStatus_UpdateAsync(string itemUri) {
            return base.Channel.ItemStatus_UpdateAsync(itemUri);
        }
        
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> ElementListGetPage(Nornenia.Unify.Common.DocListPageRequest request, int elementFormatId) {
            return base.Channel.ElementListGetPage(request, elementFormatId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> ElementListGetPageAsync(Nornenia.Unify.Common.DocListPageRequest request, int elementFormatId) {
            return base.Channel.ElementListGetPageAsync(request, elementFormatId);
        }
        
        public int ElementListGetCount(object uri, System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> filter) {
            return base.Channel.ElementListGetCount(uri, filter);
        }
        
        public System.Threading.Tasks.Task<int> ElementListGetCountAsync(object uri, System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> filter) {
            return base.Channel.ElementListGetCountAsync(uri, filter);
        }
        
        public Nornenia.Unify.Common.DocListSchema ElementListGetSchema(object uri, int elementFormatId, System.Collections.Generic.List<string> desiredProperties) {
            return base.Channel.ElementListGetSchema(uri, elementFormatId, desiredProperties);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.DocListSchema> ElementListGetSchemaAsync(object uri, int elementFormatId, System.Collections.Generic.List<string> desiredProperties) {
            return base.Channel.ElementListGetSchemaAsync(uri, elementFormatId, desiredProperties);
        }
        
        public int ElementListGetPositionForSelect(Nornenia.Unify.Common.DocListPageRequest request, object selectUri) {
            return base.Channel.ElementListGetPositionForSelect(request, selectUri);
        }
        
        public System.Threading.Tasks.Task<int> ElementListGetPositionForSelectAsync(Nornenia.Unify.Common.DocListPageRequest request, object selectUri) {
            return base.Channel.ElementListGetPositionForSelectAsync(request, selectUri);
        }
        
        public int ElementListGetPostionForJumpTo(Nornenia.Unify.Common.DocListPageRequest request, Nornenia.Unify.CommonItemURI.NameValue nameValue) {
            return base.Channel.ElementListGetPostionForJumpTo(request, nameValue);
        }
        
        public System.Threading.Tasks.Task<int> ElementListGetPostionForJumpToAsync(Nornenia.Unify.Common.DocListPageRequest request, Nornenia.Unify.CommonItemURI.NameValue nameValue) {
            return base.Channel.ElementListGetPostionForJumpToAsync(request, nameValue);
        }
        
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> DocListGetPageWithLinks(Nornenia.Unify.Common.DocListPageRequest request) {
            return base.Channel.DocListGetPageWithLinks(request);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> DocListGetPageWithLinksAsync(Nornenia.Unify.Common.DocListPageRequest request) {
            return base.Channel.DocListGetPageWithLinksAsync(request);
        }
        
        public int DocListGetCount(object uri, System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> filter) {
            return base.Channel.DocListGetCount(uri, filter);
        }
        
        public System.Threading.Tasks.Task<int> DocListGetCountAsync(object uri, System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> filter) {
            return base.Channel.DocListGetCountAsync(uri, filter);
        }
        
        public Nornenia.Unify.Common.DocListSchema DocListGetSchema(object uri, System.Collections.Generic.List<string> desiredProperties) {
            return base.Channel.DocListGetSchema(uri, desiredProperties);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.DocListSchema> DocListGetSchemaAsync(object uri, System.Collections.Generic.List<string> desiredProperties) {
            return base.Channel.DocListGetSchemaAsync(uri, desiredProperties);
        }
        
        public int DocListGetPositionForSelect(Nornenia.Unify.Common.DocListPageRequest request, object selectUri) {
            return base.Channel.DocListGetPositionForSelect(request, selectUri);
        }
        
        public System.Threading.Tasks.Task<int> DocListGetPositionForSelectAsync(Nornenia.Unify.Common.DocListPageRequest request, object selectUri) {
            return base.Channel.DocListGetPositionForSelectAsync(request, selectUri);
        }
        
        public int DocListGetPostionForJumpTo(Nornenia.Unify.Common.DocListPageRequest request, Nornenia.Unify.CommonItemURI.NameValue nameValue) {
            return base.Channel.DocListGetPostionForJumpTo(request, nameValue);
        }
        
        public System.Threading.Tasks.Task<int> DocListGetPostionForJumpToAsync(Nornenia.Unify.Common.DocListPageRequest request, Nornenia.Unify.CommonItemURI.NameValue nameValue) {
            return base.Channel.DocListGetPostionForJumpToAsync(request, nameValue);
        }
        
        public Nornenia.Unify.Common.DocListSchema SearchGetSchema(Nornenia.Unify.Common.SearchURI searchURI) {
            return base.Channel.SearchGetSchema(searchURI);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.DocListSchema> SearchGetSchemaAsync(Nornenia.Unify.Common.SearchURI searchURI) {
            return base.Channel.SearchGetSchemaAsync(searchURI);
        }
        
        public void Layout_SaveAsDefault(Nornenia.Unify.Common.Layout layout) {
            base.Channel.Layout_SaveAsDefault(layout);
        }
        
        public System.Threading.Tasks.Task Layout_SaveAsDefaultAsync(Nornenia.Unify.Common.Layout layout) {
            return base.Channel.Layout_SaveAsDefaultAsync(layout);
        }
        
        public void Layout_SaveAsDefaultUser(Nornenia.Unify.Common.Layout layout) {
            base.Channel.Layout_SaveAsDefaultUser(layout);
        }
        
        public System.Threading.Tasks.Task Layout_SaveAsDefaultUserAsync(Nornenia.Unify.Common.Layout layout) {
            return base.Channel.Layout_SaveAsDefaultUserAsync(layout);
        }
        
        public void Layout_CreateOrUpdateUser(Nornenia.Unify.Common.Layout layout) {
            base.Channel.Layout_CreateOrUpdateUser(layout);
        }
        
        public System.Threading.Tasks.Task Layout_CreateOrUpdateUserAsync(Nornenia.Unify.Common.Layout layout) {
            return base.Channel.Layout_CreateOrUpdateUserAsync(layout);
        }
        
        public Nornenia.Unify.Common.Layout Layout_GetForItemUri(string itemUri) {
            return base.Channel.Layout_GetForItemUri(itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.Layout> Layout_GetForItemUriAsync(string itemUri) {
            return base.Channel.Layout_GetForItemUriAsync(itemUri);
        }
        
        public void Layout_DeleteAllFormatId(int formatId) {
            base.Channel.Layout_DeleteAllFormatId(formatId);
        }
        
        public System.Threading.Tasks.Task Layout_DeleteAllFormatIdAsync(int formatId) {
            return base.Channel.Layout_DeleteAllFormatIdAsync(formatId);
        }
        
        public void Layout_DeleteAllUser() {
            base.Channel.Layout_DeleteAllUser();
        }
        
        public System.Threading.Tasks.Task Layout_DeleteAllUserAsync() {
            return base.Channel.Layout_DeleteAllUserAsync();
        }
        
        public string GlobalSite_Create(Nornenia.Unify.Common.GlobalSite newSite) {
            return base.Channel.GlobalSite_Create(newSite);
        }
        
        public System.Threading.Tasks.Task<string> GlobalSite_CreateAsync(Nornenia.Unify.Common.GlobalSite newSite) {
            return base.Channel.GlobalSite_CreateAsync(newSite);
        }
        
        public void GlobalSite_Modify(Nornenia.Unify.Common.GlobalSite modifySite) {
            base.Channel.GlobalSite_Modify(modifySite);
        }
        
        public System.Threading.Tasks.Task GlobalSite_ModifyAsync(Nornenia.Unify.Common.GlobalSite modifySite) {
            return base.Channel.GlobalSite_ModifyAsync(modifySite);
        }
        
        public Nornenia.Unify.Common.GlobalSite GlobalSite_Get(string itemUri) {
            return base.Channel.GlobalSite_Get(itemUri);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.GlobalSite> GlobalSite_GetAsync(string itemUri) {
            return base.Channel.GlobalSite_GetAsync(itemUri);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.ItemRight> SecurityGetRights(string itemUri) {
            return base.Channel.SecurityGetRights(itemUri);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ItemRight>> SecurityGetRightsAsync(string itemUri) {
            return base.Channel.SecurityGetRightsAsync(itemUri);
        }
        
        public void SecuritySetRights(string itemUri, System.Collections.Generic.List<Nornenia.Unify.Common.ItemRight> rights, bool removeChildrenRights) {
            base.Channel.SecuritySetRights(itemUri, rights, removeChildrenRights);
        }
        
        public System.Threading.Tasks.Task SecuritySetRightsAsync(string itemUri, System.Collections.Generic.List<Nornenia.Unify.Common.ItemRight> rights, bool removeChildrenRights) {
            return base.Channel.SecuritySetRightsAsync(itemUri, rights, removeChildrenRights);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResource> GetMyUserResources(System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResourceItem> resourceItems, System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResourceType> resourceTypes, bool includeImages, bool includeSearchCounts) {
            return base.Channel.GetMyUserResources(resourceItems, resourceTypes, includeImages, includeSearchCounts);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResource>> GetMyUserResourcesAsync(System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResourceItem> resourceItems, System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResourceType> resourceTypes, bool includeImages, bool includeSearchCounts) {
            return base.Channel.GetMyUserResourcesAsync(resourceItems, resourceTypes, includeImages, includeSearchCounts);
        }
        
        public cyroRel.Common.DocTemplates.DocTemplateInfoBase DocTemplate_CreateOrGet(string documentItemUri, bool returnTemplate, string pluginVersionForOldStyleTemplates) {
            return base.Channel.DocTemplate_CreateOrGet(documentItemUri, returnTemplate, pluginVersionForOldStyleTemplates);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.DocTemplateInfoBase> DocTemplate_CreateOrGetAsync(string documentItemUri, bool returnTemplate, string pluginVersionForOldStyleTemplates) {
            return base.Channel.DocTemplate_CreateOrGetAsync(documentItemUri, returnTemplate, pluginVersionForOldStyleTemplates);
        }
        
        public cyroRel.Common.DocTemplates.DocTemplate DocTemplate_Get(string templateId, string documentItemUri, string pluginVersionForOldStyleTemplates) {
            return base.Channel.DocTemplate_Get(templateId, documentItemUri, pluginVersionForOldStyleTemplates);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.DocTemplate> DocTemplate_GetAsync(string templateId, string documentItemUri, string pluginVersionForOldStyleTemplates) {
            return base.Channel.DocTemplate_GetAsync(templateId, documentItemUri, pluginVersionForOldStyleTemplates);
        }
        
        public System.Collections.Generic.List<cyroRel.Common.DocTemplates.DocTemplate> DocTemplate_Find(cyroRel.Common.DocTemplates.DocTemplateFilter searchFilter, string pluginVersionForOldStyleTemplates) {
            return base.Channel.DocTemplate_Find(searchFilter, pluginVersionForOldStyleTemplates);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.DocTemplates.DocTemplate>> DocTemplate_FindAsync(cyroRel.Common.DocTemplates.DocTemplateFilter searchFilter, string pluginVersionForOldStyleTemplates) {
            return base.Channel.DocTemplate_FindAsync(searchFilter, pluginVersionForOldStyleTemplates);
        }
        
        public cyroRel.Common.DocTemplates.DocTemplateInfoBase DocTemplate_Update(cyroRel.Common.DocTemplates.DocTemplate template, bool returnTemplate) {
            return base.Channel.DocTemplate_Update(template, returnTemplate);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.DocTemplateInfoBase> DocTemplate_UpdateAsync(cyroRel.Common.DocTemplates.DocTemplate template, bool returnTemplate) {
            return base.Channel.DocTemplate_UpdateAsync(template, returnTemplate);
        }
        
        public cyroRel.Common.DocTemplates.DocTemplateChanges DocTemplate_Delete(string templateId) {
            return base.Channel.DocTemplate_Delete(templateId);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.DocTemplateChanges> DocTemplate_DeleteAsync(string templateId) {
            return base.Channel.DocTemplate_DeleteAsync(templateId);
        }
        
        public cyroRel.Common.DocTemplates.CreateDocumentResponse DocTemplate_CreateDocument(cyroRel.Common.DocTemplates.CreateDocumentRequest request) {
            return base.Channel.DocTemplate_CreateDocument(request);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.CreateDocumentResponse> DocTemplate_CreateDocumentAsync(cyroRel.Common.DocTemplates.CreateDocumentRequest request) {
            return base.Channel.DocTemplate_CreateDocumentAsync(request);
        }
        
        public cyroRel.Common.DocTemplates.ReplacePlaceholdersResponse DocTemplate_ReplacePlaceholders(cyroRel.Common.DocTemplates.ReplacePlaceholderRequest request) {
            return base.Channel.DocTemplate_ReplacePlaceholders(request);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.ReplacePlaceholdersResponse> DocTemplate_ReplacePlaceholdersAsync(cyroRel.Common.DocTemplates.ReplacePlaceholderRequest request) {
            return base.Channel.DocTemplate_ReplacePlaceholdersAsync(request);
        }
        
        public cyroRel.Common.DocTemplates.ReplaceDocumentNameResponse DocTemplate_ReplaceDocumentName(string value, cyroRel.Common.DocTemplates.ReplacePlaceholderRequest request) {
            return base.Channel.DocTemplate_ReplaceDocumentName(value, request);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.ReplaceDocumentNameResponse> DocTemplate_ReplaceDocumentNameAsync(string value, cyroRel.Common.DocTemplates.ReplacePlaceholderRequest request) {
            return base.Channel.DocTemplate_ReplaceDocumentNameAsync(value, request);
        }
        
        public cyroRel.Common.BuildTokenResult BuildToken(int otherUserId, bool includeReminders, int seachFormId, string searchCommonName, bool searchLoadItems, System.DateTime? from, System.DateTime? to, System.Collections.Generic.Dictionary<string, object> searchFields, Nornenia.Unify.Common.Search.SearchQuery seachQuery) {
            return base.Channel.BuildToken(otherUserId, includeReminders, seachFormId, searchCommonName, searchLoadItems, from, to, searchFields, seachQuery);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.BuildTokenResult> BuildTokenAsync(int otherUserId, bool includeReminders, int seachFormId, string searchCommonName, bool searchLoadItems, System.DateTime? from, System.DateTime? to, System.Collections.Generic.Dictionary<string, object> searchFields, Nornenia.Unify.Common.Search.SearchQuery seachQuery) {
            return base.Channel.BuildTokenAsync(otherUserId, includeReminders, seachFormId, searchCommonName, searchLoadItems, from, to, searchFields, seachQuery);
        }
        
        public cyroRel.Common.NameUnique ValidateElementNameForCreate(string webDavName, string parentElementItemUri, int elementFormatId) {
            return base.Channel.ValidateElementNameForCreate(webDavName, parentElementItemUri, elementFormatId);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateElementNameForCreateAsync(string webDavName, string parentElementItemUri, int elementFormatId) {
            return base.Channel.ValidateElementNameForCreateAsync(webDavName, parentElementItemUri, elementFormatId);
        }
        
        public cyroRel.Common.NameUnique ValidateDocumentNameForCreate(string webDavName, string parentElementItemUri) {
            return base.Channel.ValidateDocumentNameForCreate(webDavName, parentElementItemUri);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateDocumentNameForCreateAsync(string webDavName, string parentElementItemUri) {
            return base.Channel.ValidateDocumentNameForCreateAsync(webDavName, parentElementItemUri);
        }
        
        public cyroRel.Common.NameUnique ValidateElementNameForUpdate(string newWebDavName, string elementItemUri) {
            return base.Channel.ValidateElementNameForUpdate(newWebDavName, elementItemUri);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateElementNameForUpdateAsync(string newWebDavName, string elementItemUri) {
            return base.Channel.ValidateElementNameForUpdateAsync(newWebDavName, elementItemUri);
        }
        
        public cyroRel.Common.NameUnique ValidateDocumentNameForUpdate(string newWebDavName, string documentItemUri) {
            return base.Channel.ValidateDocumentNameForUpdate(newWebDavName, documentItemUri);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateDocumentNameForUpdateAsync(string newWebDavName, string documentItemUri) {
            return base.Channel.ValidateDocumentNameForUpdateAsync(newWebDavName, documentItemUri);
        }
        
        public cyroRel.Common.NameUnique HierarchyShareIsNameUnique(string textUri, string webDavName) {
            return base.Channel.HierarchyShareIsNameUnique(textUri, webDavName);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.NameUnique> HierarchyShareIsNameUniqueAsync(string textUri, string webDavName) {
            return base.Channel.HierarchyShareIsNameUniqueAsync(textUri, webDavName);
        }
        
        public ReloadResult ReloadArchives(System.Guid? id) {
            return base.Channel.ReloadArchives(id);
        }
        
        public System.Threading.Tasks.Task<ReloadResult> ReloadArchivesAsync(System.Guid? id) {
            return base.Channel.ReloadArchivesAsync(id);
        }
        
        public System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequest> PurgeJob_ListRequests(bool excludeNumberOfItems) {
            return base.Channel.PurgeJob_ListRequests(excludeNumberOfItems);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequest>> PurgeJob_ListRequestsAsync(bool excludeNumberOfItems) {
            return base.Channel.PurgeJob_ListRequestsAsync(excludeNumberOfItems);
        }
        
        public PurgeRequestDetailsResult PurgeJob_ListRequestsDetails(bool excludeNumberOfItems, bool includeBreadcrumbs, bool includeCreatorInfos, Nornenia.API.PagingOptions paging) {
            return base.Channel.PurgeJob_ListRequestsDetails(excludeNumberOfItems, includeBreadcrumbs, includeCreatorInfos, paging);
        }
        
        public System.Threading.Tasks.Task<PurgeRequestDetailsResult> PurgeJob_ListRequestsDetailsAsync(bool excludeNumberOfItems, bool includeBreadcrumbs, bool includeCreatorInfos, Nornenia.API.PagingOptions paging) {
            return base.Channel.PurgeJob_ListRequestsDetailsAsync(excludeNumberOfItems, includeBreadcrumbs, includeCreatorInfos, paging);
        }
        
        public cyroRel.Common.Purge.PurgeRequest PurgeJob_GetRequest(string requestId, bool excludeNumberOfItems) {
            return base.Channel.PurgeJob_GetRequest(requestId, excludeNumberOfItems);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.Purge.PurgeRequest> PurgeJob_GetRequestAsync(string requestId, bool excludeNumberOfItems) {
            return base.Channel.PurgeJob_GetRequestAsync(requestId, excludeNumberOfItems);
        }
        
        public void PurgeJob_ChangeRequest(cyroRel.Common.Purge.PurgeRequest change) {
            base.Channel.PurgeJob_ChangeRequest(change);
        }
        
        public System.Threading.Tasks.Task PurgeJob_ChangeRequestAsync(cyroRel.Common.Purge.PurgeRequest change) {
            return base.Channel.PurgeJob_ChangeRequestAsync(change);
        }
        
        public void PurgeJob_Delete(string requestId) {
            base.Channel.PurgeJob_Delete(requestId);
        }
        
        public System.Threading.Tasks.Task PurgeJob_DeleteAsync(string requestId) {
            return base.Channel.PurgeJob_DeleteAsync(requestId);
        }
        
        public System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequestItems> PurgeJob_ListItems(PurgeJob_ListRequest listRequest) {
            return base.Channel.PurgeJob_ListItems(listRequest);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequestItems>> PurgeJob_ListItemsAsync(PurgeJob_ListRequest listRequest) {
            return base.Channel.PurgeJob_ListItemsAsync(listRequest);
        }
        
        public int PurgeJob_GetItemsCount(PurgeJob_ListRequest request) {
            return base.Channel.PurgeJob_GetItemsCount(request);
        }
        
        public System.Threading.Tasks.Task<int> PurgeJob_GetItemsCountAsync(PurgeJob_ListRequest request) {
            return base.Channel.PurgeJob_GetItemsCountAsync(request);
        }
        
        public string PurgeJob_CreateRequest(string optionalPurgeId, string name, string description, string workOrderItemUri, string auditLocationItemUri, bool isRecurisve, int priority) {
            return base.Channel.PurgeJob_CreateRequest(optionalPurgeId, name, description, workOrderItemUri, auditLocationItemUri, isRecurisve, priority);
        }
        
        public System.Threading.Tasks.Task<string> PurgeJob_CreateRequestAsync(string optionalPurgeId, string name, string description, string workOrderItemUri, string auditLocationItemUri, bool isRecurisve, int priority) {
            return base.Channel.PurgeJob_CreateRequestAsync(optionalPurgeId, name, description, workOrderItemUri, auditLocationItemUri, isRecurisve, priority);
        }
        
        public void PurgeJob_AddItemsToRequest(string requestId, System.Collections.Generic.List<string> uris) {
            base.Channel.PurgeJob_AddItemsToRequest(requestId, uris);
        }
        
        public System.Threading.Tasks.Task PurgeJob_AddItemsToRequestAsync(string requestId, System.Collections.Generic.List<string> uris) {
            return base.Channel.PurgeJob_AddItemsToRequestAsync(requestId, uris);
        }
        
        public int PurgeJob_AddItemsByQueryJob(string deleteRequest, Nornenia.Unify.Common.Search.SearchQuery searchQuery) {
            return base.Channel.PurgeJob_AddItemsByQueryJob(deleteRequest, searchQuery);
        }
        
        public System.Threading.Tasks.Task<int> PurgeJob_AddItemsByQueryJobAsync(string deleteRequest, Nornenia.Unify.Common.Search.SearchQuery searchQuery) {
            return base.Channel.PurgeJob_AddItemsByQueryJobAsync(deleteRequest, searchQuery);
        }
        
        public string PurgeJob_RequestFind() {
            return base.Channel.PurgeJob_RequestFind();
        }
        
        public System.Threading.Tasks.Task<string> PurgeJob_RequestFindAsync() {
            return base.Channel.PurgeJob_RequestFindAsync();
        }
        
        public Nornenia.Unify.Common.SearchResult SearchFreeText(Nornenia.Unify.Common.Search.SearchQuery query) {
            return base.Channel.SearchFreeText(query);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.SearchResult> SearchFreeTextAsync(Nornenia.Unify.Common.Search.SearchQuery query) {
            return base.Channel.SearchFreeTextAsync(query);
        }
        
        public Nornenia.Unify.Common.SearchResultCustom SearchFreeTextCustom(Nornenia.Unify.Common.Search.SearchQuery query, System.Collections.Generic.List<string> names) {
            return base.Channel.SearchFreeTextCustom(query, names);
        }
        
        public System.Threading.Tasks.Task<Nornenia.Unify.Common.SearchResultCustom> SearchFreeTextCustomAsync(Nornenia.Unify.Common.Search.SearchQuery query, System.Collections.Generic.List<string> names) {
            return base.Channel.SearchFreeTextCustomAsync(query, names);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.Search.SearchResultFormat> SearchFreeTextFormats(Nornenia.Unify.Common.Search.SearchQuery query) {
            return base.Channel.SearchFreeTextFormats(query);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Search.SearchResultFormat>> SearchFreeTextFormatsAsync(Nornenia.Unify.Common.Search.SearchQuery query) {
            return base.Channel.SearchFreeTextFormatsAsync(query);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.Search.ResultBuckets> SearchTermsAggregation(Nornenia.Unify.Common.Search.SearchQuery query, System.Collections.Generic.List<Nornenia.Unify.Common.Search.NamedField> fields) {
            return base.Channel.SearchTermsAggregation(query, fields);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Search.ResultBuckets>> SearchTermsAggregationAsync(Nornenia.Unify.Common.Search.SearchQuery query, System.Collections.Generic.List<Nornenia.Unify.Common.Search.NamedField> fields) {
            return base.Channel.SearchTermsAggregationAsync(query, fields);
        }
        
        public System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> SearchFreeTextLevel(Nornenia.Unify.Common.Search.SearchQuery query, int level) {
            return base.Channel.SearchFreeTextLevel(query, level);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> SearchFreeTextLevelAsync(Nornenia.Unify.Common.Search.SearchQuery query, int level) {
            return base.Channel.SearchFreeTextLevelAsync(query, level);
        }
        
        public int SearchRequestReIndex(bool clearFulltextTables, System.Collections.Generic.List<int> hierarchyIds) {
            return base.Channel.SearchRequestReIndex(clearFulltextTables, hierarchyIds);
        }
        
        public System.Threading.Tasks.Task<int> SearchRequestReIndexAsync(bool clearFulltextTables, System.Collections.Generic.List<int> hierarchyIds) {
            return base.Channel.SearchRequestReIndexAsync(clearFulltextTables, hierarchyIds);
        }
        
        public cyroRel.Common.Templates.TemplateRenderResult Template_Render(cyroRel.Common.Templates.TemplateContext context) {
            return base.Channel.Template_Render(context);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.Templates.TemplateRenderResult> Template_RenderAsync(cyroRel.Common.Templates.TemplateContext context) {
            return base.Channel.Template_RenderAsync(context);
        }
        
        public System.Collections.Generic.List<cyroRel.Common.AuthorizeForTransferResult> AuthorizeForTransfer(string sourceUri, string targetUri, cyroRel.Common.TransferType transferType, System.Collections.Generic.List<Operation> patch) {
            return base.Channel.AuthorizeForTransfer(sourceUri, targetUri, transferType, patch);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.AuthorizeForTransferResult>> AuthorizeForTransferAsync(string sourceUri, string targetUri, cyroRel.Common.TransferType transferType, System.Collections.Generic.List<Operation> patch) {
            return base.Channel.AuthorizeForTransferAsync(sourceUri, targetUri, transferType, patch);
        }
        
        public cyroRel.Common.AuthorizeAndTransferResult AuthorizeAndTransfer(string sourceUri, string targetUri, cyroRel.Common.TransferType transferType, System.Collections.Generic.List<Operation> patch) {
            return base.Channel.AuthorizeAndTransfer(sourceUri, targetUri, transferType, patch);
        }
        
        public System.Threading.Tasks.Task<cyroRel.Common.AuthorizeAndTransferResult> AuthorizeAndTransferAsync(string sourceUri, string targetUri, cyroRel.Common.TransferType transferType, System.Collections.Generic.List<Operation> patch) {
            return base.Channel.AuthorizeAndTransferAsync(sourceUri, targetUri, transferType, patch);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.WSHttpBinding_IUnifyWcf)) {
                System.ServiceModel.WSHttpBinding result = new System.ServiceModel.WSHttpBinding();
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.SecurityMode.Transport;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.WSHttpBinding_IUnifyWcf)) {
                return new System.ServiceModel.EndpointAddress("https://dms-server.example:8443/wcf/UnifyWCF.svc/wia");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return UnifyWcfClient.GetBindingForEndpoint(EndpointConfiguration.WSHttpBinding_IUnifyWcf);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return UnifyWcfClient.GetEndpointAddress(EndpointConfiguration.WSHttpBinding_IUnifyWcf);
        }
        
        public enum EndpointConfiguration {
            WSHttpBinding_IUnifyWcf,
        }
    }
}
