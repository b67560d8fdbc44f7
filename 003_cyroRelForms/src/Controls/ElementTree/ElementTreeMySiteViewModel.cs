using cyroRel.API;
using cyroRel.API.Cache;
using cyroRel.API.Events;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.Controls.DocumentGrid;
using cyroRel.Forms.CommandAction;
using cyroRel.Forms.Controls.Import;
using cyroRel.Forms.Services.ContextMenuManager;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.Common.WPF.CommonServices;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Controls.ElementTree
{
    /// <summary>
    /// Represents the view model for the My Site element tree, providing data and commands for managing hierarchical folder structures in the user's site.
    /// </summary>
    /// <remarks>Use this class to manage and interact with the My Site element tree in a module-based
    /// architecture. It handles initialization, node selection, context menu operations, and synchronization with the
    /// underlying data provider. All asynchronous methods follow the Task-based asynchronous pattern and must be awaited
    /// where required. This view model is intended for use within MVVM-based applications that require a tree-based
    /// navigation of site content.</remarks>
    public class ElementTreeMySiteViewModel : ElementTreeBaseViewModel
    {
        private static readonly ILogger _log = Log.ForContext<ElementTreeMySiteViewModel>();
        /// <summary>
        /// Reference to the parent.
        /// </summary>
        private readonly MainViewModel _mainViewModel;


        /// <summary>
        /// Create a new instance of the class: ElementTreeMySiteViewModel.
        /// </summary>
        public ElementTreeMySiteViewModel(MainViewModel mainViewModel) : base(mainViewModel?.MainWindow)
        {
            _mainViewModel = mainViewModel;

            // Add the events
            EventAggregatorService.Instance.EventAggregator.GetEvent<TreeItemUriRemoveAll>().Subscribe((string itemUri) =>
            {
                // Found-item URIs held by the base class are cleared for the given URI whenever
                // this event is published.
                base.RemoveAllFoundItemUris(itemUri);
            });
        }

        /// <summary>
        /// Initialize the module.
        /// </summary>
        /// <param name="selectFirstNode">Should the first node be selected?</param>
        public async override Task Initialize(bool selectFirstNode = true)
        {
            // Initialize does nothing once the tree is loaded; ReInitialize is the way to rebuild
            // it.
            if (IsInitialized) return;

            // Create the Context Menus
            CreateContextMenu();
            CreateContextMenuRoot();

            // Set the menu event
            ContextMenusInitialized = true;

            await CreateFirstLevel(selectFirstNode);
        }

        /// <summary>
        /// Re-initialize the module.
        /// </summary>
        public async override Task ReInitialize(bool selectFirstNode = true)
        {
            // Clearing the flag first lets CreateFirstLevel rebuild the nodes; the menus are kept
            // when they were already built.
            IsInitialized = false;

            if (!ContextMenusInitialized)
            {
                // Create the Context Menus
                CreateContextMenu();
                CreateContextMenuRoot();

                ContextMenusInitialized = true;
            }

            await CreateFirstLevel(selectFirstNode);
        }

        /// <summary>
        /// Create the first level of the tree.
        /// </summary>
        /// <param name="selectFirstNode">Should the first node be selected?</param>
        private async Task CreateFirstLevel(bool selectFirstNode = true)
        {
            // The My Site Structure only has a first level.
            HierarchyProviderResult<List<TreeItem>> qr = await _hierarchyProvider.TreeItem_GetFirstLevelChildsWithLinksAsync(HierarchySiteType.MySites);
            if (qr.IsSuccess && qr.Result != null)
            {
                ObservableCollection<ElementTreeNodeVisual> newItems = new ObservableCollection<ElementTreeNodeVisual>();

                // Check our favorites root folder
                TreeItem userFavorites = new TreeItem
                {
                    WebDavName = Localization.FavoritesRootFolderName,
                    ID = 2147483645,
                    ItemURI = "favorites",
                    ElementType = ElementType.Undefined,
                    IconPath = "pack://application:,,,/cyroRel.Resources;Component/Icons/favorit_enabled_16.png",
                    HasAnyChild = true
                };
                // Favorites and saved searches are always added first, so the first node selected
                // on startup is the favorites root.
                newItems.Add(ElementTreeNodeVisual.CreateFirstNode(userFavorites, this));

                // Check our favorite searches root folder
                TreeItem userFavoriteSearches = new TreeItem
                {
                    WebDavName = Localization.FavoritesSearchRootFoolderName,
                    ID = 2147483644,
                    ItemURI = "favoritesearches",
                    ElementType = ElementType.Undefined,
                    IconPath = "pack://application:,,,/cyroRel.Resources;Component/Icons/search_favorite_16.png",
                    HasAnyChild = true
                };
                newItems.Add(ElementTreeNodeVisual.CreateFirstNode(userFavoriteSearches, this));

                foreach (TreeItem treeItem in qr.Result)
                {
                    newItems.Add(ElementTreeNodeVisual.CreateFirstNode(treeItem, this));
                }

                // The whole collection is replaced at once so bindings see one change instead of
                // one per added node.
                HierarchyNodeVisuals = newItems;

                if (newItems.Count > 0 && selectFirstNode)
                {
                    // Select the first node
                    SelectNode(newItems.ElementAt(0), true, true);
                }

                // IsInitialized is only set on success, so a failed load is retried by the next
                // Initialize or open request.
                IsInitialized = true;
            }
            else
            {
                // Trigger an update so that listeners know that the tree could not be initialized
                HierarchyNodeVisuals = new ObservableCollection<ElementTreeNodeVisual>();
                // A null selection is published so listeners waiting for the tree are released
                // even though nothing was loaded.
                _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
            }
        }

        #region Overrides

        /// <summary>
        ///     Get the ItemURI
        /// </summary>
        /// <param name="itemUri">The ItemURI from which the elements shall be retrieved</param>
        /// <returns>Child items or null</returns>
        public override async Task<TreeItem> GetTreeItem(string itemUri)
        {
            TreeItem item = await base.GetTreeItem(itemUri);
            return item;
        }

        /// <summary>
        /// Gets the child items of a tree item.
        /// </summary>
        /// <param name="itemUri">The item URI.</param>
        /// <returns>List TreeItem Child.</returns>
        public override async Task<HierarchyProviderResult<List<TreeItem>>> GetTreeItemChilds(string itemUri)
        {
            // Get the items from the webservice
            if (itemUri.Equals("favorites"))
            {
                return await _hierarchyProvider.TreeItem_GetFavoritesWithLinksAsync();
            }
            else if (itemUri.Equals("favoritesearches"))
            {
                // Searches scoped to all sites or to shared sites are left out of this tree, and
                // the rest are listed by name.
                IOrderedEnumerable<FavoriteSearchItem> favoriteSearchTerms = _hierarchyProvider.FavoriteSearchesCache.SearchTerms
                            .Where(a => RecentSearchItemHelper.IsValid(a)
                                && a != null
                                && a.SearchTerm != null
                                && !a.SearchTerm.Contains("\"Scope\":\"AllSites\"")
                                && !a.SearchTerm.Contains("\"SiteType\":\"SharedSites\"")
                            )
                            .OrderBy(x => x.Name);

                List<TreeItem> result = new List<TreeItem>();
                foreach (var term in favoriteSearchTerms)
                {
                    result.Add(new TreeItem
                    {
                        WebDavName = term.Name,
                        ElementType = ElementType.Undefined,
                        IconPath = "pack://application:,,,/cyroRel.Resources;Component/Icons/magnifying_16.png",
                        HasAnyChild = true,
                        ItemURI = ItemURI.FromSearchForm(term.ID)
                    });
                }

                return TaskResultTools.NewSuccessHierarchyProviderResult(result);
            }

            return await base.GetTreeItemChilds(itemUri);
        }

        /// <summary>
        ///     Get the ItemURI
        /// </summary>
        /// <param name="itemUri">The ItemURI from which the elements shall be retrieved</param>
        /// <returns>Child items or null</returns>
        public override async Task<(HierarchyProviderResult<List<TreeItem>>, SearchQuery, int)> GetTreeItemChilds(string itemUri, SearchQuery query, int level)
        {
            // Saved search nodes carry a search-form URI; their children come from running the
            // stored query, not from the folder hierarchy.
            if (itemUri.StartsWith("nornenia-item://hierarchy=0@sf="))
            {
                ItemURI sfUri = new ItemURI(itemUri);
                if (sfUri.IsSearchForm)
                {
                    // The cache is looked up by the form ID embedded in the URI, so a search
                    // removed from the cache after the node was built gives no result here.
                    FavoriteSearchItem st = _hierarchyProvider.FavoriteSearchesCache.SearchTerms.FirstOrDefault(st => st.ID == sfUri.SearchFormId);
                    if (st != null && !String.IsNullOrEmpty(st.SearchTerm))
                    {
                        SearchQuery searchQuery = null;
                        try
                        {
                            searchQuery = SerializationHelper.FromJSONSearchQuery(st.SearchTerm);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex, "Failed to parse {SearchTerm} to SearchQuery", st.SearchTerm);
                        }
                        if (searchQuery != null)
                        {
                       
                            // Page size 0 is set on every level request built here, both for saved
                            // search roots and for deeper expansions.
                            searchQuery.PageSize = 0;
                            
                            // A LocationFolderPath search starts at the depth of its own folder
                            // URI, any other scope at level 1; the returned level is what the next
                            // expansion passes back in as its base.
                            int myLevel = (searchQuery.Scope == SearchScope.LocationFolderPath) ? new ItemURI(searchQuery.CurrentItemUri).GetLevelCount() : 1;
                            level = myLevel;

                            return (await _hierarchyProvider.Search_FreeTextLevelAsync(searchQuery, level), searchQuery, level);
                        }
                    }
                }
                // An unknown search form ID, an empty stored term or a term that fails to parse
                // all yield no children rather than an error.
                return (null, null, 0);
            }

            if (!String.IsNullOrEmpty(itemUri) && query != null)
            {
                // Deep copy in order not to modify the input parameter, that is still used for another request
                SearchQuery freeTextSearchQuery = query.CloneNotNull(); 

                // Update the last level for the next expansion
                int myLevel = level + 1; 
                freeTextSearchQuery.CurrentItemUri = itemUri;
                freeTextSearchQuery.Scope = SearchScope.LocationFolderPath;
                freeTextSearchQuery.PageSize = 0; 
                return (await _hierarchyProvider.Search_FreeTextLevelAsync(freeTextSearchQuery, myLevel), freeTextSearchQuery, myLevel);
            }
            return (null, null, 0);
        }

        /// <summary>
        ///     Raises can execute changed for the element tree context menu item
        /// </summary>
        public override void RaiseCanExecuteContextMenu()
        {
            ContextMenuManagerBase.RaiseCanExecuteChanged(ElementTreeContextMenuIdentifiers.ElementTreeMySiteCtx.ToLongString());
        }

        /// <summary>
        ///     Raises can execute changed for the element tree context menu root item
        /// </summary>
        public override void RaiseCanExecuteContextMenuRoot()
        {
            ContextMenuManagerBase.RaiseCanExecuteChanged(ElementTreeContextMenuIdentifiers.ElementTreeMySiteRootCtx.ToLongString());
        }

        /// <summary>
        /// Delete a Folder
        /// </summary>
        public override void DeleteNode()
        {
            CommandActionRetriever.FolderDelete?.Execute(null);
        }

        /// <summary>
        /// Paste a element from clipboard
        /// </summary>
        public override void PasteFromClipboard()
        {
            CommandActionRetriever.FolderPaste?.Execute(null);
        }

        /// <summary>
        /// Cut a element
        /// </summary>
        public override void CutElement()
        {
            CommandActionRetriever.FolderCut?.Execute(null);
        }

        /// <summary>
        /// Copys the selected element to clipboard
        /// </summary>
        public override void CopyToClipboard()
        {
            CommandActionRetriever.FolderCopy?.Execute(null);
        }

        /// <summary>
        /// Create the content menu
        /// </summary>
        public async override void CreateContextMenu()
        {
            ContextMenuItems = await ContextMenuManager.BuildMenu(ElementTreeContextMenuIdentifiers.ElementTreeMySiteCtx.ToLongString());
        }

        /// <summary>
        /// Create the content menu for the root
        /// </summary>
        public async override void CreateContextMenuRoot()
        {
            ContextMenuRootItems = await ContextMenuManager.BuildMenu(ElementTreeContextMenuIdentifiers.ElementTreeMySiteRootCtx.ToLongString());
        }

        /// <summary>
        /// Part of the Drag/Drop - operation - starts the drag operation
        /// </summary>
        /// <param name="sender">Sender from where the event came</param>
        /// <param name="node">Currently selected nodes</param>
        public override void StartDragSelectedNodes(object sender, ElementTreeNodeVisual node)
        {
            // Only folder-like items can be dragged; documents, the fixed root nodes and items
            // without a URI are excluded.
            if (sender == null || node == null || node.Item == null || node.Item.ElementType == ElementType.Document || node.Item.ElementType == ElementType.Undefined || string.IsNullOrEmpty(node.Item.ItemURI))
            {
                return;
            }

            // Create the structure
            DataObjectEx dragData = DataObjectEx.CreateForFolder(node.Item.ItemURI, "Cut", node.Item.WebDavName);

            // Start the drag operation
            if (dragData != null)
            {
                DragDrop.DoDragDrop(sender as DependencyObject, dragData, DragDropEffects.Copy | DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Part of the Drag/Drop - operation - as to move the drop effects can be determined
        /// </summary>
        /// <param name="node">The target node</param>
        /// <param name="e">Event Args</param>
        /// <returns>Drag/Drop effect which shall be displayed</returns>
        public override DragDropEffects DragOverTreeNode(ElementTreeNodeVisual node, DragEventArgs e)
        {
            if (e == null || e.Data == null || node == null || node.Item == null || node.Item.ElementType == ElementType.Undefined || string.IsNullOrEmpty(node.Item.ItemURI))
            {
                return DragDropEffects.None;
            }

            // Create the data object
            DataObjectEx dataObject = DataObjectEx.CreateDataObject(e.Data);
            return GetEffects(e, dataObject);
        }

        /// <summary>
        /// Part of the Drag/Drop - operation - Performs the drop operation
        /// </summary>
        /// <param name="node">The Target node which is depending</param>
        /// <param name="e">Event Args</param>
        public override void DropOnTreeNode(ElementTreeNodeVisual node, DragEventArgs e)
        {
            // The fixed root nodes have ElementType Unknown, so nothing can be dropped onto
            // favorites or saved searches.
            if (node == null || e == null || e.Data == null || node.Item == null || node.Item.ElementType == ElementType.Undefined || string.IsNullOrEmpty(node.Item.ItemURI))
            {
                return;
            }

            // Execute the import with the drag args and item uri
            ImportValues importValues = new ImportValues(node.Item.ItemURI);
            importValues.SetDragEventArgs(e);
            MainViewModel.ExecuteImport(importValues);

            (e as RoutedEventArgs).Handled = true;
        }

        /// <summary>
        /// Refresh an item in the hierarchy. The refresh mode (section or recursive) is currently not taken into account
        /// </summary>
        /// <param name="itemUri">The item uri to refresh</param>
        /// <param name="refreshMode">The refresh mode (selection or recursive)</param>
        public override async Task RefreshTreeItem(string itemUri, TreeRefreshMode refreshMode)
        {
            // The fixed roots are found by URI among the top-level nodes only, since they never
            // appear deeper in the tree.
            if (itemUri.Equals("favorites"))
            {
                if (HierarchyNodeVisuals != null && HierarchyNodeVisuals.Count > 0)
                {
                    foreach (ElementTreeNodeVisual node in HierarchyNodeVisuals)
                    {
                        if (node.Item != null && node.Item.ItemURI != null && node.Item.ItemURI.Equals("favorites"))
                        {
                            await RefreshNodeWithMode(node, refreshMode);
                            return;
                        }
                    }
                }
                return;
            }

            if (itemUri.Equals("favoritesearches"))
            {
                if (HierarchyNodeVisuals != null && HierarchyNodeVisuals.Count > 0)
                {
                    foreach (ElementTreeNodeVisual node in HierarchyNodeVisuals)
                    {
                        if (node.Item != null && node.Item.ItemURI != null && node.Item.ItemURI.Equals("favoritesearches"))
                        {
                            await RefreshNodeWithMode(node, refreshMode);
                            return;
                        }
                    }
                }
                return;
            }

            ElementTreeNodeVisual rootNode = FindItemUriInTree(itemUri);
            await RefreshNodeWithMode(rootNode, refreshMode);
        }

        /// <summary>
        /// Select a element in the hierarchie by its itemUri
        /// </summary>
        /// <param name="itemUri">The theoretical ItemURI to whom the action shall be performed</param>
        /// <param name="forceUpdate">Should we update before doing this search?</param>
        public override async Task TryOpenItemUri(string itemUri, bool forceUpdate = false, bool noErrorMessage = false)
        {
            // A forced update rebuilds the first level without selecting a node, so the requested
            // item decides the selection.
            if (!IsInitialized || forceUpdate)
            {
                // This module was not initialized yet so we should do this first
                await CreateFirstLevel(false);
            }

            if (itemUri.Equals("favorites"))
            {
                if (HierarchyNodeVisuals != null && HierarchyNodeVisuals.Count > 0)
                {
                    foreach (ElementTreeNodeVisual node in HierarchyNodeVisuals)
                    {
                        if (node.Item != null && node.Item.ItemURI != null && node.Item.ItemURI.Equals("favorites"))
                        {
                            SelectNode(node, true, true);
                            break;
                        }
                    }
                }

                return;
            }

            if (itemUri.Equals("favoritesearches"))
            {
                if (HierarchyNodeVisuals != null && HierarchyNodeVisuals.Count > 0)
                {
                    foreach (ElementTreeNodeVisual node in HierarchyNodeVisuals)
                    {
                        if (node.Item != null && node.Item.ItemURI != null && node.Item.ItemURI.Equals("favoritesearches"))
                        {
                            SelectNode(node, true, true);
                            break;
                        }
                    }
                }

                return;
            }

            try
            {
                // Constructing the URI first makes a malformed string fail here and land in the
                // error handling below.
                ItemURI uri = new ItemURI(itemUri);
                await TryOpenItemURIs_Internal(OpenItemURIsRequestedData.Create(itemUri), forceUpdate, noErrorMessage);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error in TryOpenItemUri({ItemUri})", itemUri);

                if (!noErrorMessage)
                {
                    CommonService.MessageBoxHelper.ShowFailure(Localization.Failure_CantSelectFolder);
                }
                // Listeners are told with a null selection that the open request ended without a
                // node.
                _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
            }
        }


        /// <summary>
        /// Select a element in the hierarchie by its itemUri
        /// </summary>
        /// <param name="openData">Open Request Data</param>
        /// <param name="forceUpdate">Should we update before doing this search?</param>
        public override async Task<bool> TryOpenItemURIs(OpenItemURIsRequestedData openData, bool forceUpdate = false, bool noErrorMessage = false)
        {
            if (!IsInitialized || forceUpdate)
            {
                // This module was not initialized yet so we should do this first
                await CreateFirstLevel(false);
            }

            return await TryOpenItemURIs_Internal(openData, forceUpdate, noErrorMessage);
        }
        
        /// <summary>
        /// Select a element in the hierarchie by its itemUri
        /// </summary>
        /// <param name="openData">Open Request Data</param>
        /// <param name="forceUpdate">Should we update before doing this search?</param>
        private async Task<bool> TryOpenItemURIs_Internal(OpenItemURIsRequestedData openData, bool forceUpdate = false, bool noErrorMessage = false)
        {
            ElementTreeNodeVisual myNode = null;

            if (openData.FolderUri == "favorites")
            {
                // Select the favorites root node
                myNode = HierarchyNodeVisuals.SingleOrDefault(a => a.Item.ItemURI == "favorites");
            }
            else if (openData.FolderUri == "favoritesearches")
            {
                // Select the favorite searches root node
                myNode = HierarchyNodeVisuals.SingleOrDefault(a => a.Item.ItemURI == "favoritesearches");
            }
            else if (openData.FolderUri?.StartsWith("nornenia-item://hierarchy=0@sf=") != true)
            {
                // A folder URI without a primary key points at the site itself, so the first
                // top-level node stands in for it.
                if (openData.FolderURI?.FirstPrimaryKeyAsString == null && HierarchyNodeVisuals != null)
                {
                    // Select the first node
                    myNode = HierarchyNodeVisuals.FirstOrDefault();
                }
            }

            
            // Search-form URIs and real folders fall through to a lookup that walks the tree from
            // the top.
            if (myNode == null)
            {
                // Open the ItemURI again.
                myNode = await OpenItemURI(openData.FolderURI, HierarchyNodeVisuals, new IndexRef(0), forceUpdate);
            }

            if (myNode != null)
            {
                if (openData.Documents.Any())
                {
                    _eventAggregator.GetEvent<DocumentGridAddItemUrisForPreselect>().Publish(openData.Documents.Select(a => a.ShortUrl).ToArray());
                    // When documents are to be preselected the node is selected as in a forced
                    // update, so the preselection is applied.
                    forceUpdate = true;
                }

                // Select the node
                if (forceUpdate)
                {
                    SelectNode(myNode, false, true);
                }
                else
                {
                    SelectNode(myNode, true, true);
                }

                // Focus the treeselect
                _eventAggregator.GetEvent<FocusSelectedNode>().Publish(null);
                return true;
            }

            // Show a failure message
            if (!noErrorMessage)
            {
                CommonService.MessageBoxHelper.ShowFailure(Localization.Failure_CantSelectFolder);
            }
            return false;
        }
        #endregion
    }
}
