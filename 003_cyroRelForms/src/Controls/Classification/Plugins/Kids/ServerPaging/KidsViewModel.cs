using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Configuration;
using cyroRel.Forms.CommandAction;
using cyroRel.Forms.Controls.DocList;
using cyroRel.Forms.Controls.DocumentGrid;
using cyroRel.Forms.Controls.IPDocList;
using cyroRel.Forms.Services;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Threading;
using ContextMenuManager = cyroRel.Forms.Services.ContextMenuManager.ContextMenuManager;

namespace cyroRel.Forms.Controls.Classification.Plugins.Kids.ServerPaging;

/// <summary>
/// Lists the child items of ParentItemUri. Navigation requests go into a blocking queue that is
/// drained on a background task, so the list is loaded and refreshed off the UI thread.
/// </summary>
public class KidsViewModel : DocListViewModelBase
{
    private BlockingCollection<string> _itemUriProcessingQueue { get; set; }
    private string[] _itemUrisToSelect = [];
    private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<KidsViewModel>();

    private ObservableCollection<ContextMenuItemVisual> _globalSiteElementCtx;
    private ObservableCollection<ContextMenuItemVisual> _globalSiteEmptySpaceCtx;
    private ObservableCollection<ContextMenuItemVisual> _mySiteElementCtx;
    private ObservableCollection<ContextMenuItemVisual> _mySiteEmptySpaceCtx;

    private ElementFormat _loadedFormat;
    private HierarchySiteType? selectedSiteType;
    private readonly CancellationTokenSource _itemUriProcessingQueueCancellationToken;

    /// <summary>
    /// Gets the height of the current selected ElementFormat.
    /// </summary>
    private double _height;

    /// <summary>
    /// Tracks whether Dispose has been called.
    /// </summary>
    private bool _isDisposed;

    public KidsViewModel()
    {
        _itemUriProcessingQueueCancellationToken = new CancellationTokenSource();
        _itemUriProcessingQueue = [];
    }

    public ItemURI ParentItemUri { get; private set; }
    private Func<ItemURI, Task<Config>> _configLoader { get; set; }
    private IItemListProvider _elementListProvider { get; set; }

    public void Initialize(ItemURI parentItemUri, Func<ItemURI, Task<Config>> configLoader)
    {
        ParentItemUri = parentItemUri;
        _configLoader = configLoader;

        CurrentProvider = new CachingIPDocListProvider(new IPDocListProvider(GetElementListProvider), true);

        InitializeContextMenus(parentItemUri);

        // The initial load goes through the same queue as later refreshes. Nothing is processed
        // until Loaded starts the consumer task.
        NewItemUriToProgress((string)parentItemUri);
    }

    public async Task<IItemListProvider> GetElementListProvider()
    {
        if (_elementListProvider != null)
        {
            return _elementListProvider;
        }

        // Runs once. Later calls return the cached provider, so Height and the element format stay
        // fixed at what the first config gave. With no loader or no config, Height becomes NaN and
        // format id 0 is used.
        var config = await _configLoader?.Invoke(ParentItemUri);
        Height = config?.Height ?? double.NaN;
        _elementListProvider = _hierarchyProvider.ElementList(config?.ElementFormatId ?? 0);

        return _elementListProvider;
    }


    /// <summary>
    /// Kids has a queue of ItemUris thats triggers loading/refreshing everytime a new item is added.
    /// This start the consumption of that queue.
    /// </summary>
    public void Loaded()
    {
        _eventAggregator.GetEvent<ElementToggleGroupingRequestedEvent>().Subscribe(ToggleGrouping);
        _eventAggregator.GetEvent<ElementToggleFilteringRequestedEvent>().Subscribe(ToggleFiltering);

        // Instantiate the Item Uri processing task
        Task.Run(async () =>
        {
            _log.Debug($"ItemUriProcessingQueue starting up.");
            try
            {
                await ProcessRequests();
            }
            catch (OperationCanceledException)
            {
                _log.Debug($"ItemUriProcessingQueue finished.");
            }
            catch (Exception e)
            {
                _log.Error(e, $"ItemUriProcessingQueue died unexpectedly!");
            }
            finally
            {
                // Unloaded's Dispose also disposes this queue. Disposing a BlockingCollection
                // twice does not throw.
                _itemUriProcessingQueue.Dispose();
            }
        });
    }


    /// <summary>
    /// Gets the height of the current selected ElementFormat.
    /// </summary>
    public double Height
    {
        get => _height;
        private set => SetProperty(ref _height, value);
    }

