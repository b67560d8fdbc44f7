using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.Common;
using cyroRel.Common.GRPC;
using Microsoft.AspNetCore.JsonPatch.Operations;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using UserDetails = Nornenia.API.UserDetails;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    /// <summary>The favourite item URIs as last read; Element_MoveAsync/Document_MoveAsync drop them so they are read again.</summary>
    private List<string> _favoriteItemUris;

    #region Element

    /// <summary>Gets the whole element (gRPC GetHierarchyElement, else UnifyWCF GetHierarchyElement).</summary>
    public async Task<HierarchyProviderResult<HierarchyElement>> Element_GetAsync(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
      using var psw = StartStopWatch(this, nameof(Element_GetAsync));
      TaskResult<HierarchyElement> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetHierarchyElement(itemUri, State), parameters, nameof(Element_GetAsync))
        : await WcfUnifyAsync(a => a.GetHierarchyElementAsync(itemUri), parameters, nameof(Element_GetAsync));
      return taskResult.ToHierarchyProviderResult<HierarchyElement>((System.Collections.ObjectModel.Collection<NameValue>)parameters());
    }

    /// <summary>
    /// Deletes the element: a logical delete (the element goes to the recycle bin, as 003 FolderDelete expects), then, when
    /// deleteDependentObjects is set, the objects that hang on it (reminders, links, subscriptions). True when the element is deleted.
    /// </summary>
    public async Task<HierarchyProviderResult<bool>> Element_DeleteAsync(string itemUri, bool deleteDependentObjects = true)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => deleteDependentObjects);
      using var psw = StartStopWatch(nameof(Element_DeleteAsync));
      _log.MyDebug(parameters, prefix: nameof(Element_DeleteAsync));

      TaskResult deleteResult = gRpcActive
        ? await GrpcAsync(a => a.RepositoryLogicalDeleteItem(itemUri, State), parameters, nameof(Element_DeleteAsync))
        : await WcfAsync(a => a.RepositoryLogicalDeleteItemAsync(itemUri), parameters, nameof(Element_DeleteAsync));
      if (deleteResult.IsSuccess && deleteDependentObjects)
      {
        deleteResult = gRpcActive
          ? await GrpcAsync(a => a.DeleteItemDependentObjects(itemUri, State), parameters, nameof(Element_DeleteAsync))
          : await WcfUnifyAsync(a => a.DeleteItemDependentObjectsAsync(itemUri), parameters, nameof(Element_DeleteAsync));
      }

      HierarchyProviderResult<bool> result = deleteResult.IsSuccess
        ? TaskResultTools.NewSuccessTaskResult(true).ToHierarchyProviderResult(parameters())
        : TaskResultTools.NewFailureTaskResult<bool>(deleteResult.Exception).ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    /// <summary>
    /// Deletes the element; permanently = a physical delete (NorneniaWCF RepositoryDeleteItem, no recycle bin), after the
    /// dependent objects (reminders, links, subscriptions) when deleteDependentObjects is set; otherwise the logical
    /// Element_DeleteAsync(itemUri, deleteDependentObjects).
    /// </summary>
    public async Task<HierarchyProviderResult<bool>> Element_DeleteAsync(string itemUri, bool permanently, bool deleteDependentObjects = true)
    {
      if (!permanently)
        return await Element_DeleteAsync(itemUri, deleteDependentObjects);

      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => deleteDependentObjects);
      if (deleteDependentObjects)
      {
        TaskResult dependents = gRpcActive
          ? await GrpcAsync(a => a.DeleteItemDependentObjects(itemUri, State), parameters, nameof(Element_DeleteAsync))
          : await WcfUnifyAsync(a => a.DeleteItemDependentObjectsAsync(itemUri), parameters, nameof(Element_DeleteAsync));
        if (!dependents.IsSuccess)
          return TaskResultTools.NewFailureTaskResult<bool>(dependents.Exception).ToHierarchyProviderResult(parameters());
      }
      return await RepositoryDeleteItem_Internal(itemUri);
    }

    /// <summary>
    /// Restores a logically deleted folder from the recycle bin (RepositoryLogicalRestoreItem), undoing Element_DeleteAsync's logical
    /// delete: gRPC with the provider State when gRpcActive, else the NorneniaWCF operation of the same name.
    /// </summary>
    public async Task<HierarchyProviderResult> DocumentFolder_UnDeleteElementAsync(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
      using var psw = StartStopWatch(nameof(DocumentFolder_UnDeleteElementAsync));
      TaskResult taskResult = gRpcActive
        ? await GrpcAsync(a => a.RepositoryLogicalRestoreItem(itemUri, State), parameters, nameof(DocumentFolder_UnDeleteElementAsync))
        : await WcfAsync(a => a.RepositoryLogicalRestoreItemAsync(itemUri), parameters, nameof(DocumentFolder_UnDeleteElementAsync));
      return new HierarchyProviderResult(taskResult, parameters());
    }

    /// <summary>
    /// Creates the element below the parent: the element goes as the name-value list Element_ModifyAsync sends (RepositoryCreateItem,
    /// gRPC or NorneniaWCF); the result names the new item URI with the element read back.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows7.0")]
    public async Task<HierarchyProviderResult<AddElementResult>> Element_AddAsync(HierarchyElement newElement, string parentItemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx { { nameof(newElement), newElement?.WebDavName }, { nameof(parentItemUri), parentItemUri } };
      using var psw = StartStopWatch(this, nameof(Element_AddAsync));
      var fields = newElement.ToCommonNameValueList();
      TaskResult<string> created = gRpcActive
        ? await GrpcAsync(a => a.RepositoryCreateItem(parentItemUri, fields, State), parameters, nameof(Element_AddAsync))
        : await WcfAsync(a => a.RepositoryCreateItemAsync(parentItemUri, fields), parameters, nameof(Element_AddAsync));
      var result = TaskResultTools.NewFailedHierarchyProviderResult<AddElementResult>(null, parameters());
      if (created.IsSuccess && !string.IsNullOrEmpty(created.Result))
      {
        var added = new AddElementResult();
        added.NewItemUris.Add(created.Result);
        var element = await Element_GetAsync(created.Result);
        if (element.IsSuccess && element.Result != null)
          added.CreatedElements.Add(element.Result);
        result.Result = added;
        result.SetSuccess();
      }
      else
      {
        result.SetFailed(created.Exception);
      }
      return result;
    }

    /// <summary>Fits the longer side of the element image to 250 pixels, the thumbnail rule of the product's element images (043 Base64Image.GetThumbnailSize).</summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows7.0")]
    private static Image Element_ResizeImage(Image image)
    {
      const double longerSide = 250;
      double ratio = image.Width > image.Height ? longerSide / image.Width : longerSide / image.Height;
      return new Bitmap(image, new Size((int)(image.Width * ratio), (int)(image.Height * ratio)));
    }

    /// <summary>
    /// The children of an element (gRPC/UnifyWCF GetHierarchyElementChildsWithLinks); start/count page the list on the client,
    /// FirstElement/TotalElements describe the page.
    /// </summary>
    public async Task<HierarchyProviderResult<GetChildsResult>> Element_GetChildsWithLinksAsync(string itemUriOrLink, int? start = null, int? count = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUriOrLink, () => start, () => count);
      using var psw = StartStopWatch(nameof(Element_GetChildsWithLinksAsync));
      TaskResult<List<HierarchyElement>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetHierarchyElementChildsWithLinks(itemUriOrLink, State), parameters, nameof(Element_GetChildsWithLinksAsync))
        : await WcfUnifyAsync(a => a.GetHierarchyElementChildsWithLinksAsync(itemUriOrLink), parameters, nameof(Element_GetChildsWithLinksAsync));
      return taskResult.ToHierarchyProviderResultNotNull<GetChildsResult, List<HierarchyElement>>(all =>
      {
        all ??= new List<HierarchyElement>();
        int first = Math.Max(start ?? 0, 0);
        IEnumerable<HierarchyElement> page = all.Skip(first);
        if (count.HasValue)
          page = page.Take(Math.Max(count.Value, 0));
        return new GetChildsResult(page) { FirstElement = first, TotalElements = all.Count };
      }, parameters());
    }

    /// <summary>The root elements of the sites of one type (gRPC/UnifyWCF GetHierarchyElementsBySiteTypeWithLinks).</summary>
    public async Task<HierarchyProviderResult<List<HierarchyElement>>> Element_GetFirstLevelChildsWithLinksAsync(HierarchySiteType siteType)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => siteType);
      using var psw = StartStopWatch(nameof(Element_GetFirstLevelChildsWithLinksAsync));
      TaskResult<List<HierarchyElement>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetHierarchyElementsBySiteTypeWithLinks(siteType, State), parameters, nameof(Element_GetFirstLevelChildsWithLinksAsync))
        : await WcfUnifyAsync(a => a.GetHierarchyElementsBySiteTypeWithLinksAsync(siteType), parameters, nameof(Element_GetFirstLevelChildsWithLinksAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<HierarchyElement>, List<HierarchyElement>>(a => a ?? new List<HierarchyElement>(), parameters());
    }

    /// <summary>The height of the subtree below itemUri (gRPC/NorneniaWCF RepositoryLevelCountItem).</summary>
    public async Task<HierarchyProviderResult<int>> Element_GetLevelCountAsync(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
      using var psw = StartStopWatch(nameof(Element_GetLevelCountAsync));
      TaskResult<int> taskResult = gRpcActive
        ? await GrpcAsync(a => a.RepositoryLevelCountItem(itemUri, State), parameters, nameof(Element_GetLevelCountAsync))
        : await WcfAsync(a => a.RepositoryLevelCountItemAsync(itemUri), parameters, nameof(Element_GetLevelCountAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>Checks a transfer between two folders (gRPC/UnifyWCF AuthorizeForTransfer).</summary>
    public async Task<HierarchyProviderResult<List<AuthorizeForTransferResult>>> AuthorizeForTransfer(string sourceUri, string targetUri, TransferType transferType, List<Operation> patch = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => sourceUri, () => targetUri, () => transferType, () => patch);
      using var psw = StartStopWatch(nameof(AuthorizeForTransfer));
      TaskResult<List<AuthorizeForTransferResult>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.AuthorizeForTransfer(sourceUri, targetUri, transferType, patch, State), parameters, nameof(AuthorizeForTransfer))
        : await WcfUnifyAsync(a => a.AuthorizeForTransferAsync(sourceUri, targetUri, transferType, ToWcfPatch(patch)), parameters, nameof(AuthorizeForTransfer));
      return taskResult.ToHierarchyProviderResultNotNull<List<AuthorizeForTransferResult>, List<AuthorizeForTransferResult>>(a => a ?? new List<AuthorizeForTransferResult>(), parameters());
    }

    /// <summary>Checks and performs a transfer between two folders (gRPC/UnifyWCF AuthorizeAndTransfer).</summary>
    public async Task<HierarchyProviderResult<AuthorizeAndTransferResult>> AuthorizeAndTransfer(string sourceUri, string targetUri, TransferType transferType, List<Operation> patch = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => sourceUri, () => targetUri, () => transferType, () => patch);
      using var psw = StartStopWatch(nameof(AuthorizeAndTransfer));
      TaskResult<AuthorizeAndTransferResult> taskResult = gRpcActive
        ? await GrpcAsync(a => a.AuthorizeAndTransfer(sourceUri, targetUri, transferType, patch, State), parameters, nameof(AuthorizeAndTransfer))
        : await WcfUnifyAsync(a => a.AuthorizeAndTransferAsync(sourceUri, targetUri, transferType, ToWcfPatch(patch)), parameters, nameof(AuthorizeAndTransfer));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>The JSON patch operations as the UnifyWCF data contract carries them.</summary>
    private static List<UnifyWcfService.Operation> ToWcfPatch(List<Operation> patch)
      => patch?.ConvertAll(o => new UnifyWcfService.Operation { op = o.op, path = o.path, from = o.from, value = o.value });

    /// <summary>
    /// Validates the name of a new element (gRPC ValidateName ElementForCreate, else UnifyWCF ValidateElementNameForCreate).
    /// The gRPC client gives null when the name is free.
    /// </summary>
    public async Task<HierarchyProviderResult<NameUnique>> Element_ValidateNameForCreateAsync(string webDavName, string parentElementItemUri, int elementFormatId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => webDavName, () => parentElementItemUri, () => elementFormatId);
      using var psw = StartStopWatch(nameof(Element_ValidateNameForCreateAsync));
      TaskResult<NameUnique> taskResult = gRpcActive
        ? await GrpcAsync(a => a.ValidateName(ValidateNameMode.ElementForCreate, webDavName, parentElementItemUri, elementFormatId, State), parameters, nameof(Element_ValidateNameForCreateAsync))
        : await WcfUnifyAsync(a => a.ValidateElementNameForCreateAsync(webDavName, parentElementItemUri, elementFormatId), parameters, nameof(Element_ValidateNameForCreateAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>Validates the new name of an element (gRPC ValidateName ElementForUpdate, else UnifyWCF ValidateElementNameForUpdate).</summary>
    public async Task<HierarchyProviderResult<NameUnique>> Element_ValidateNameForUpdateAsync(string newWebDavName, string elementItemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => newWebDavName, () => elementItemUri);
      using var psw = StartStopWatch(nameof(Element_ValidateNameForUpdateAsync));
      TaskResult<NameUnique> taskResult = gRpcActive
        ? await GrpcAsync(a => a.ValidateName(ValidateNameMode.ElementForUpdate, newWebDavName, elementItemUri, 0, State), parameters, nameof(Element_ValidateNameForUpdateAsync))
        : await WcfUnifyAsync(a => a.ValidateElementNameForUpdateAsync(newWebDavName, elementItemUri), parameters, nameof(Element_ValidateNameForUpdateAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>The tooltip data of an item (UnifyWCF GetToolTipData; the gRPC contract has no tooltip operation).</summary>
    public async Task<HierarchyProviderResult<ToolTipData>> GetToolTipDataAsync(string itemURI)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemURI);
      using var psw = StartStopWatch(nameof(GetToolTipDataAsync));
      TaskResult<ToolTipData> taskResult = await WcfUnifyAsync(a => a.GetToolTipDataAsync(itemURI), parameters, nameof(GetToolTipDataAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>
    /// Where an item is shown (003 ElementTreeViewModel selects the site tree by VisibleSiteType, OpenItemURIsRequestedData.Update
    /// takes the visible root): the client-side areas (shared/recycled documents, favourites) and shares as they are; an item of a
    /// site in the tree of its site's type; an item that is deleted or lies below a deleted element in the recycle bin, below the
    /// recycle bin entry of its topmost deleted element ("recycleddocuments" itself when no entry links to it).
    /// </summary>
    public Task<HierarchyProviderResult<AreaDetails>> GetAreaDetailsAsync(string itemUri)
      => GetAreaDetailsAsync(Events.OpenItemURIsRequestedData.Create(itemUri));

    public async Task<HierarchyProviderResult<AreaDetails>> GetAreaDetailsAsync(Events.OpenItemURIsRequestedData openData)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => openData);
      using var psw = StartStopWatch(nameof(GetAreaDetailsAsync));
      TaskResult<AreaDetails> taskResult;
      try
      {
        taskResult = await AreaDetailsAsync(openData);
      }
      catch (Exception ex)
      {
        LogError(parameters, nameof(GetAreaDetailsAsync), ex);
        taskResult = TaskResultTools.NewFailureTaskResult<AreaDetails>(ex);
      }
      HierarchyProviderResult<AreaDetails> result = taskResult.ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    private async Task<TaskResult<AreaDetails>> AreaDetailsAsync(Events.OpenItemURIsRequestedData openData)
    {
      if (openData == null || openData.IsEmpty)
        return TaskResultTools.NewFailureTaskResult<AreaDetails>(new ArgumentException("No folder to open.", nameof(openData)));

      string folderUri = openData.FolderUri;
      if (openData.SiteType != HierarchySiteType.NotSet)
        return TaskResultTools.NewSuccessTaskResult(new AreaDetails(folderUri, openData.SiteType));

      ItemURI folderURI = openData.FolderURI ?? new ItemURI(folderUri);
      if (folderURI.IsShare)
        return TaskResultTools.NewSuccessTaskResult(new AreaDetails(folderUri, HierarchySiteType.SharedDocuments));

      HierarchySiteType siteType = (await Provider_FindSiteItemAsync(folderURI))?.SiteType ?? HierarchySiteType.NotSet;

      HierarchyProviderResult<List<BreadcrumbItem>> path = await BreadCrumb_GetPathAsync(folderUri);
      if (path.IsFailure)
        return TaskResultTools.NewFailureTaskResult<AreaDetails>(path.Exception);
      List<BreadcrumbItem> items = path.Result ?? new List<BreadcrumbItem>();
      if (!items.Any(a => a.Deleted || a.AnyParentDeleted))
        return TaskResultTools.NewSuccessTaskResult(new AreaDetails(folderUri, siteType));

      // the path runs from the item up to the root: the last deleted item is the topmost one, the one the recycle bin lists
      string visibleRoot = "recycleddocuments";
      BreadcrumbItem deletedRoot = items.LastOrDefault(a => a.Deleted);
      if (deletedRoot?.ItemUri != null)
      {
        HierarchyProviderResult<List<TreeItem>> recycleBin = await TreeItem_GetRecycleBinAsync();
        if (recycleBin.IsFailure)
          return TaskResultTools.NewFailureTaskResult<AreaDetails>(recycleBin.Exception);
        string deletedRootUri = new ItemURI(deletedRoot.ItemUri).GetLinkedItemUri();
        TreeItem entry = recycleBin.Result?.FirstOrDefault(a => !string.IsNullOrEmpty(a.ItemURI)
          && string.Equals(new ItemURI(a.ItemURI).GetLinkedItemUri(), deletedRootUri, StringComparison.OrdinalIgnoreCase));
        if (entry != null)
          visibleRoot = entry.ItemURI;
      }
      return TaskResultTools.NewSuccessTaskResult(new AreaDetails(folderUri, siteType, visibleRoot, HierarchySiteType.DeletedDocuments));
    }

    #endregion

    #region GlobalSite owners (the owners GlobalSite_GetAsync returns)

    /// <summary>The owner users of the site (GlobalSite_GetAsync → Users).</summary>
    public async Task<HierarchyProviderResult<List<UnifyUser>>> GlobalSite_GetUsersAsync(string itemUri)
      => GlobalSiteOwners(await GlobalSite_GetAsync(itemUri), s => s.Users);

    /// <summary>The owner groups of the site (GlobalSite_GetAsync → Groups).</summary>
    public async Task<HierarchyProviderResult<List<UnifyGroup>>> GlobalSite_GetGroupsAsync(string itemUri)
      => GlobalSiteOwners(await GlobalSite_GetAsync(itemUri), s => s.Groups);

    /// <summary>The owner users of the site with their details (GlobalSite_GetAsync → UserDetails).</summary>
    public async Task<HierarchyProviderResult<List<UserDetails>>> GlobalSite_GetUsersDetailsAsync(string itemUri)
      => GlobalSiteOwners(await GlobalSite_GetAsync(itemUri), s => s.UserDetails);

    private static HierarchyProviderResult<List<T>> GlobalSiteOwners<T>(HierarchyProviderResult<GlobalSite> site, Func<GlobalSite, List<T>> owners)
    {
      var taskResult = site.IsSuccess && site.Result != null
        ? TaskResultTools.NewSuccessTaskResult(owners(site.Result) ?? new List<T>())
        : TaskResultTools.NewFailureTaskResult<List<T>>(site.Exception ?? new KeyNotFoundException("Global site not found"));
      return taskResult.ToHierarchyProviderResult(site.Parameters);
    }

    #endregion

    #region FolderItem / TreeItem

    /// <summary>One folder item (gRPC GetTreeItem GetFolderItemWithLinks, else UnifyWCF GetFolderItemWithLinks).</summary>
    public async Task<HierarchyProviderResult<TreeItem>> FolderItem_GetWithLinksAsync(string itemUriOrLink)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUriOrLink);
      using var psw = StartStopWatch(nameof(FolderItem_GetWithLinksAsync));
      TaskResult<TreeItem> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetTreeItem(itemUriOrLink, TreeItemMode.GetFolderItemWithLinks, State), parameters, nameof(FolderItem_GetWithLinksAsync))
        : await WcfUnifyAsync(a => a.GetFolderItemWithLinksAsync(itemUriOrLink), parameters, nameof(FolderItem_GetWithLinksAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>The reachable folder items of an item URI or link (gRPC GetTreeItems GetFolderItemsWithLinks, else UnifyWCF GetFolderItemsWithLinks).</summary>
    public async Task<HierarchyProviderResult<List<TreeItem>>> FolderItem_GetMultipleWithLinksAsync(string itemUriOrLink)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUriOrLink);
      using var psw = StartStopWatch(nameof(FolderItem_GetMultipleWithLinksAsync));
      TaskResult<List<TreeItem>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetTreeItems(itemUriOrLink, TreeItemsMode.GetFolderItemsWithLinks, State), parameters, nameof(FolderItem_GetMultipleWithLinksAsync))
        : await WcfUnifyAsync(a => a.GetFolderItemsWithLinksAsync(itemUriOrLink), parameters, nameof(FolderItem_GetMultipleWithLinksAsync));
      return TreeItemsResult(taskResult, parameters);
    }

    /// <summary>One tree item (gRPC GetTreeItem GetTreeItemWithLinks, else UnifyWCF GetTreeItemWithLinks).</summary>
    public async Task<HierarchyProviderResult<TreeItem>> TreeItem_GetWithLinksAsync(string itemUriOrLink)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUriOrLink);
      using var psw = StartStopWatch(nameof(TreeItem_GetWithLinksAsync));
      TaskResult<TreeItem> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetTreeItem(itemUriOrLink, TreeItemMode.GetTreeItemWithLinks, State), parameters, nameof(TreeItem_GetWithLinksAsync))
        : await WcfUnifyAsync(a => a.GetTreeItemWithLinksAsync(itemUriOrLink), parameters, nameof(TreeItem_GetWithLinksAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>The child tree items (gRPC GetTreeItems GetTreeItemChildsWithLinks, else UnifyWCF GetTreeItemChildsWithLinks).</summary>
    public async Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetChildsWithLinksAsync(string itemUriOrLink)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUriOrLink);
      using var psw = StartStopWatch(nameof(TreeItem_GetChildsWithLinksAsync));
      TaskResult<List<TreeItem>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetTreeItems(itemUriOrLink, TreeItemsMode.GetTreeItemChildsWithLinks, State), parameters, nameof(TreeItem_GetChildsWithLinksAsync))
        : await WcfUnifyAsync(a => a.GetTreeItemChildsWithLinksAsync(itemUriOrLink), parameters, nameof(TreeItem_GetChildsWithLinksAsync));
      return TreeItemsResult(taskResult, parameters);
    }

    /// <summary>One page of child tree items (gRPC/UnifyWCF GetTreeItemChilds).</summary>
    public async Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetChildsAsync(DocListPageRequest request)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => request);
      using var psw = StartStopWatch(nameof(TreeItem_GetChildsAsync));
      TaskResult<List<TreeItem>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetTreeItemChilds(request, State), parameters, nameof(TreeItem_GetChildsAsync))
        : await WcfUnifyAsync(a => a.GetTreeItemChildsAsync(request), parameters, nameof(TreeItem_GetChildsAsync));
      return TreeItemsResult(taskResult, parameters);
    }

    /// <summary>The tree items from the root down to the item (gRPC/UnifyWCF GetTreeItemsDownToItem).</summary>
    public async Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetDownToItemAsync(string itemUri, bool includeDeleted = false)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => includeDeleted);
      using var psw = StartStopWatch(nameof(TreeItem_GetDownToItemAsync));
      TaskResult<List<TreeItem>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetTreeItemsDownToItem(itemUri, includeDeleted, State), parameters, nameof(TreeItem_GetDownToItemAsync))
        : await WcfUnifyAsync(a => a.GetTreeItemsDownToItemAsync(itemUri, includeDeleted), parameters, nameof(TreeItem_GetDownToItemAsync));
      return TreeItemsResult(taskResult, parameters);
    }

    /// <summary>The favourite tree items (gRPC GetSpecialTreeItems Favorites, else UnifyWCF GetFavoriteItemsWithLinks).</summary>
    public async Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetFavoritesWithLinksAsync()
    {
      using var psw = StartStopWatch(nameof(TreeItem_GetFavoritesWithLinksAsync));
      TaskResult<List<TreeItem>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetSpecialTreeItems(SpecialTreeItem.Favorites, State), null, nameof(TreeItem_GetFavoritesWithLinksAsync))
        : await WcfUnifyAsync(a => a.GetFavoriteItemsWithLinksAsync(), null, nameof(TreeItem_GetFavoritesWithLinksAsync));
      return TreeItemsResult(taskResult, null);
    }

    /// <summary>The tree items of the recycle bin (gRPC GetSpecialTreeItems RecycleBin, else UnifyWCF GetRecycleBinItems).</summary>
    public async Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetRecycleBinAsync()
    {
      using var psw = StartStopWatch(nameof(TreeItem_GetRecycleBinAsync));
      TaskResult<List<TreeItem>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetSpecialTreeItems(SpecialTreeItem.RecycleBin, State), null, nameof(TreeItem_GetRecycleBinAsync))
        : await WcfUnifyAsync(a => a.GetRecycleBinItemsAsync(), null, nameof(TreeItem_GetRecycleBinAsync));
      return TreeItemsResult(taskResult, null);
    }

    /// <summary>The shared tree items (gRPC GetSpecialTreeItems Shared, else UnifyWCF GetSharedTreeItemsWithLinks).</summary>
    public async Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetSharedWithLinksAsync()
    {
      using var psw = StartStopWatch(nameof(TreeItem_GetSharedWithLinksAsync));
      TaskResult<List<TreeItem>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetSpecialTreeItems(SpecialTreeItem.Shared, State), null, nameof(TreeItem_GetSharedWithLinksAsync))
        : await WcfUnifyAsync(a => a.GetSharedTreeItemsWithLinksAsync(), null, nameof(TreeItem_GetSharedWithLinksAsync));
      return TreeItemsResult(taskResult, null);
    }

    /// <summary>The root tree items of the sites of one type (gRPC/UnifyWCF GetFolderItemsBySiteTypeWithLinks).</summary>
    public async Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetFirstLevelChildsWithLinksAsync(HierarchySiteType siteType)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => siteType);
      using var psw = StartStopWatch(nameof(TreeItem_GetFirstLevelChildsWithLinksAsync));
      TaskResult<List<TreeItem>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetFolderItemsBySiteTypeWithLinks(siteType, State), parameters, nameof(TreeItem_GetFirstLevelChildsWithLinksAsync))
        : await WcfUnifyAsync(a => a.GetFolderItemsBySiteTypeWithLinksAsync(siteType), parameters, nameof(TreeItem_GetFirstLevelChildsWithLinksAsync));
      return TreeItemsResult(taskResult, parameters);
    }

    private static HierarchyProviderResult<List<TreeItem>> TreeItemsResult(TaskResult<List<TreeItem>> taskResult, Func<NameValueCollectionEx> parameters)
      => taskResult.ToHierarchyProviderResultNotNull<List<TreeItem>, List<TreeItem>>(a => a ?? new List<TreeItem>(), parameters?.Invoke());

    #endregion

    #region ItemLink

    /// <summary>Creates an item link (gRPC ItemLinkCreate, else UnifyWCF ItemLink_Create); the database id of the link.</summary>
    public async Task<HierarchyProviderResult<int>> ItemLink_CreateAsync(string description, string sourceItemUriOrLink, string targetItemUriOrLink, ItemLinkType linkType)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => description, () => sourceItemUriOrLink, () => targetItemUriOrLink, () => linkType);
      using var psw = StartStopWatch(nameof(ItemLink_CreateAsync));
      TaskResult<int> taskResult = gRpcActive
        ? await GrpcAsync(a => a.ItemLinkCreate(sourceItemUriOrLink, targetItemUriOrLink, linkType, description, State), parameters, nameof(ItemLink_CreateAsync))
        : await WcfUnifyAsync(a => a.ItemLink_CreateAsync(sourceItemUriOrLink, targetItemUriOrLink, linkType, description), parameters, nameof(ItemLink_CreateAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>Deletes the link given by its source, target and type.</summary>
    public Task<HierarchyProviderResult<bool>> ItemLink_DeleteAsync(ItemLink link)
    {
      if (link == null) throw new ArgumentNullException(nameof(link));
      return ItemLink_DeleteAsync(link.Source, link.Target, link.LinkType);
    }

    /// <summary>Deletes a link (gRPC ItemLinkDelete, else UnifyWCF ItemLink_Delete); false when no such link existed.</summary>
    public async Task<HierarchyProviderResult<bool>> ItemLink_DeleteAsync(string sourceItemUri, string targetItemUri, ItemLinkType linkType)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => sourceItemUri, () => targetItemUri, () => linkType);
      using var psw = StartStopWatch(nameof(ItemLink_DeleteAsync));
      TaskResult<int> taskResult = gRpcActive
        ? await GrpcAsync(a => a.ItemLinkDelete(sourceItemUri, targetItemUri, linkType, State), parameters, nameof(ItemLink_DeleteAsync))
        : await WcfUnifyAsync(a => a.ItemLink_DeleteAsync(sourceItemUri, targetItemUri, linkType), parameters, nameof(ItemLink_DeleteAsync));
      return taskResult.ToHierarchyProviderResult<bool, int>(deleted => deleted > 0, parameters());
    }

    /// <summary>The links whose source is itemUri (gRPC ItemLinkGetLinksFromSource, else UnifyWCF ItemLink_GetLinksFromSource).</summary>
    public async Task<HierarchyProviderResult<List<ItemLink>>> ItemLink_GetLinksFromSourceAsync(string itemUri, ItemLinkType? itemType = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => itemType);
      using var psw = StartStopWatch(nameof(ItemLink_GetLinksFromSourceAsync));
      TaskResult<List<ItemLink>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.ItemLinkGetLinksFromSource(itemUri, itemType, State), parameters, nameof(ItemLink_GetLinksFromSourceAsync))
        : await WcfUnifyAsync(a => a.ItemLink_GetLinksFromSourceAsync(itemUri, itemType), parameters, nameof(ItemLink_GetLinksFromSourceAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<ItemLink>, List<ItemLink>>(a => a ?? new List<ItemLink>(), parameters());
    }

    /// <summary>The links whose target is itemUri (gRPC ItemLinkGetLinksToTarget, else UnifyWCF ItemLink_GetLinksToTarget).</summary>
    public async Task<HierarchyProviderResult<List<ItemLink>>> ItemLink_GetLinksToTargetAsync(string itemUri, ItemLinkType? itemType = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => itemType);
      using var psw = StartStopWatch(nameof(ItemLink_GetLinksToTargetAsync));
      TaskResult<List<ItemLink>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.ItemLinkGetLinksToTarget(itemUri, itemType, State), parameters, nameof(ItemLink_GetLinksToTargetAsync))
        : await WcfUnifyAsync(a => a.ItemLink_GetLinksToTargetAsync(itemUri, itemType), parameters, nameof(ItemLink_GetLinksToTargetAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<ItemLink>, List<ItemLink>>(a => a ?? new List<ItemLink>(), parameters());
    }

    /// <summary>All links (of any type) that point into the folder, i.e. whose target is the folder.</summary>
    public Task<HierarchyProviderResult<List<ItemLink>>> ItemLinks_GetLinksInFolder(ItemURI targetFolderItemUriOrLink)
      => ItemLink_GetLinksToTargetAsync((string)targetFolderItemUriOrLink);

    public Task<HierarchyProviderResult<List<ItemLink>>> ItemLinks_GetLinksInFolder(string targetFolderItemURIorLink)
      => ItemLink_GetLinksToTargetAsync(targetFolderItemURIorLink);

    #endregion

    #region Breadcrumb

    /// <summary>The breadcrumb items of an item (gRPC/UnifyWCF GetBreadcrumbPath), as the server sends them (deepest item first).</summary>
    public async Task<HierarchyProviderResult<List<BreadcrumbItem>>> BreadCrumb_GetPathAsync(string? itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
      using var psw = StartStopWatch(nameof(BreadCrumb_GetPathAsync));
      TaskResult<List<BreadcrumbItem>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetBreadcrumbPath(itemUri, State), parameters, nameof(BreadCrumb_GetPathAsync))
        : await WcfUnifyAsync(a => a.GetBreadcrumbPathAsync(itemUri), parameters, nameof(BreadCrumb_GetPathAsync));
      HierarchyProviderResult<List<BreadcrumbItem>> result = taskResult.ToHierarchyProviderResult(parameters());
      _log.MyDebug(() => result);
      return result;
    }

    /// <summary>The breadcrumb text of an item (gRPC/UnifyWCF GetBreadcrumb).</summary>
    public async Task<HierarchyProviderResult<string>> BreadCrumb_GetAsync(string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri);
      using var psw = StartStopWatch(nameof(BreadCrumb_GetAsync));
      TaskResult<string> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetBreadcrumb(itemUri, State), parameters, nameof(BreadCrumb_GetAsync))
        : await WcfUnifyAsync(a => a.GetBreadcrumbAsync(itemUri), parameters, nameof(BreadCrumb_GetAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>
    /// The breadcrumb data of an item, built by BreadcrumbBuilder.GetBreadcrumbDataWithDeleted (the path from GetBreadcrumbPath,
    /// walking on through deleted parents, with the site type of the item's site). Without includeDeletedDetails the deleted
    /// state of the parts is left out.
    /// </summary>
    public async Task<HierarchyProviderResult<BreadcrumbData>> BreadCrumb_GetDataExAsync(string itemUri, bool includeDeletedDetails)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => includeDeletedDetails);
      using var psw = StartStopWatch(nameof(BreadCrumb_GetDataExAsync));
      TaskResult<BreadcrumbData> taskResult;
      try
      {
        taskResult = await new BreadcrumbBuilder(this, this).GetBreadcrumbDataWithDeleted(new ItemURI(itemUri));
      }
      catch (Exception ex)
      {
        LogError(parameters, nameof(BreadCrumb_GetDataExAsync), ex);
        taskResult = TaskResultTools.NewFailureTaskResult<BreadcrumbData>(ex);
      }
      return taskResult.ToHierarchyProviderResult<BreadcrumbData, BreadcrumbData>(data => data == null || includeDeletedDetails
        ? data
        : BreadcrumbData.New(data.Text, data.ItemUri, data.Error, data.LeafInfo, data.SiteType), parameters());
    }

    #endregion
  }
}
