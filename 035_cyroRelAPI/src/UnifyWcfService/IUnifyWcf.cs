namespace cyroRel.API.UnifyWcfService
{
    /// <summary>
    /// Service contract of the UnifyWcf service: the operations that the generated UnifyWcfClient calls through
    /// base.Channel, with the SOAP namespace and Action names as svcutil writes them.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", ConfigurationName="cyroRel.API.UnifyWcfService.IUnifyWcf")]
    public interface IUnifyWcf
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Ping", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PingResponse")]
        bool Ping();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Ping", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PingResponse")]
        System.Threading.Tasks.Task<bool> PingAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Fail", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/FailResponse")]
        string Fail(string exceptionType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Fail", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/FailResponse")]
        System.Threading.Tasks.Task<string> FailAsync(string exceptionType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/WhoAmI", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/WhoAmIResponse")]
        string WhoAmI();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/WhoAmI", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/WhoAmIResponse")]
        System.Threading.Tasks.Task<string> WhoAmIAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/AdminGetAllHierarchies", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/AdminGetAllHierarchiesResponse")]
        System.Collections.Generic.List<cyroRel.Common.HierarchyInfoWCF> AdminGetAllHierarchies(int? tenantId, int? repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/AdminGetAllHierarchies", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/AdminGetAllHierarchiesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.HierarchyInfoWCF>> AdminGetAllHierarchiesAsync(int? tenantId, int? repositoryId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ServiceVersionCheck", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ServiceVersionCheckResponse")]
        ServiceVersionCheckResponse ServiceVersionCheck(ServiceVersionCheckRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ServiceVersionCheck", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ServiceVersionCheckResponse")]
        System.Threading.Tasks.Task<ServiceVersionCheckResponse> ServiceVersionCheckAsync(ServiceVersionCheckRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ServiceVersionCheckEx", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ServiceVersionCheckExResponse")]
        (bool, Nornenia.Unify.Common.ServiceVersion, string) ServiceVersionCheckEx(Nornenia.Unify.Common.ServiceVersion clientVersion);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ServiceVersionCheckEx", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ServiceVersionCheckExResponse")]
        System.Threading.Tasks.Task<(bool, Nornenia.Unify.Common.ServiceVersion, string)> ServiceVersionCheckExAsync(Nornenia.Unify.Common.ServiceVersion clientVersion);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Bundle_InitProvider", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Bundle_InitProviderResponse")]
        Nornenia.Unify.Common.InitProviderResult Bundle_InitProvider(bool slim);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Bundle_InitProvider", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Bundle_InitProviderResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.InitProviderResult> Bundle_InitProviderAsync(bool slim);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetBreadcrumb", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetBreadcrumbResponse")]
        string GetBreadcrumb(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetBreadcrumb", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetBreadcrumbResponse")]
        System.Threading.Tasks.Task<string> GetBreadcrumbAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetBreadcrumbPath", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetBreadcrumbPathResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.BreadcrumbItem> GetBreadcrumbPath(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetBreadcrumbPath", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetBreadcrumbPathResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.BreadcrumbItem>> GetBreadcrumbPathAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetToolTipData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetToolTipDataResponse")]
        Nornenia.Unify.Common.ToolTipData GetToolTipData(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetToolTipData", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetToolTipDataResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.ToolTipData> GetToolTipDataAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFolderItemsBySiteTypeWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFolderItemsBySiteTypeWithLinksResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetFolderItemsBySiteTypeWithLinks(Nornenia.Unify.Common.HierarchySiteType siteType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFolderItemsBySiteTypeWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFolderItemsBySiteTypeWithLinksResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetFolderItemsBySiteTypeWithLinksAsync(Nornenia.Unify.Common.HierarchySiteType siteType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemChildsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemChildsWithLinksResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetTreeItemChildsWithLinks(string itemUriOrLink);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemChildsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemChildsWithLinksResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetTreeItemChildsWithLinksAsync(string itemUriOrLink);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemChilds", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemChildsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetTreeItemChilds(Nornenia.Unify.Common.DocListPageRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemChilds", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemChildsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetTreeItemChildsAsync(Nornenia.Unify.Common.DocListPageRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemsDownToItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemsDownToItemResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetTreeItemsDownToItem(string itemUri, bool? includeDeleted);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemsDownToItem", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemsDownToItemResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetTreeItemsDownToItemAsync(string itemUri, bool? includeDeleted);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemsDownToItemWithDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemsDownToItemWithDocumentResponse")]
        System.Tuple<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>, Nornenia.Unify.Common.HierarchyDocument> GetTreeItemsDownToItemWithDocument(string path);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemsDownToItemWithDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemsDownToItemWithDocumentResponse")]
        System.Threading.Tasks.Task<System.Tuple<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>, Nornenia.Unify.Common.HierarchyDocument>> GetTreeItemsDownToItemWithDocumentAsync(string path);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemWithLinksResponse")]
        Nornenia.Unify.Common.TreeItem GetTreeItemWithLinks(string itemUriOrLink);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetTreeItemWithLinksResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.TreeItem> GetTreeItemWithLinksAsync(string itemUriOrLink);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteItemDependentObjects", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteItemDependentObjectsResponse")]
        void DeleteItemDependentObjects(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteItemDependentObjects", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteItemDependentObjectsResponse")]
        System.Threading.Tasks.Task DeleteItemDependentObjectsAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetHierarchyElement", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetHierarchyElementResponse")]
        Nornenia.Unify.Common.HierarchyElement GetHierarchyElement(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetHierarchyElement", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetHierarchyElementResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.HierarchyElement> GetHierarchyElementAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetHierarchyElementChildsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetHierarchyElementChildsWithLinksResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetHierarchyElementChildsWithLinks(string itemUriOrLink);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetHierarchyElementChildsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetHierarchyElementChildsWithLinksResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetHierarchyElementChildsWithLinksAsync(string itemUriOrLink);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetHierarchyElementsBySiteTypeWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetHierarchyElementsBySiteTypeWithLinksResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetHierarchyElementsBySiteTypeWithLinks(Nornenia.Unify.Common.HierarchySiteType siteType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetHierarchyElementsBySiteTypeWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetHierarchyElementsBySiteTypeWithLinksResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetHierarchyElementsBySiteTypeWithLinksAsync(Nornenia.Unify.Common.HierarchySiteType siteType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListHierarchyAreas", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListHierarchyAreasResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.SiteItem> ListHierarchyAreas(Nornenia.Unify.Common.HierarchySiteType types);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListHierarchyAreas", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListHierarchyAreasResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.SiteItem>> ListHierarchyAreasAsync(Nornenia.Unify.Common.HierarchySiteType types);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecycleBinElements", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecycleBinElementsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetRecycleBinElements();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecycleBinElements", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecycleBinElementsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetRecycleBinElementsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecycleBinDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecycleBinDocumentsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetRecycleBinDocuments();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecycleBinDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecycleBinDocumentsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetRecycleBinDocumentsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecycleBinItems", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecycleBinItemsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetRecycleBinItems();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecycleBinItems", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecycleBinItemsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetRecycleBinItemsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/RecycleBin_GetDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/RecycleBin_GetDocumentsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> RecycleBin_GetDocuments(Nornenia.Unify.Common.DocListPageRequest pageRequest, bool includeMarkForDeletion);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/RecycleBin_GetDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/RecycleBin_GetDocumentsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> RecycleBin_GetDocumentsAsync(Nornenia.Unify.Common.DocListPageRequest pageRequest, bool includeMarkForDeletion);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteElementsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteElementsWithLinksResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement> GetFavoriteElementsWithLinks();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteElementsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteElementsWithLinksResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyElement>> GetFavoriteElementsWithLinksAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteDocumentsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetFavoriteDocuments();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteDocumentsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetFavoriteDocumentsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteItemsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteItemsWithLinksResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetFavoriteItemsWithLinks();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteItemsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteItemsWithLinksResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetFavoriteItemsWithLinksAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteItemUris", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteItemUrisResponse")]
        System.Collections.Generic.List<string> GetFavoriteItemUris();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteItemUris", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteItemUrisResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetFavoriteItemUrisAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentVersions", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentVersionsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetDocumentVersions(string documentItemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentVersions", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentVersionsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetDocumentVersionsAsync(string documentItemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocumentListVersions", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocumentListVersionsResponse")]
        Nornenia.Unify.Common.ListDocumentVersionsResult DocumentListVersions(Nornenia.Unify.Common.ListDocumentVersionsRequest listDocumentVersions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocumentListVersions", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocumentListVersionsResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.ListDocumentVersionsResult> DocumentListVersionsAsync(Nornenia.Unify.Common.ListDocumentVersionsRequest listDocumentVersions);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentResponse")]
        Nornenia.Unify.Common.HierarchyDocument GetDocument(string documentItemUri, bool returnDeleted);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.HierarchyDocument> GetDocumentAsync(string documentItemUri, bool returnDeleted);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMultipleDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMultipleDocumentsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetMultipleDocuments(System.Collections.Generic.List<string> itemUris, bool returnDeleted, bool returnRemaining);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMultipleDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMultipleDocumentsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetMultipleDocumentsAsync(System.Collections.Generic.List<string> itemUris, bool returnDeleted, bool returnRemaining);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentsWithLinksResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetDocumentsWithLinks(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentsWithLinksResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetDocumentsWithLinksAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentsBySearchQuery", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentsBySearchQueryResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetDocumentsBySearchQuery(Nornenia.Unify.Common.Search.SearchQuery searchQuery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentsBySearchQuery", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetDocumentsBySearchQueryResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetDocumentsBySearchQueryAsync(Nornenia.Unify.Common.Search.SearchQuery searchQuery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListElementFormatsHierarchy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListElementFormatsHierarchyResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfo> ListElementFormatsHierarchy(Nornenia.Unify.Common.ElementType type, int siteId, int hierarchyId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListElementFormatsHierarchy", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListElementFormatsHierarchyResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfo>> ListElementFormatsHierarchyAsync(Nornenia.Unify.Common.ElementType type, int siteId, int hierarchyId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListElementFormatsForElement", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListElementFormatsForElementResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfoWithCount> ListElementFormatsForElement(Nornenia.Unify.Common.HierarchyElement element, Nornenia.Unify.Common.ElementType type, bool listAllElementTypes);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListElementFormatsForElement", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListElementFormatsForElementResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfoWithCount>> ListElementFormatsForElementAsync(Nornenia.Unify.Common.HierarchyElement element, Nornenia.Unify.Common.ElementType type, bool listAllElementTypes);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetElementFormat", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetElementFormatResponse")]
        Nornenia.Unify.Common.ElementFormat GetElementFormat(int ownerFormatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetElementFormat", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetElementFormatResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.ElementFormat> GetElementFormatAsync(int ownerFormatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMailFieldViewSettings", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMailFieldViewSettingsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.MailFieldViewSettings> GetMailFieldViewSettings();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMailFieldViewSettings", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMailFieldViewSettingsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.MailFieldViewSettings>> GetMailFieldViewSettingsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetElementFormatByItemUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetElementFormatByItemUriResponse")]
        Nornenia.Unify.Common.ElementFormat GetElementFormatByItemUri(string itemURI);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetElementFormatByItemUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetElementFormatByItemUriResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.ElementFormat> GetElementFormatByItemUriAsync(string itemURI);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateElementFormat", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateElementFormatResponse")]
        int CreateElementFormat(Nornenia.Unify.Common.ElementFormat elementFormat);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateElementFormat", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateElementFormatResponse")]
        System.Threading.Tasks.Task<int> CreateElementFormatAsync(Nornenia.Unify.Common.ElementFormat elementFormat);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteElementFormat", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteElementFormatResponse")]
        int DeleteElementFormat(int elementFormatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteElementFormat", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteElementFormatResponse")]
        System.Threading.Tasks.Task<int> DeleteElementFormatAsync(int elementFormatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ModifyElementFormat", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ModifyElementFormatResponse")]
        bool ModifyElementFormat(Nornenia.Unify.Common.ElementFormat format);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ModifyElementFormat", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ModifyElementFormatResponse")]
        System.Threading.Tasks.Task<bool> ModifyElementFormatAsync(Nornenia.Unify.Common.ElementFormat format);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ModifyElementFormatOwner", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ModifyElementFormatOwnerResponse")]
        int ModifyElementFormatOwner(int formatId, Nornenia.Unify.Common.ElementFormat format, bool clearUserFormats);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ModifyElementFormatOwner", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ModifyElementFormatOwnerResponse")]
        System.Threading.Tasks.Task<int> ModifyElementFormatOwnerAsync(int formatId, Nornenia.Unify.Common.ElementFormat format, bool clearUserFormats);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ApplyElementFormat", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ApplyElementFormatResponse")]
        System.Collections.Generic.List<int> ApplyElementFormat(Nornenia.Unify.Common.HierarchyElement element, Nornenia.Unify.Common.ElementFormatScope scope, Nornenia.Unify.Common.ElementFormatInfo formatInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ApplyElementFormat", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ApplyElementFormatResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<int>> ApplyElementFormatAsync(Nornenia.Unify.Common.HierarchyElement element, Nornenia.Unify.Common.ElementFormatScope scope, Nornenia.Unify.Common.ElementFormatInfo formatInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSharedDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSharedDocumentsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.DocumentWithShareInfo> GetSharedDocuments();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSharedDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSharedDocumentsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.DocumentWithShareInfo>> GetSharedDocumentsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetShareInfos", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetShareInfosResponse")]
        System.Tuple<System.Collections.Generic.List<Nornenia.Unify.Common.ElementShareInfo>, System.Collections.Generic.List<Nornenia.Unify.Common.DocumentShareInfo>> GetShareInfos();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetShareInfos", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetShareInfosResponse")]
        System.Threading.Tasks.Task<System.Tuple<System.Collections.Generic.List<Nornenia.Unify.Common.ElementShareInfo>, System.Collections.Generic.List<Nornenia.Unify.Common.DocumentShareInfo>>> GetShareInfosAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetShareInfosElements", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetShareInfosElementsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.ElementShareInfo> GetShareInfosElements(string itemUri, int? shareId, bool withoutPermissions, bool calculateBreadCrumb);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetShareInfosElements", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetShareInfosElementsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementShareInfo>> GetShareInfosElementsAsync(string itemUri, int? shareId, bool withoutPermissions, bool calculateBreadCrumb);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetShareInfosDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetShareInfosDocumentsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.DocumentShareInfo> GetShareInfosDocuments(string itemUri, int? shareId, bool withoutPermissions, bool calculateBreadCrumb);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetShareInfosDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetShareInfosDocumentsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.DocumentShareInfo>> GetShareInfosDocumentsAsync(string itemUri, int? shareId, bool withoutPermissions, bool calculateBreadCrumb);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ShareElement", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ShareElementResponse")]
        string ShareElement(Nornenia.Unify.Common.ElementShareInfo shareInfo, bool disableMailNotification, System.Collections.Generic.List<int> notificationUsers, System.Collections.Generic.List<int> notificationGroups);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ShareElement", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ShareElementResponse")]
        System.Threading.Tasks.Task<string> ShareElementAsync(Nornenia.Unify.Common.ElementShareInfo shareInfo, bool disableMailNotification, System.Collections.Generic.List<int> notificationUsers, System.Collections.Generic.List<int> notificationGroups);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ShareDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ShareDocumentResponse")]
        string ShareDocument(Nornenia.Unify.Common.DocumentShareInfo shareInfo, bool disableMailNotification, System.Collections.Generic.List<int> notificationUsers, System.Collections.Generic.List<int> notificationGroups);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ShareDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ShareDocumentResponse")]
        System.Threading.Tasks.Task<string> ShareDocumentAsync(Nornenia.Unify.Common.DocumentShareInfo shareInfo, bool disableMailNotification, System.Collections.Generic.List<int> notificationUsers, System.Collections.Generic.List<int> notificationGroups);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ShareRemove", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ShareRemoveResponse")]
        bool ShareRemove(string shareUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ShareRemove", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ShareRemoveResponse")]
        System.Threading.Tasks.Task<bool> ShareRemoveAsync(string shareUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SetServerSettings", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SetServerSettingsResponse")]
        void SetServerSettings(Nornenia.Unify.Common.UnifyUserData settings);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SetServerSettings", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SetServerSettingsResponse")]
        System.Threading.Tasks.Task SetServerSettingsAsync(Nornenia.Unify.Common.UnifyUserData settings);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetServerSettings", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetServerSettingsResponse")]
        Nornenia.Unify.Common.UnifyUserData GetServerSettings();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetServerSettings", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetServerSettingsResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.UnifyUserData> GetServerSettingsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetElementFormats", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetElementFormatsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormat> GetElementFormats(System.Collections.Generic.List<int> formatIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetElementFormats", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetElementFormatsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormat>> GetElementFormatsAsync(System.Collections.Generic.List<int> formatIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteReminder", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteReminderResponse")]
        void DeleteReminder(int reminderID, bool deleteDependentObjects);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteReminder", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteReminderResponse")]
        System.Threading.Tasks.Task DeleteReminderAsync(int reminderID, bool deleteDependentObjects);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateUpdateReminder", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateUpdateReminderResponse")]
        int CreateUpdateReminder(Nornenia.Unify.Common.Reminder toCreateUpdate);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateUpdateReminder", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateUpdateReminderResponse")]
        System.Threading.Tasks.Task<int> CreateUpdateReminderAsync(Nornenia.Unify.Common.Reminder toCreateUpdate);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetReminders", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.Reminder> GetReminders(int? creatorId, int? recipientUserId, int? recipientGroupId, System.DateTime? reminderDateFrom, string itemURI, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetReminders", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Reminder>> GetRemindersAsync(int? creatorId, int? recipientUserId, int? recipientGroupId, System.DateTime? reminderDateFrom, string itemURI, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersMultiItemUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersMultiItemUriResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.Reminder> GetRemindersMultiItemUri(System.Collections.Generic.List<string> itemURIs, int? creatorId, int? recipientUserId, int? recipientGroupId, System.DateTime? reminderDateFrom, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersMultiItemUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersMultiItemUriResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Reminder>> GetRemindersMultiItemUriAsync(System.Collections.Generic.List<string> itemURIs, int? creatorId, int? recipientUserId, int? recipientGroupId, System.DateTime? reminderDateFrom, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersActiveForItemUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersActiveForItemUriResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.Reminder> GetRemindersActiveForItemUri(string itemUri, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersActiveForItemUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersActiveForItemUriResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Reminder>> GetRemindersActiveForItemUriAsync(string itemUri, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersCountResponse")]
        int GetRemindersCount(int? creatorId, int? recipientUserId, int? recipientGroupId, System.DateTime? reminderDateFrom, string itemURI, bool itemIncludeSubtree);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRemindersCountResponse")]
        System.Threading.Tasks.Task<int> GetRemindersCountAsync(int? creatorId, int? recipientUserId, int? recipientGroupId, System.DateTime? reminderDateFrom, string itemURI, bool itemIncludeSubtree);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateNotificationMessageRecipientsById", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateNotificationMessageRecipientsByIdResponse")]
        System.Guid CreateNotificationMessageRecipientsById(Nornenia.Unify.Common.NotificationMessage message);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateNotificationMessageRecipientsById", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateNotificationMessageRecipientsByIdResponse")]
        System.Threading.Tasks.Task<System.Guid> CreateNotificationMessageRecipientsByIdAsync(Nornenia.Unify.Common.NotificationMessage message);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteNotificationMessage", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteNotificationMessageResponse")]
        void DeleteNotificationMessage(System.Guid notificationMessageGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteNotificationMessage", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DeleteNotificationMessageResponse")]
        System.Threading.Tasks.Task DeleteNotificationMessageAsync(System.Guid notificationMessageGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateReminderNotificationMessage", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateReminderNotificationMessageResponse")]
        System.Guid CreateReminderNotificationMessage(Nornenia.Unify.Common.Reminder followupEntry);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateReminderNotificationMessage", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CreateReminderNotificationMessageResponse")]
        System.Threading.Tasks.Task<System.Guid> CreateReminderNotificationMessageAsync(Nornenia.Unify.Common.Reminder followupEntry);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFormFields", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFormFieldsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.FormField> GetFormFields();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFormFields", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFormFieldsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.FormField>> GetFormFieldsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSearchForm", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSearchFormResponse")]
        Nornenia.Unify.Common.SearchForm GetSearchForm(int searchFormId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSearchForm", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSearchFormResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.SearchForm> GetSearchFormAsync(int searchFormId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecentSearchTerms", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecentSearchTermsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.RecentSearchItem> GetRecentSearchTerms(int count);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecentSearchTerms", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecentSearchTermsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.RecentSearchItem>> GetRecentSearchTermsAsync(int count);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteSearchTerms", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteSearchTermsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.FavoriteSearchItem> GetFavoriteSearchTerms(int? count);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteSearchTerms", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFavoriteSearchTermsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.FavoriteSearchItem>> GetFavoriteSearchTermsAsync(int? count);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SaveSearchTermAsRecent", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SaveSearchTermAsRecentResponse")]
        int SaveSearchTermAsRecent(string term);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SaveSearchTermAsRecent", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SaveSearchTermAsRecentResponse")]
        System.Threading.Tasks.Task<int> SaveSearchTermAsRecentAsync(string term);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SaveSearchTermAsFavorite", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SaveSearchTermAsFavoriteResponse")]
        int SaveSearchTermAsFavorite(string term, string name);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SaveSearchTermAsFavorite", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SaveSearchTermAsFavoriteResponse")]
        System.Threading.Tasks.Task<int> SaveSearchTermAsFavoriteAsync(string term, string name);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/RemoveSearchTermFromFavorites", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/RemoveSearchTermFromFavoritesResponse")]
        void RemoveSearchTermFromFavorites(int linkId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/RemoveSearchTermFromFavorites", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/RemoveSearchTermFromFavoritesResponse")]
        System.Threading.Tasks.Task RemoveSearchTermFromFavoritesAsync(int linkId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListSearchFormInfos", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListSearchFormInfosResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.SearchFormInfo> ListSearchFormInfos();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListSearchFormInfos", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListSearchFormInfosResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.SearchFormInfo>> ListSearchFormInfosAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFolderItemsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFolderItemsWithLinksResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetFolderItemsWithLinks(string itemUriOrLink);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFolderItemsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFolderItemsWithLinksResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetFolderItemsWithLinksAsync(string itemUriOrLink);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFolderItemWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFolderItemWithLinksResponse")]
        Nornenia.Unify.Common.TreeItem GetFolderItemWithLinks(string itemUriOrLink);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFolderItemWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetFolderItemWithLinksResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.TreeItem> GetFolderItemWithLinksAsync(string itemUriOrLink);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetPluginInfosForVersion", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetPluginInfosForVersionResponse")]
        System.Collections.Generic.List<Nornenia.Unify.WCF.PluginInfo> GetPluginInfosForVersion(string fileVersion);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetPluginInfosForVersion", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetPluginInfosForVersionResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.WCF.PluginInfo>> GetPluginInfosForVersionAsync(string fileVersion);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSharedTreeItemsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSharedTreeItemsWithLinksResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> GetSharedTreeItemsWithLinks();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSharedTreeItemsWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSharedTreeItemsWithLinksResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> GetSharedTreeItemsWithLinksAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSharedHierarchyDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSharedHierarchyDocumentsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetSharedHierarchyDocuments();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSharedHierarchyDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSharedHierarchyDocumentsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetSharedHierarchyDocumentsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSearchAdDomains", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSearchAdDomainsResponse")]
        System.Collections.Generic.List<string> GetSearchAdDomains();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSearchAdDomains", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetSearchAdDomainsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetSearchAdDomainsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetBasketDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetBasketDocumentsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetBasketDocuments();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetBasketDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetBasketDocumentsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetBasketDocumentsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ClearBasket", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ClearBasketResponse")]
        bool ClearBasket();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ClearBasket", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ClearBasketResponse")]
        System.Threading.Tasks.Task<bool> ClearBasketAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecentFoldersWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecentFoldersWithLinksResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.RecentHierarchyItem> GetRecentFoldersWithLinks();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecentFoldersWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRecentFoldersWithLinksResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.RecentHierarchyItem>> GetRecentFoldersWithLinksAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMailBoxDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMailBoxDocumentsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.MailBoxDocument> GetMailBoxDocuments(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMailBoxDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMailBoxDocumentsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.MailBoxDocument>> GetMailBoxDocumentsAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMailBoxDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMailBoxDocumentResponse")]
        Nornenia.Unify.Common.MailBoxDocument GetMailBoxDocument(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMailBoxDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMailBoxDocumentResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.MailBoxDocument> GetMailBoxDocumentAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CheckMySite", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CheckMySiteResponse")]
        string CheckMySite();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CheckMySite", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/CheckMySiteResponse")]
        System.Threading.Tasks.Task<string> CheckMySiteAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListAdministrableSites", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListAdministrableSitesResponse")]
        System.Collections.Generic.List<string> ListAdministrableSites();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListAdministrableSites", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ListAdministrableSitesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<string>> ListAdministrableSitesAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocumentListLocksWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocumentListLocksWithLinksResponse")]
        Nornenia.Unify.WCF.DocumentLockInfos DocumentListLocksWithLinks(Nornenia.API.PagingOptions paging);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocumentListLocksWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocumentListLocksWithLinksResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.WCF.DocumentLockInfos> DocumentListLocksWithLinksAsync(Nornenia.API.PagingOptions paging);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRelatedDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRelatedDocumentsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument> GetRelatedDocuments(string hash);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRelatedDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetRelatedDocumentsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.HierarchyDocument>> GetRelatedDocumentsAsync(string hash);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetWebDavHttpPath", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetWebDavHttpPathResponse")]
        string GetWebDavHttpPath(string itemUri, bool officeAuthentication);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetWebDavHttpPath", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetWebDavHttpPathResponse")]
        System.Threading.Tasks.Task<string> GetWebDavHttpPathAsync(string itemUri, bool officeAuthentication);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetWebDavUNCPath", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetWebDavUNCPathResponse")]
        string GetWebDavUNCPath(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetWebDavUNCPath", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetWebDavUNCPathResponse")]
        System.Threading.Tasks.Task<string> GetWebDavUNCPathAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetAll", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetAllResponse")]
        System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> Attribute_GetAll(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetAll", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetAllResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue>> Attribute_GetAllAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetMultiple", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetMultipleResponse")]
        System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> Attribute_GetMultiple(string itemUri, System.Collections.Generic.List<string> names);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetMultiple", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetMultipleResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue>> Attribute_GetMultipleAsync(string itemUri, System.Collections.Generic.List<string> names);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetSpecific", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetSpecificResponse")]
        Nornenia.Unify.CommonItemURI.NameValue Attribute_GetSpecific(string itemUri, string name);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetSpecific", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetSpecificResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.CommonItemURI.NameValue> Attribute_GetSpecificAsync(string itemUri, string name);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetMultiple", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetMultipleResponse")]
        bool Attribute_SetMultiple(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> nameValues);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetMultiple", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetMultipleResponse")]
        System.Threading.Tasks.Task<bool> Attribute_SetMultipleAsync(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> nameValues);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetSpecific", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetSpecificResponse")]
        bool Attribute_SetSpecific(string itemUri, Nornenia.Unify.CommonItemURI.NameValue nameValue);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetSpecific", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetSpecificResponse")]
        System.Threading.Tasks.Task<bool> Attribute_SetSpecificAsync(string itemUri, Nornenia.Unify.CommonItemURI.NameValue nameValue);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetAllType", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetAllTypeResponse")]
        System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> Attribute_GetAllType(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetAllType", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetAllTypeResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType>> Attribute_GetAllTypeAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetMultipleType", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetMultipleTypeResponse")]
        System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> Attribute_GetMultipleType(string itemUri, System.Collections.Generic.List<string> names);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetMultipleType", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetMultipleTypeResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType>> Attribute_GetMultipleTypeAsync(string itemUri, System.Collections.Generic.List<string> names);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetSpecificType", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetSpecificTypeResponse")]
        Nornenia.Unify.CommonItemURI.NameValueType Attribute_GetSpecificType(string itemUri, string name);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetSpecificType", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_GetSpecificTypeResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.CommonItemURI.NameValueType> Attribute_GetSpecificTypeAsync(string itemUri, string name);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetMultipleType", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetMultipleTypeResponse")]
        bool Attribute_SetMultipleType(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> nameValues);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetMultipleType", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetMultipleTypeResponse")]
        System.Threading.Tasks.Task<bool> Attribute_SetMultipleTypeAsync(string itemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> nameValues);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetSpecificType", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetSpecificTypeResponse")]
        bool Attribute_SetSpecificType(string itemUri, Nornenia.Unify.CommonItemURI.NameValueType nameValue);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetSpecificType", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Attribute_SetSpecificTypeResponse")]
        System.Threading.Tasks.Task<bool> Attribute_SetSpecificTypeAsync(string itemUri, Nornenia.Unify.CommonItemURI.NameValueType nameValue);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_GetUserTasks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_GetUserTasksResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.WorkflowTask> Workflow_GetUserTasks();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_GetUserTasks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_GetUserTasksResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.WorkflowTask>> Workflow_GetUserTasksAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_GetUserWorkflows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_GetUserWorkflowsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.Workflow> Workflow_GetUserWorkflows();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_GetUserWorkflows", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_GetUserWorkflowsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Workflow>> Workflow_GetUserWorkflowsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ListWebServiceStarts", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ListWebServiceStartsResponse")]
        System.Collections.Generic.List<string> Workflow_ListWebServiceStarts();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ListWebServiceStarts", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ListWebServiceStartsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<string>> Workflow_ListWebServiceStartsAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_VisibleForUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_VisibleForUserResponse")]
        bool Workflow_VisibleForUser();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_VisibleForUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_VisibleForUserResponse")]
        System.Threading.Tasks.Task<bool> Workflow_VisibleForUserAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_CreateOrUpdateReport", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_CreateOrUpdateReportResponse")]
        string Workflow_CreateOrUpdateReport(string reportItemUri, System.Collections.Generic.List<string> documentsInWFCaseItemUris, string reportDisplayName, string reportFilePath, bool hidden);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_CreateOrUpdateReport", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_CreateOrUpdateReportResponse")]
        System.Threading.Tasks.Task<string> Workflow_CreateOrUpdateReportAsync(string reportItemUri, System.Collections.Generic.List<string> documentsInWFCaseItemUris, string reportDisplayName, string reportFilePath, bool hidden);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_StartNew", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_StartNewResponse")]
        string Workflow_StartNew(string wfName, string startUser, System.Collections.Generic.List<string> itemUris, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties, string extendedProperties);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_StartNew", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_StartNewResponse")]
        System.Threading.Tasks.Task<string> Workflow_StartNewAsync(string wfName, string startUser, System.Collections.Generic.List<string> itemUris, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> properties, string extendedProperties);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_GetDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_GetDocumentsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.WFDocument> Workflow_GetDocuments(System.Collections.Generic.List<string> itemUris, string userName, string ipAddress);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_GetDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_GetDocumentsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.WFDocument>> Workflow_GetDocumentsAsync(System.Collections.Generic.List<string> itemUris, string userName, string ipAddress);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_CreateOrUpdateDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_CreateOrUpdateDocumentResponse")]
        string Workflow_CreateOrUpdateDocument(string folderItemUri, string documentDisplayName, string documentFilePath, string impersonationUser);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_CreateOrUpdateDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_CreateOrUpdateDocumentResponse")]
        System.Threading.Tasks.Task<string> Workflow_CreateOrUpdateDocumentAsync(string folderItemUri, string documentDisplayName, string documentFilePath, string impersonationUser);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_UploadFile", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_UploadFileResponse")]
        string Workflow_UploadFile(string uploadId, byte[] data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_UploadFile", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_UploadFileResponse")]
        System.Threading.Tasks.Task<string> Workflow_UploadFileAsync(string uploadId, byte[] data);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_AddCaseId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_AddCaseIdResponse")]
        void Workflow_AddCaseId(System.Collections.Generic.List<string> itemUris, int caseId, string caseName);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_AddCaseId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_AddCaseIdResponse")]
        System.Threading.Tasks.Task Workflow_AddCaseIdAsync(System.Collections.Generic.List<string> itemUris, int caseId, string caseName);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ClearCaseId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ClearCaseIdResponse")]
        void Workflow_ClearCaseId(System.Collections.Generic.List<string> itemUris, int caseId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ClearCaseId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ClearCaseIdResponse")]
        System.Threading.Tasks.Task Workflow_ClearCaseIdAsync(System.Collections.Generic.List<string> itemUris, int caseId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_DeleteDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_DeleteDocumentsResponse")]
        void Workflow_DeleteDocuments(System.Collections.Generic.List<string> itemUris);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_DeleteDocuments", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_DeleteDocumentsResponse")]
        System.Threading.Tasks.Task Workflow_DeleteDocumentsAsync(System.Collections.Generic.List<string> itemUris);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ShareFolder", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ShareFolderResponse")]
        string Workflow_ShareFolder(string itemUri, string shareName, System.DateTime shareUntil, bool shareForever, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.ElementAllowedActions> userPermissions, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.ElementAllowedActions> groupPermissions, bool makeShareNameUnique, bool disableMailNotification);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ShareFolder", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ShareFolderResponse")]
        System.Threading.Tasks.Task<string> Workflow_ShareFolderAsync(string itemUri, string shareName, System.DateTime shareUntil, bool shareForever, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.ElementAllowedActions> userPermissions, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.ElementAllowedActions> groupPermissions, bool makeShareNameUnique, bool disableMailNotification);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ShareDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ShareDocumentResponse")]
        string Workflow_ShareDocument(string itemUri, string shareName, System.DateTime shareUntil, bool shareForever, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.DocumentAllowedActions> userPermissions, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.DocumentAllowedActions> groupPermissions, bool makeShareNameUnique, bool disableMailNotification);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ShareDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ShareDocumentResponse")]
        System.Threading.Tasks.Task<string> Workflow_ShareDocumentAsync(string itemUri, string shareName, System.DateTime shareUntil, bool shareForever, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.DocumentAllowedActions> userPermissions, System.Collections.Generic.Dictionary<int, Nornenia.Unify.Common.DocumentAllowedActions> groupPermissions, bool makeShareNameUnique, bool disableMailNotification);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ShareRemove", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ShareRemoveResponse")]
        bool Workflow_ShareRemove(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ShareRemove", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_ShareRemoveResponse")]
        System.Threading.Tasks.Task<bool> Workflow_ShareRemoveAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_MoveDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_MoveDocumentResponse")]
        string Workflow_MoveDocument(string sourceDocumentItemUri, string targetFolderItemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> nameValues);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_MoveDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Workflow_MoveDocumentResponse")]
        System.Threading.Tasks.Task<string> Workflow_MoveDocumentAsync(string sourceDocumentItemUri, string targetFolderItemUri, System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValueType> nameValues);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_Add", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_AddResponse")]
        int JobQueue_Add(string jobType, string itemUri, byte[] settings);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_Add", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_AddResponse")]
        System.Threading.Tasks.Task<int> JobQueue_AddAsync(string jobType, string itemUri, byte[] settings);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_FindJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_FindJobResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.Job.cyroRelJob> JobQueue_FindJob(string jobType, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_FindJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_FindJobResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Job.cyroRelJob>> JobQueue_FindJobAsync(string jobType, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_FindJobLatest", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_FindJobLatestResponse")]
        Nornenia.Unify.Common.Job.cyroRelJob JobQueue_FindJobLatest(string jobType, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_FindJobLatest", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_FindJobLatestResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.Job.cyroRelJob> JobQueue_FindJobLatestAsync(string jobType, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_GetJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_GetJobResponse")]
        Nornenia.Unify.Common.Job.cyroRelJob JobQueue_GetJob(int jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_GetJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/JobQueue_GetJobResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.Job.cyroRelJob> JobQueue_GetJobAsync(int jobId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/UserGroup_IsUserInGroup", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/UserGroup_IsUserInGroupResponse")]
        bool UserGroup_IsUserInGroup(int userId, int groupId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/UserGroup_IsUserInGroup", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/UserGroup_IsUserInGroupResponse")]
        System.Threading.Tasks.Task<bool> UserGroup_IsUserInGroupAsync(int userId, int groupId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/User_AddExternal", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/User_AddExternalResponse")]
        Nornenia.Unify.Common.UnifyUser User_AddExternal(string itemUri, string email, string name);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/User_AddExternal", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/User_AddExternalResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.UnifyUser> User_AddExternalAsync(string itemUri, string email, string name);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_Get", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetResponse")]
        Nornenia.Unify.Common.Setting Setting_Get(string name, int hierarchyId, int siteId, int formatId, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_Get", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.Setting> Setting_GetAsync(string name, int hierarchyId, int siteId, int formatId, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetValue", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetValueResponse")]
        string Setting_GetValue(string name, int hierarchyId, int siteId, int formatId, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetValue", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetValueResponse")]
        System.Threading.Tasks.Task<string> Setting_GetValueAsync(string name, int hierarchyId, int siteId, int formatId, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetExact", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetExactResponse")]
        Nornenia.Unify.Common.Setting Setting_GetExact(string name, int tenantId, int hierarchyId, int siteId, int userId, int formatId, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetExact", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetExactResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.Setting> Setting_GetExactAsync(string name, int tenantId, int hierarchyId, int siteId, int userId, int formatId, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetValues", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetValuesResponse")]
        System.Collections.Generic.Dictionary<string, string> Setting_GetValues(System.Collections.Generic.List<string> names, int hierarchyId, int siteId, int formatId, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetValues", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetValuesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, string>> Setting_GetValuesAsync(System.Collections.Generic.List<string> names, int hierarchyId, int siteId, int formatId, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetAllSettings", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetAllSettingsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.CascadingSetting> Setting_GetAllSettings(System.Collections.Generic.List<string> names, Nornenia.Unify.Common.SettingsLevel maxLevel, int hierarchyId, int siteId, int formatId, string itemUri, int? overrideUserId, int? overrideTenantId, bool exactFolderMatch);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetAllSettings", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_GetAllSettingsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.CascadingSetting>> Setting_GetAllSettingsAsync(System.Collections.Generic.List<string> names, Nornenia.Unify.Common.SettingsLevel maxLevel, int hierarchyId, int siteId, int formatId, string itemUri, int? overrideUserId, int? overrideTenantId, bool exactFolderMatch);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_Set", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_SetResponse")]
        int Setting_Set(Nornenia.Unify.Common.Setting setting);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_Set", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_SetResponse")]
        System.Threading.Tasks.Task<int> Setting_SetAsync(Nornenia.Unify.Common.Setting setting);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_DeleteById", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_DeleteByIdResponse")]
        void Setting_DeleteById(int id);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_DeleteById", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_DeleteByIdResponse")]
        System.Threading.Tasks.Task Setting_DeleteByIdAsync(int id);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_DeleteByName", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_DeleteByNameResponse")]
        void Setting_DeleteByName(string name, Nornenia.Unify.Common.SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_DeleteByName", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_DeleteByNameResponse")]
        System.Threading.Tasks.Task Setting_DeleteByNameAsync(string name, Nornenia.Unify.Common.SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_DeleteExact", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_DeleteExactResponse")]
        void Setting_DeleteExact(string name, Nornenia.Unify.Common.SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_DeleteExact", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Setting_DeleteExactResponse")]
        System.Threading.Tasks.Task Setting_DeleteExactAsync(string name, Nornenia.Unify.Common.SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_GetLinksFromSource", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_GetLinksFromSourceResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.ItemLink> ItemLink_GetLinksFromSource(string itemUri, Nornenia.Unify.Common.ItemLinkType? itemType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_GetLinksFromSource", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_GetLinksFromSourceResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ItemLink>> ItemLink_GetLinksFromSourceAsync(string itemUri, Nornenia.Unify.Common.ItemLinkType? itemType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_GetLinksToTarget", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_GetLinksToTargetResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.ItemLink> ItemLink_GetLinksToTarget(string itemUri, Nornenia.Unify.Common.ItemLinkType? itemType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_GetLinksToTarget", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_GetLinksToTargetResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ItemLink>> ItemLink_GetLinksToTargetAsync(string itemUri, Nornenia.Unify.Common.ItemLinkType? itemType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_Delete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_DeleteResponse")]
        int ItemLink_Delete(string sourceItemUri, string targetItemUri, Nornenia.Unify.Common.ItemLinkType? linkType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_Delete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_DeleteResponse")]
        System.Threading.Tasks.Task<int> ItemLink_DeleteAsync(string sourceItemUri, string targetItemUri, Nornenia.Unify.Common.ItemLinkType? linkType);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_Create", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_CreateResponse")]
        int ItemLink_Create(string sourceItemUri, string targetItemUri, Nornenia.Unify.Common.ItemLinkType linkType, string description);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_Create", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemLink_CreateResponse")]
        System.Threading.Tasks.Task<int> ItemLink_CreateAsync(string sourceItemUri, string targetItemUri, Nornenia.Unify.Common.ItemLinkType linkType, string description);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_Create", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_CreateResponse")]
        Nornenia.API.UserNote ItemNotes_Create(string itemUri, Nornenia.API.UserNote newUserNote);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_Create", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_CreateResponse")]
        System.Threading.Tasks.Task<Nornenia.API.UserNote> ItemNotes_CreateAsync(string itemUri, Nornenia.API.UserNote newUserNote);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_Read", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_ReadResponse")]
        System.Collections.Generic.List<Nornenia.API.UserNote> ItemNotes_Read(string itemUri, long? comment_id, int? pageSize, int? pageNum);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_Read", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_ReadResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.API.UserNote>> ItemNotes_ReadAsync(string itemUri, long? comment_id, int? pageSize, int? pageNum);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_List", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_ListResponse")]
        cyroRel.Common.Notes.ListItemNotesResult ItemNotes_List(cyroRel.Common.Notes.ListItemNotesRequest noteRequest);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_List", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_ListResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.Notes.ListItemNotesResult> ItemNotes_ListAsync(cyroRel.Common.Notes.ListItemNotesRequest noteRequest);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_CreateNote", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_CreateNoteResponse")]
        cyroRel.Common.Notes.ItemNote ItemNotes_CreateNote(string itemUri, cyroRel.Common.Notes.ItemNote itemNote);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_CreateNote", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_CreateNoteResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.Notes.ItemNote> ItemNotes_CreateNoteAsync(string itemUri, cyroRel.Common.Notes.ItemNote itemNote);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_ModifyNote", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_ModifyNoteResponse")]
        cyroRel.Common.Notes.ItemNote ItemNotes_ModifyNote(string itemUri, cyroRel.Common.Notes.ItemNote itemNote);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_ModifyNote", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_ModifyNoteResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.Notes.ItemNote> ItemNotes_ModifyNoteAsync(string itemUri, cyroRel.Common.Notes.ItemNote itemNote);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_Modify", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_ModifyResponse")]
        Nornenia.API.UserNote ItemNotes_Modify(string itemUri, Nornenia.API.UserNote toModifyUserNote);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_Modify", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_ModifyResponse")]
        System.Threading.Tasks.Task<Nornenia.API.UserNote> ItemNotes_ModifyAsync(string itemUri, Nornenia.API.UserNote toModifyUserNote);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_Delete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_DeleteResponse")]
        bool ItemNotes_Delete(string itemUri, long comment_id);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_Delete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemNotes_DeleteResponse")]
        System.Threading.Tasks.Task<bool> ItemNotes_DeleteAsync(string itemUri, long comment_id);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemStatus_Update", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemStatus_UpdateResponse")]
        void ItemStatus_Update(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemStatus_Update", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ItemStatus_UpdateResponse")]
        System.Threading.Tasks.Task ItemStatus_UpdateAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetPage", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetPageResponse")]
        System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> ElementListGetPage(Nornenia.Unify.Common.DocListPageRequest request, int elementFormatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetPage", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetPageResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> ElementListGetPageAsync(Nornenia.Unify.Common.DocListPageRequest request, int elementFormatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetCountResponse")]
        int ElementListGetCount(object uri, System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> filter);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetCountResponse")]
        System.Threading.Tasks.Task<int> ElementListGetCountAsync(object uri, System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> filter);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetSchema", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetSchemaResponse")]
        Nornenia.Unify.Common.DocListSchema ElementListGetSchema(object uri, int elementFormatId, System.Collections.Generic.List<string> desiredProperties);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetSchema", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetSchemaResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.DocListSchema> ElementListGetSchemaAsync(object uri, int elementFormatId, System.Collections.Generic.List<string> desiredProperties);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetPositionForSelect", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetPositionForSelectResponse")]
        int ElementListGetPositionForSelect(Nornenia.Unify.Common.DocListPageRequest request, object selectUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetPositionForSelect", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetPositionForSelectResponse")]
        System.Threading.Tasks.Task<int> ElementListGetPositionForSelectAsync(Nornenia.Unify.Common.DocListPageRequest request, object selectUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetPostionForJumpTo", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetPostionForJumpToResponse")]
        int ElementListGetPostionForJumpTo(Nornenia.Unify.Common.DocListPageRequest request, Nornenia.Unify.CommonItemURI.NameValue nameValue);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetPostionForJumpTo", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ElementListGetPostionForJumpToResponse")]
        System.Threading.Tasks.Task<int> ElementListGetPostionForJumpToAsync(Nornenia.Unify.Common.DocListPageRequest request, Nornenia.Unify.CommonItemURI.NameValue nameValue);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetPageWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetPageWithLinksResponse")]
        System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> DocListGetPageWithLinks(Nornenia.Unify.Common.DocListPageRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetPageWithLinks", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetPageWithLinksResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> DocListGetPageWithLinksAsync(Nornenia.Unify.Common.DocListPageRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetCountResponse")]
        int DocListGetCount(object uri, System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> filter);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetCountResponse")]
        System.Threading.Tasks.Task<int> DocListGetCountAsync(object uri, System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> filter);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetSchema", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetSchemaResponse")]
        Nornenia.Unify.Common.DocListSchema DocListGetSchema(object uri, System.Collections.Generic.List<string> desiredProperties);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetSchema", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetSchemaResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.DocListSchema> DocListGetSchemaAsync(object uri, System.Collections.Generic.List<string> desiredProperties);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetPositionForSelect", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetPositionForSelectResponse")]
        int DocListGetPositionForSelect(Nornenia.Unify.Common.DocListPageRequest request, object selectUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetPositionForSelect", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetPositionForSelectResponse")]
        System.Threading.Tasks.Task<int> DocListGetPositionForSelectAsync(Nornenia.Unify.Common.DocListPageRequest request, object selectUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetPostionForJumpTo", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetPostionForJumpToResponse")]
        int DocListGetPostionForJumpTo(Nornenia.Unify.Common.DocListPageRequest request, Nornenia.Unify.CommonItemURI.NameValue nameValue);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetPostionForJumpTo", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocListGetPostionForJumpToResponse")]
        System.Threading.Tasks.Task<int> DocListGetPostionForJumpToAsync(Nornenia.Unify.Common.DocListPageRequest request, Nornenia.Unify.CommonItemURI.NameValue nameValue);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchGetSchema", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchGetSchemaResponse")]
        Nornenia.Unify.Common.DocListSchema SearchGetSchema(Nornenia.Unify.Common.SearchURI searchURI);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchGetSchema", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchGetSchemaResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.DocListSchema> SearchGetSchemaAsync(Nornenia.Unify.Common.SearchURI searchURI);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_SaveAsDefault", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_SaveAsDefaultResponse")]
        void Layout_SaveAsDefault(Nornenia.Unify.Common.Layout layout);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_SaveAsDefault", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_SaveAsDefaultResponse")]
        System.Threading.Tasks.Task Layout_SaveAsDefaultAsync(Nornenia.Unify.Common.Layout layout);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_SaveAsDefaultUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_SaveAsDefaultUserResponse")]
        void Layout_SaveAsDefaultUser(Nornenia.Unify.Common.Layout layout);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_SaveAsDefaultUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_SaveAsDefaultUserResponse")]
        System.Threading.Tasks.Task Layout_SaveAsDefaultUserAsync(Nornenia.Unify.Common.Layout layout);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_CreateOrUpdateUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_CreateOrUpdateUserResponse")]
        void Layout_CreateOrUpdateUser(Nornenia.Unify.Common.Layout layout);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_CreateOrUpdateUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_CreateOrUpdateUserResponse")]
        System.Threading.Tasks.Task Layout_CreateOrUpdateUserAsync(Nornenia.Unify.Common.Layout layout);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_GetForItemUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_GetForItemUriResponse")]
        Nornenia.Unify.Common.Layout Layout_GetForItemUri(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_GetForItemUri", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_GetForItemUriResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.Layout> Layout_GetForItemUriAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_DeleteAllFormatId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_DeleteAllFormatIdResponse")]
        void Layout_DeleteAllFormatId(int formatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_DeleteAllFormatId", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_DeleteAllFormatIdResponse")]
        System.Threading.Tasks.Task Layout_DeleteAllFormatIdAsync(int formatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_DeleteAllUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_DeleteAllUserResponse")]
        void Layout_DeleteAllUser();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_DeleteAllUser", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Layout_DeleteAllUserResponse")]
        System.Threading.Tasks.Task Layout_DeleteAllUserAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GlobalSite_Create", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GlobalSite_CreateResponse")]
        string GlobalSite_Create(Nornenia.Unify.Common.GlobalSite newSite);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GlobalSite_Create", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GlobalSite_CreateResponse")]
        System.Threading.Tasks.Task<string> GlobalSite_CreateAsync(Nornenia.Unify.Common.GlobalSite newSite);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GlobalSite_Modify", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GlobalSite_ModifyResponse")]
        void GlobalSite_Modify(Nornenia.Unify.Common.GlobalSite modifySite);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GlobalSite_Modify", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GlobalSite_ModifyResponse")]
        System.Threading.Tasks.Task GlobalSite_ModifyAsync(Nornenia.Unify.Common.GlobalSite modifySite);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GlobalSite_Get", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GlobalSite_GetResponse")]
        Nornenia.Unify.Common.GlobalSite GlobalSite_Get(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GlobalSite_Get", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GlobalSite_GetResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.GlobalSite> GlobalSite_GetAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SecurityGetRights", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SecurityGetRightsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.ItemRight> SecurityGetRights(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SecurityGetRights", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SecurityGetRightsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.ItemRight>> SecurityGetRightsAsync(string itemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SecuritySetRights", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SecuritySetRightsResponse")]
        void SecuritySetRights(string itemUri, System.Collections.Generic.List<Nornenia.Unify.Common.ItemRight> rights, bool removeChildrenRights);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SecuritySetRights", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SecuritySetRightsResponse")]
        System.Threading.Tasks.Task SecuritySetRightsAsync(string itemUri, System.Collections.Generic.List<Nornenia.Unify.Common.ItemRight> rights, bool removeChildrenRights);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMyUserResources", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMyUserResourcesResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResource> GetMyUserResources(System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResourceItem> resourceItems, System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResourceType> resourceTypes, bool includeImages, bool includeSearchCounts);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMyUserResources", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/GetMyUserResourcesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResource>> GetMyUserResourcesAsync(System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResourceItem> resourceItems, System.Collections.Generic.List<Nornenia.Unify.Common.MyUserResourceType> resourceTypes, bool includeImages, bool includeSearchCounts);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_CreateOrGet", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_CreateOrGetResponse")]
        cyroRel.Common.DocTemplates.DocTemplateInfoBase DocTemplate_CreateOrGet(string documentItemUri, bool returnTemplate, string pluginVersionForOldStyleTemplates);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_CreateOrGet", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_CreateOrGetResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.DocTemplateInfoBase> DocTemplate_CreateOrGetAsync(string documentItemUri, bool returnTemplate, string pluginVersionForOldStyleTemplates);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_Get", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_GetResponse")]
        cyroRel.Common.DocTemplates.DocTemplate DocTemplate_Get(string templateId, string documentItemUri, string pluginVersionForOldStyleTemplates);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_Get", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_GetResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.DocTemplate> DocTemplate_GetAsync(string templateId, string documentItemUri, string pluginVersionForOldStyleTemplates);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_Find", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_FindResponse")]
        System.Collections.Generic.List<cyroRel.Common.DocTemplates.DocTemplate> DocTemplate_Find(cyroRel.Common.DocTemplates.DocTemplateFilter searchFilter, string pluginVersionForOldStyleTemplates);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_Find", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_FindResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.DocTemplates.DocTemplate>> DocTemplate_FindAsync(cyroRel.Common.DocTemplates.DocTemplateFilter searchFilter, string pluginVersionForOldStyleTemplates);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_Update", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_UpdateResponse")]
        cyroRel.Common.DocTemplates.DocTemplateInfoBase DocTemplate_Update(cyroRel.Common.DocTemplates.DocTemplate template, bool returnTemplate);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_Update", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_UpdateResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.DocTemplateInfoBase> DocTemplate_UpdateAsync(cyroRel.Common.DocTemplates.DocTemplate template, bool returnTemplate);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_Delete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_DeleteResponse")]
        cyroRel.Common.DocTemplates.DocTemplateChanges DocTemplate_Delete(string templateId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_Delete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_DeleteResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.DocTemplateChanges> DocTemplate_DeleteAsync(string templateId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_CreateDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_CreateDocumentResponse")]
        cyroRel.Common.DocTemplates.CreateDocumentResponse DocTemplate_CreateDocument(cyroRel.Common.DocTemplates.CreateDocumentRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_CreateDocument", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_CreateDocumentResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.CreateDocumentResponse> DocTemplate_CreateDocumentAsync(cyroRel.Common.DocTemplates.CreateDocumentRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_ReplacePlaceholders", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_ReplacePlaceholdersResponse")]
        cyroRel.Common.DocTemplates.ReplacePlaceholdersResponse DocTemplate_ReplacePlaceholders(cyroRel.Common.DocTemplates.ReplacePlaceholderRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_ReplacePlaceholders", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_ReplacePlaceholdersResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.ReplacePlaceholdersResponse> DocTemplate_ReplacePlaceholdersAsync(cyroRel.Common.DocTemplates.ReplacePlaceholderRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_ReplaceDocumentName", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_ReplaceDocumentNameResponse")]
        cyroRel.Common.DocTemplates.ReplaceDocumentNameResponse DocTemplate_ReplaceDocumentName(string value, cyroRel.Common.DocTemplates.ReplacePlaceholderRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_ReplaceDocumentName", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DocTemplate_ReplaceDocumentNameResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.DocTemplates.ReplaceDocumentNameResponse> DocTemplate_ReplaceDocumentNameAsync(string value, cyroRel.Common.DocTemplates.ReplacePlaceholderRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/BuildToken", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/BuildTokenResponse")]
        cyroRel.Common.BuildTokenResult BuildToken(int otherUserId, bool includeReminders, int seachFormId, string searchCommonName, bool searchLoadItems, System.DateTime? from, System.DateTime? to, System.Collections.Generic.Dictionary<string, object> searchFields, Nornenia.Unify.Common.Search.SearchQuery seachQuery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/BuildToken", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/BuildTokenResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.BuildTokenResult> BuildTokenAsync(int otherUserId, bool includeReminders, int seachFormId, string searchCommonName, bool searchLoadItems, System.DateTime? from, System.DateTime? to, System.Collections.Generic.Dictionary<string, object> searchFields, Nornenia.Unify.Common.Search.SearchQuery seachQuery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateElementNameForCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateElementNameForCreateResponse")]
        cyroRel.Common.NameUnique ValidateElementNameForCreate(string webDavName, string parentElementItemUri, int elementFormatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateElementNameForCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateElementNameForCreateResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateElementNameForCreateAsync(string webDavName, string parentElementItemUri, int elementFormatId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateDocumentNameForCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateDocumentNameForCreateResponse")]
        cyroRel.Common.NameUnique ValidateDocumentNameForCreate(string webDavName, string parentElementItemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateDocumentNameForCreate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateDocumentNameForCreateResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateDocumentNameForCreateAsync(string webDavName, string parentElementItemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateElementNameForUpdate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateElementNameForUpdateResponse")]
        cyroRel.Common.NameUnique ValidateElementNameForUpdate(string newWebDavName, string elementItemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateElementNameForUpdate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateElementNameForUpdateResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateElementNameForUpdateAsync(string newWebDavName, string elementItemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateDocumentNameForUpdate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateDocumentNameForUpdateResponse")]
        cyroRel.Common.NameUnique ValidateDocumentNameForUpdate(string newWebDavName, string documentItemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateDocumentNameForUpdate", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ValidateDocumentNameForUpdateResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.NameUnique> ValidateDocumentNameForUpdateAsync(string newWebDavName, string documentItemUri);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/HierarchyShareIsNameUnique", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/HierarchyShareIsNameUniqueResponse")]
        cyroRel.Common.NameUnique HierarchyShareIsNameUnique(string textUri, string webDavName);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/HierarchyShareIsNameUnique", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/HierarchyShareIsNameUniqueResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.NameUnique> HierarchyShareIsNameUniqueAsync(string textUri, string webDavName);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ReloadArchives", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ReloadArchivesResponse")]
        ReloadResult ReloadArchives(System.Guid? id);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ReloadArchives", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/ReloadArchivesResponse")]
        System.Threading.Tasks.Task<ReloadResult> ReloadArchivesAsync(System.Guid? id);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ListRequests", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ListRequestsResponse")]
        System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequest> PurgeJob_ListRequests(bool excludeNumberOfItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ListRequests", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ListRequestsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequest>> PurgeJob_ListRequestsAsync(bool excludeNumberOfItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ListRequestsDetails", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ListRequestsDetailsResponse")]
        PurgeRequestDetailsResult PurgeJob_ListRequestsDetails(bool excludeNumberOfItems, bool includeBreadcrumbs, bool includeCreatorInfos, Nornenia.API.PagingOptions paging);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ListRequestsDetails", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ListRequestsDetailsResponse")]
        System.Threading.Tasks.Task<PurgeRequestDetailsResult> PurgeJob_ListRequestsDetailsAsync(bool excludeNumberOfItems, bool includeBreadcrumbs, bool includeCreatorInfos, Nornenia.API.PagingOptions paging);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_GetRequest", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_GetRequestResponse")]
        cyroRel.Common.Purge.PurgeRequest PurgeJob_GetRequest(string requestId, bool excludeNumberOfItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_GetRequest", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_GetRequestResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.Purge.PurgeRequest> PurgeJob_GetRequestAsync(string requestId, bool excludeNumberOfItems);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ChangeRequest", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ChangeRequestResponse")]
        void PurgeJob_ChangeRequest(cyroRel.Common.Purge.PurgeRequest change);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ChangeRequest", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ChangeRequestResponse")]
        System.Threading.Tasks.Task PurgeJob_ChangeRequestAsync(cyroRel.Common.Purge.PurgeRequest change);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_Delete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_DeleteResponse")]
        void PurgeJob_Delete(string requestId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_Delete", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_DeleteResponse")]
        System.Threading.Tasks.Task PurgeJob_DeleteAsync(string requestId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ListItems", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ListItemsResponse")]
        System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequestItems> PurgeJob_ListItems(PurgeJob_ListRequest listRequest);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ListItems", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_ListItemsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequestItems>> PurgeJob_ListItemsAsync(PurgeJob_ListRequest listRequest);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_GetItemsCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_GetItemsCountResponse")]
        int PurgeJob_GetItemsCount(PurgeJob_ListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_GetItemsCount", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_GetItemsCountResponse")]
        System.Threading.Tasks.Task<int> PurgeJob_GetItemsCountAsync(PurgeJob_ListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_CreateRequest", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_CreateRequestResponse")]
        string PurgeJob_CreateRequest(string optionalPurgeId, string name, string description, string workOrderItemUri, string auditLocationItemUri, bool isRecurisve, int priority);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_CreateRequest", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_CreateRequestResponse")]
        System.Threading.Tasks.Task<string> PurgeJob_CreateRequestAsync(string optionalPurgeId, string name, string description, string workOrderItemUri, string auditLocationItemUri, bool isRecurisve, int priority);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_AddItemsToRequest", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_AddItemsToRequestResponse")]
        void PurgeJob_AddItemsToRequest(string requestId, System.Collections.Generic.List<string> uris);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_AddItemsToRequest", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_AddItemsToRequestResponse")]
        System.Threading.Tasks.Task PurgeJob_AddItemsToRequestAsync(string requestId, System.Collections.Generic.List<string> uris);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_AddItemsByQueryJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_AddItemsByQueryJobResponse")]
        int PurgeJob_AddItemsByQueryJob(string deleteRequest, Nornenia.Unify.Common.Search.SearchQuery searchQuery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_AddItemsByQueryJob", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_AddItemsByQueryJobResponse")]
        System.Threading.Tasks.Task<int> PurgeJob_AddItemsByQueryJobAsync(string deleteRequest, Nornenia.Unify.Common.Search.SearchQuery searchQuery);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_RequestFind", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_RequestFindResponse")]
        string PurgeJob_RequestFind();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_RequestFind", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/PurgeJob_RequestFindResponse")]
        System.Threading.Tasks.Task<string> PurgeJob_RequestFindAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeText", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextResponse")]
        Nornenia.Unify.Common.SearchResult SearchFreeText(Nornenia.Unify.Common.Search.SearchQuery query);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeText", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.SearchResult> SearchFreeTextAsync(Nornenia.Unify.Common.Search.SearchQuery query);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextCustom", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextCustomResponse")]
        Nornenia.Unify.Common.SearchResultCustom SearchFreeTextCustom(Nornenia.Unify.Common.Search.SearchQuery query, System.Collections.Generic.List<string> names);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextCustom", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextCustomResponse")]
        System.Threading.Tasks.Task<Nornenia.Unify.Common.SearchResultCustom> SearchFreeTextCustomAsync(Nornenia.Unify.Common.Search.SearchQuery query, System.Collections.Generic.List<string> names);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextFormats", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextFormatsResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.Search.SearchResultFormat> SearchFreeTextFormats(Nornenia.Unify.Common.Search.SearchQuery query);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextFormats", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextFormatsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Search.SearchResultFormat>> SearchFreeTextFormatsAsync(Nornenia.Unify.Common.Search.SearchQuery query);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchTermsAggregation", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchTermsAggregationResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.Search.ResultBuckets> SearchTermsAggregation(Nornenia.Unify.Common.Search.SearchQuery query, System.Collections.Generic.List<Nornenia.Unify.Common.Search.NamedField> fields);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchTermsAggregation", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchTermsAggregationResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.Search.ResultBuckets>> SearchTermsAggregationAsync(Nornenia.Unify.Common.Search.SearchQuery query, System.Collections.Generic.List<Nornenia.Unify.Common.Search.NamedField> fields);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextLevel", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextLevelResponse")]
        System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem> SearchFreeTextLevel(Nornenia.Unify.Common.Search.SearchQuery query, int level);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextLevel", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchFreeTextLevelResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Nornenia.Unify.Common.TreeItem>> SearchFreeTextLevelAsync(Nornenia.Unify.Common.Search.SearchQuery query, int level);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchRequestReIndex", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchRequestReIndexResponse")]
        int SearchRequestReIndex(bool clearFulltextTables, System.Collections.Generic.List<int> hierarchyIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchRequestReIndex", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/SearchRequestReIndexResponse")]
        System.Threading.Tasks.Task<int> SearchRequestReIndexAsync(bool clearFulltextTables, System.Collections.Generic.List<int> hierarchyIds);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Template_Render", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Template_RenderResponse")]
        cyroRel.Common.Templates.TemplateRenderResult Template_Render(cyroRel.Common.Templates.TemplateContext context);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Template_Render", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/Template_RenderResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.Templates.TemplateRenderResult> Template_RenderAsync(cyroRel.Common.Templates.TemplateContext context);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/AuthorizeForTransfer", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/AuthorizeForTransferResponse")]
        System.Collections.Generic.List<cyroRel.Common.AuthorizeForTransferResult> AuthorizeForTransfer(string sourceUri, string targetUri, cyroRel.Common.TransferType transferType, System.Collections.Generic.List<Operation> patch);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/AuthorizeForTransfer", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/AuthorizeForTransferResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Common.AuthorizeForTransferResult>> AuthorizeForTransferAsync(string sourceUri, string targetUri, cyroRel.Common.TransferType transferType, System.Collections.Generic.List<Operation> patch);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/AuthorizeAndTransfer", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/AuthorizeAndTransferResponse")]
        cyroRel.Common.AuthorizeAndTransferResult AuthorizeAndTransfer(string sourceUri, string targetUri, cyroRel.Common.TransferType transferType, System.Collections.Generic.List<Operation> patch);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/AuthorizeAndTransfer", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/AuthorizeAndTransferResponse")]
        System.Threading.Tasks.Task<cyroRel.Common.AuthorizeAndTransferResult> AuthorizeAndTransferAsync(string sourceUri, string targetUri, cyroRel.Common.TransferType transferType, System.Collections.Generic.List<Operation> patch);

    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public interface IUnifyWcfChannel : IUnifyWcf, System.ServiceModel.IClientChannel
    {
    }
}