    private async Task ProcessRequests()
    {
        //The queue will block until an item is added
        foreach (var itemUri in _itemUriProcessingQueue.GetConsumingEnumerable(_itemUriProcessingQueueCancellationToken.Token))
        {
            // Only the most recent request is acted on. If more URIs are already waiting, this one
            // is skipped, so a burst of navigations causes just one load.
            if (_itemUriProcessingQueue.Count == 0)
            {
                try
                {
                    CheckVirtualization(itemUri);
                }
                catch (NotImplementedException e)
                {
                    _log.Error(e, "ItemUriProcessingQueue skipped itemUri={ItemUri}", itemUri);
                    continue;
                }

                // If we're already for the last ItemUri, just raise the refresh action and continue the loop.
                if (CurrentItemUri == itemUri)
                {
                    if (_loadedFormat != UIStateService.Instance.SelectedElementFormat)
                    {
                        _loadedFormat = UIStateService.Instance.SelectedElementFormat.Clone();
                    }

                    await Helper.CurrentDispatcher.InvokeAsync(() =>
                    {
                        RefreshUriAction();
                    });
                }
                else // Set the current uri, which will result in a refresh anyway.
                {
                    // If the same URI later arrives again, the branch above refreshes it.
                    CurrentItemUri = itemUri;
                }
            }
        }
    }

    private void NewItemUriToProgress(string parentItemUri)
    {
        _log.Information("NewItemUriToProgress called");

        // Always queue, perform updates on task thread.
        _log.Debug("add parentItemUri={ParentItemUri} to Queue", parentItemUri);
        // The URI is queued before the site type is checked. If the site lookup or
        // ChangeContextMenus throws, the load still happens.
        _itemUriProcessingQueue.Add(parentItemUri);

        var itemUri = new ItemURI(parentItemUri);
        SiteItem? site = _hierarchyProvider.GetSiteItemsSync().ByHierarchyId(itemUri.HierarchyID);
        var siteType = site?.SiteType;

        // Only change the context menu if the siteType has changed.
        if (siteType != selectedSiteType)
        {
            selectedSiteType = siteType;
            ChangeContextMenus(siteType);
        }
    }

    public void Refresh()
    {
        NewItemUriToProgress((string)ParentItemUri);
    }

    /// <summary>
    /// Kids executes a task thats listens to the queue of uris to load/refresh.
    /// Unloaded ensures this task is cancelled and cleaned up
    /// </summary>
    public void Unloaded()
    {
        _eventAggregator.GetEvent<ElementToggleGroupingRequestedEvent>().Unsubscribe(ToggleGrouping);
        _eventAggregator.GetEvent<ElementToggleFilteringRequestedEvent>().Unsubscribe(ToggleFiltering);

        // Cancelling before Dispose lets the consumer loop end through OperationCanceledException
        // instead of waiting on a disposed token.
        _itemUriProcessingQueueCancellationToken.Cancel();
        Dispose();
    }

    // Implement IDisposable
    protected override void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                // Dispose managed resources here.
                _itemUriProcessingQueueCancellationToken.Dispose();
                _itemUriProcessingQueue.Dispose();
            }

            _isDisposed = true;
        }

        base.Dispose(disposing);
    }

    private bool isValidItemUri(string itemURI)
    {
        // True only for a non-empty nornenia-item URI whose hierarchy is not 0 with an sf= segment.
        // The local name says the opposite, but the returned value means "valid".
        var invalidItemURI = !string.IsNullOrEmpty(itemURI) && itemURI.StartsWith("nornenia-item://", StringComparison.Ordinal) && !itemURI.StartsWith("nornenia-item://hierarchy=0@sf=", StringComparison.Ordinal);

        return invalidItemURI;
    }

    private bool _isVirtualizationEnabled;

    private bool _isFilterVisible;

    private bool _isGroupingVisible;

    private void ToggleGrouping(object obj)
    {
        IsGroupingVisible = !_isGroupingVisible;
    }

    private void ToggleFiltering(object obj)
    {
        IsFilterVisible = !_isFilterVisible;
    }

    private void CheckVirtualization(string itemUri)
    {
        // Special list names and hierarchy-0 sf= URIs are rejected by throwing. The processing
        // loop then logs the exception and skips this request; later requests are still loaded.
        if (string.IsNullOrEmpty(itemUri)
            || itemUri.Equals("shareddocuments")
            || itemUri.Equals("favorites")
            || itemUri.Equals("recycleddocuments")
            || itemUri.Equals("favoritesearches")
            || itemUri.StartsWith("nornenia-item://hierarchy=0@sf="))
        {
            throw new NotImplementedException("CheckVirtualization(itemUri=" + itemUri + ") not implemented for this URI.");
        }

        var uri = new ItemURI(itemUri);
        var hierarchyId = uri.HierarchyID;
        var siteId = uri.GetSiteIdOriginal();

        const bool VirtualizationEnabled = true;

        // AUSites hierarchies throw. For sites that are neither AUSites nor MailBox, a missing
        // element format throws. MailBox sites skip the format check.
        if (_hierarchyProvider.HasSiteItemSync(HierarchySiteType.AUSites, hierarchyId))
        {
            throw new NotImplementedException("CheckVirtualization(itemUri=" + itemUri + ") not implemented for AUSites.");
        }
        else if (!_hierarchyProvider.HasSiteItemSync(HierarchySiteType.MailBox, hierarchyId))
        {
            // This blocks the queue thread on an async call, not the UI thread.
            var elementFormatReply = AsyncHelpers.RunSync(() => _hierarchyProvider.ElementFormat_GetByItemUriAsync(uri));
            if (elementFormatReply.IsFailure || elementFormatReply.Result == null)
            {
                throw new NotImplementedException("CheckVirtualization(itemUri=" + itemUri + ") not implemented for MailBox.");
            }
            var elementFormatId = elementFormatReply.Result.Id;
        }

        // Make sure UI elements are bound to this property changed event
        if (itemUri is not null)
        {
            // Always sets the value to true, so grouping is switched off every time this runs.
            Helper.CurrentDispatcher.Invoke(() => IsVirtualizationEnabled = VirtualizationEnabled);
        }
    }

    // Gets notified when IsLoading property has changed.
    public void IsLoadingChanged(bool isLoading)
    {
        // If loading has finished and we're expected to select any document
        // uris
        if (!isLoading && _itemUrisToSelect.Any())
        {
            // Delegate to UI thread to avoid cross-thread exception
            Helper.CurrentDispatcher.Invoke(() =>
                {
                    // Select the document uris and
                    SelectItemUris(_itemUrisToSelect);

                    // Then clear it
                    _itemUrisToSelect = [];
                });
        }
    }

    /// <summary>
    /// Boolean value indicating whether virtualized controls are enabled or not.
    /// Controls controlling virtualization behavior needs to listen to changes to this property.
    /// </summary>
    public bool IsVirtualizationEnabled
    {
        get => _isVirtualizationEnabled;
        set
        {
            if (_isVirtualizationEnabled != value)
            {
                _isVirtualizationEnabled = value;

                Notify(nameof(IsVirtualizationEnabled));

                // Virtualization conflicts against grouping - so disable grouping too.
                if (_isVirtualizationEnabled)
                {
                    IsGroupingVisible = false;
                }
            }
        }
    }


    public bool IsFilterVisible
    {
        get => _isFilterVisible;
        set => SetProperty(ref _isFilterVisible, value);
    }

    public bool IsGroupingVisible
    {
        get => _isGroupingVisible;
        set => SetProperty(ref _isGroupingVisible, value);
    }
    private void ChangeContextMenus(HierarchySiteType? siteType)
    {
        // Null is treated as GlobalSites. Any type other than GlobalSites or MySites throws.
        switch (siteType ?? HierarchySiteType.GlobalSites)
        {
            case HierarchySiteType.GlobalSites:
                ContextMenuItems = _globalSiteEmptySpaceCtx;
                DocumentContextMenuItems = _globalSiteElementCtx;
                break;
            case HierarchySiteType.MySites:
                ContextMenuItems = _mySiteEmptySpaceCtx;
                DocumentContextMenuItems = _mySiteElementCtx;
                break;
            default: throw new NotImplementedException($"KidsGrid cannot be used for siteType={siteType}");
        }
    }

    private void InitializeContextMenus(ItemURI parentItemUri)
    {
        // The menus are built on a background task. Until it finishes, the four menu fields are
        // null, and ChangeContextMenus can assign null menus if it runs first.
        Task.Run(async () =>
        {
            object commandParameter = KidsPlugin.KidsCommandArgument;
            object argument = KidsPlugin.KidsCommandArgument;
            _globalSiteElementCtx = await ContextMenuManager.BuildMenu(ElementGridContextMenuIdentifiers.GlobalSiteCtx.ToLongString(), commandParameter, argument);
            _globalSiteEmptySpaceCtx = await ContextMenuManager.BuildMenu(ElementGridContextMenuIdentifiers.GlobalSiteEmptySpaceCtx.ToLongString(), commandParameter, argument);
            _mySiteElementCtx = await ContextMenuManager.BuildMenu(ElementGridContextMenuIdentifiers.MySiteCtx.ToLongString(), commandParameter, argument);
            _mySiteEmptySpaceCtx = await ContextMenuManager.BuildMenu(ElementGridContextMenuIdentifiers.MySiteEmptySpaceCtx.ToLongString(), commandParameter, argument);

            var sites = _hierarchyProvider.GetSiteItemsSync();
            // Falls back to hierarchy id 0 when parentItemUri is null.
            SiteItem site = sites?.ByHierarchyId(parentItemUri?.HierarchyID ?? 0);
            HierarchySiteType? siteType = site?.SiteType;

            ChangeContextMenus(siteType);
        });
    }

    public void RaiseCanExecuteContextMenus()
    {
        // Throws when selectedSiteType is still null, that is before the first request has
        // resolved a site, or when the site type is unsupported.
        switch (selectedSiteType)
        {
            case HierarchySiteType.GlobalSites:
                cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.RaiseCanExecuteChanged(ElementGridContextMenuIdentifiers.GlobalSiteCtx.ToLongString());
                cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.RaiseCanExecuteChanged(ElementGridContextMenuIdentifiers.GlobalSiteEmptySpaceCtx.ToLongString());
                break;
            case HierarchySiteType.MySites:
                cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.RaiseCanExecuteChanged(ElementGridContextMenuIdentifiers.MySiteCtx.ToLongString());
                cyroRel.Common.WPF.Services.ContextMenuManager.ContextMenuManagerBase.RaiseCanExecuteChanged(ElementGridContextMenuIdentifiers.MySiteEmptySpaceCtx.ToLongString());
                break;

            default: throw new NotImplementedException($"KidsGrid cannot be used for siteType={selectedSiteType}");
        }
    }

    #region own Actions


    public void CopyToClipboard()
    {
        // Every folder action passes the Kids command argument, so the command can tell these
        // calls came from this grid. Each action is skipped without error if its command is not
        // available.
        CommandActionRetriever.FolderCopy?.Execute(KidsPlugin.KidsCommandArgument);
    }

    public void PasteFromClipboard()
    {
        CommandActionRetriever.FolderPaste?.Execute(KidsPlugin.KidsCommandArgument);
    }

    public void CutFolders()
    {
        CommandActionRetriever.FolderCut?.Execute(KidsPlugin.KidsCommandArgument);
    }

    public void DeleteFolders()
    {
        CommandActionRetriever.FolderDelete?.Execute(KidsPlugin.KidsCommandArgument);
    }

    #endregion
    private string _currentItemUri;

    /// <summary>
    /// Gets or sets the current item uri in Hierarchy view. This property is notifiable.
    /// </summary>
    public string CurrentItemUri
    {
        get { return _currentItemUri; }
        set
        {
            // The element format is snapshotted only when the URI actually changes. The processing
            // loop compares against this clone to detect a format change.
            if (SetProperty(ref _currentItemUri, value))
            {
                _loadedFormat = UIStateService.Instance.SelectedElementFormat.Clone();
            }
        }
    }

    // The provider for the document list view
    private IDocListDataProvider _currentProvider;

    /// <summary>
    /// Gets or sets the current data provider. It is bound in UI.
    /// </summary>
    public IDocListDataProvider CurrentProvider
    {
        get { return _currentProvider; }
        set { SetProperty(ref _currentProvider, value); }
    }

    private object _activeDocument;

    public object ActiveDocument
    {
        get => _activeDocument;
        set => SetProperty(ref _activeDocument, value);
    }

    private ObservableCollection<ContextMenuItemVisual> _contextMenuItems;

    public ObservableCollection<ContextMenuItemVisual> ContextMenuItems
    {
        get => _contextMenuItems;
        set => SetProperty(ref _contextMenuItems, value);
    }

    private ObservableCollection<ContextMenuItemVisual> _documentContextMenuItems;

    public ObservableCollection<ContextMenuItemVisual> DocumentContextMenuItems
    {
        get => _documentContextMenuItems;
        set => SetProperty(ref _documentContextMenuItems, value);
    }
}
