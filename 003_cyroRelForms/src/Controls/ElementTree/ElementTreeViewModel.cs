/*
 * Coordinates five per-site element trees behind one view model and switches between them as the
 * selected hierarchy site changes. Requests arrive as event-aggregator events and follow one path:
 * area details are resolved, access rights are checked, the matching tree is initialized and made
 * SelectedElementTree, and then that tree opens, refreshes or reinitializes the requested items. A
 * nestable loading counter, keyed by calling member, drives the Loading property while this work
 * runs. The site-change subscription is detached and reattached around programmatic site
 * selection, so its token is shared state that several methods replace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Forms.Controls.SiteSelection;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Security;
using Prism.Events;
using Serilog;

namespace cyroRel.Forms.Controls.ElementTree
{
    public class ElementTreeViewModel : cyroRel.Forms.ViewModel.ViewModelBase
    {
        #region Fields

        /// <summary>
        /// One tree view model per site area; all are built in the constructor and live as long as
        /// this view model.
        /// </summary>
        private readonly ElementTreeGlobalSiteViewModel _elementTreeGlobalSiteViewModel;
        private readonly ElementTreeMySiteViewModel _elementTreeMySiteViewModel;
        private readonly ElementTreeRecycleBinViewModel _elementTreeRecycleBinViewModel;
        private readonly ElementTreeSharedSiteViewModel _elementTreeSharedSiteViewModel;
        private readonly ElementTreeMailBoxViewModel _elementTreeMailBoxViewModel;
        private readonly MainViewModel _mainViewModel;
        /// <summary>
        /// Token of the current SelectedHierarchySiteTypeChangedEvent subscription; OpenItemURIs
        /// and OpenItemUri unsubscribe with it and store the token returned by
        /// RegisterSelectedHierarchySiteTypeChangedEvent.
        /// </summary>
        private Prism.Events.SubscriptionToken _selectedHierarchySiteTypeToken;

        /// <summary>
        /// Backing field of SelectedElementTree; it is null when ChangeTree receives a site type
        /// without a tree.
        /// </summary>
        private ElementTreeBaseViewModel _selectedElementTree;
        /// <summary>
        /// Nesting depth of StartLoading/StopLoading pairs; it is changed only inside lock
        /// (_loadings) and never goes below zero.
        /// </summary>
        private int _loadingLevel;
        /// <summary>
        /// Manual loading flag set through the Loading setter, kept apart from the counter.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Maps a calling member name to the counter value it saw before its StartLoading, so
        /// StopLoading can check the pairing; it doubles as the lock object for the counter.
        /// </summary>
        private readonly Dictionary<string, int> _loadings = new();

        /// <summary>
        /// Site type last passed to ChangeTree; ChangeTree returns early when asked for this same
        /// type again.
        /// </summary>
        private HierarchySiteType _selectedHierarchySiteType;
        private static readonly ILogger _log = Log.ForContext<ElementTreeViewModel>();
        #endregion

        #region Constructors

        public ElementTreeViewModel(MainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
            _elementTreeGlobalSiteViewModel = new ElementTreeGlobalSiteViewModel(mainViewModel);
            _elementTreeMySiteViewModel = new ElementTreeMySiteViewModel(mainViewModel);
            _elementTreeRecycleBinViewModel = new ElementTreeRecycleBinViewModel(mainViewModel);
            _elementTreeSharedSiteViewModel = new ElementTreeSharedSiteViewModel(mainViewModel);
            _elementTreeMailBoxViewModel = new ElementTreeMailBoxViewModel(mainViewModel);
            SiteSelectionViewModel = new SiteSelectionViewModel();
            // Site changes made by the user reach ChangeSite; the token is kept so the open paths
            // can detach this handler while they select a site themselves.
            this._selectedHierarchySiteTypeToken = _eventAggregator.GetEvent<SelectedHierarchySiteTypeChangedEvent>().Subscribe((HierarchySiteType o) =>
            {
                ChangeSite(o);
            });

            _eventAggregator.GetEvent<TreeTryOpenItemUriForceUpdate>().Subscribe(itemUri => TryOpenItemUriForceUpdate(itemUri, true));
            _eventAggregator.GetEvent<API.Events.RefreshCurrentSelectedNodeItemAndChilds>().Subscribe(delegate (object o)
            {
                SelectedElementTree.RefreshCurrentSelectedNodeItemAndChilds();
            });
            _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Subscribe(delegate (object o)
            {
                SelectedElementTree.SelectNodeAfterElementTreeChanged();
            });
            _eventAggregator.GetEvent<TreeItemUriRefresh>().Subscribe(payload => TreeItemUriRefresh(payload));
            _eventAggregator.GetEvent<TreeReInitializeAndSelectEvent>().Subscribe(args => ReInitializeAndSelect(args));
            _eventAggregator.GetEvent<StopLoading>().Subscribe(openData => HandleStopLoading(openData));
            // Delivered on a background thread, so OpenItemURIsRequested marshals its UI work onto
            // the dispatcher.
            _eventAggregator.GetEvent<OpenItemURIsRequested2ndStepEvent>().Subscribe(itemURIs => OpenItemURIsRequested(itemURIs), ThreadOption.BackgroundThread);
            _eventAggregator.GetEvent<ElementFormatChangedEvent>().Subscribe(elementFormat => ElementFormatChanged(elementFormat));
            _eventAggregator.GetEvent<ElementFormatDeletedEvent>().Subscribe(formatId => CheckIfShouldBeReloaded(formatId));
            _eventAggregator.GetEvent<ElementFormatAssignedEvent>().Subscribe(args => EheckWhatShouldBeReloaded(args));
            // Subscriptions kept for events that are still raised under their old names; they live
            // in a method marked Obsolete so it can reference the members marked Obsolete.
            InitializeObsoletes();
        }

        [Obsolete]
        private void InitializeObsoletes()
        {
            _eventAggregator.GetEvent<RefreshCurrentSelectedNodeItem>().Subscribe(delegate (object o)
            {
                SelectedElementTree.RefreshCurrentSelectedNodeItem();
            });
            _eventAggregator.GetEvent<RefreshCurrentSelectedNodeChilds>().Subscribe(delegate (object o)
            {
                SelectedElementTree.RefreshCurrentSelectedNodeChilds();
            });
            _eventAggregator.GetEvent<RefreshCurrentSelectedNodeParent>().Subscribe(delegate (object o)
            {
                SelectedElementTree.RefreshCurrentSelectedNodeParent();
            });
            _eventAggregator.GetEvent<API.Events.ReInitializeCurrentTree>().Subscribe((o) => ReInitializeCurrentTree());
            _eventAggregator.GetEvent<TreeReInitialize>().Subscribe(delegate (HierarchySiteType siteType)
            {
                TreeReInitialize(siteType);
            });
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Marks all five trees as uninitialized and clears their selected nodes.
        /// _selectedHierarchySiteType and SelectedElementTree are left as they are, so a ChangeTree
        /// to the current type still returns early.
        /// </summary>
        public void Reset()
        {
            _elementTreeGlobalSiteViewModel.IsInitialized = false;
            _elementTreeGlobalSiteViewModel.SelectedElementTreeNodeVisual = null;
            _elementTreeMySiteViewModel.IsInitialized = false;
            _elementTreeMySiteViewModel.SelectedElementTreeNodeVisual = null;
            _elementTreeRecycleBinViewModel.IsInitialized = false;
            _elementTreeRecycleBinViewModel.SelectedElementTreeNodeVisual = null;
            _elementTreeSharedSiteViewModel.IsInitialized = false;
            _elementTreeSharedSiteViewModel.SelectedElementTreeNodeVisual = null;
            _elementTreeMailBoxViewModel.IsInitialized = false;
            _elementTreeMailBoxViewModel.SelectedElementTreeNodeVisual = null;
        }

        /// <summary>
        /// Opens one URI with the loading counter raised for the whole await; the rethrowing catch
        /// leaves exceptions to the caller, and finally lowers the counter either way.
        /// </summary>
        private async Task TryOpenItemUriForceUpdate(ItemURI itemURI, bool forceUpdate = false, bool noErrorMessage = false)
        {
            StartLoading();
            try
            {
                await TryOpenItemURIs(OpenItemURIsRequestedData.Create(itemURI), forceUpdate, noErrorMessage);
            }
            catch
            {
                throw;
            }
            finally
            {
                StopLoading();
            }
        }

        /// <summary>
        /// Runs on a background thread. The counter and the ribbon pane are touched only through
        /// the dispatcher, and when Helper.CurrentDispatcher is null those steps are skipped. Any
        /// exception from opening is swallowed, so the publisher never sees a failure.
        /// </summary>
        private async Task OpenItemURIsRequested(ItemURI[] itemURIs)
        {
            Helper.CurrentDispatcher?.Invoke(() => StartLoading());
            try
            {
                Helper.CurrentDispatcher?.Invoke(() =>
                {
                    MainViewModel.SharedRibbon.ShowCustomPane();
                });

                await OpenItemURIs(OpenItemURIsRequestedData.Create(itemURIs));
            }
            catch (Exception)
            {
            }
            finally
            {
                Helper.CurrentDispatcher?.Invoke(() => StopLoading());
            }
        }

        /// <summary>
        /// Enriches the request with area details from the hierarchy provider, once.
        /// Already-updated data returns at once with its own SiteType. On a provider failure the
        /// result is false, and the untouched data and its SiteType are handed back.
        /// </summary>
        private async Task<(bool Success, OpenItemURIsRequestedData OpenData, HierarchySiteType SiteType)> UpdateWithAreaDetails(OpenItemURIsRequestedData openData0)
        {
            if (openData0.UpdateWasCalled) return (true, openData0, openData0.SiteType);

            HierarchyProviderResult<AreaDetails> areaResult = await _hierarchyProvider.GetAreaDetailsAsync(openData0);

            if (areaResult.IsFailure) return (false, openData0, openData0.SiteType);

            OpenItemURIsRequestedData openData = openData0.Update(areaResult.Result);
            HierarchySiteType siteType = openData.SiteType;
            return (true, openData, siteType);
        }

        /// <summary>
        /// Full open path with rights checks. An empty request counts as success. Otherwise the
        /// area is resolved, the site selector is moved to that area, and every document needs
        /// OpenMyElement or, with no documents, the folder needs Read. A denial shows a message,
        /// falls back to the first site and returns false. A NotSet area also falls back, after the
        /// rights check.
        /// </summary>
        private async Task<bool> OpenItemURIs(OpenItemURIsRequestedData openData0, bool forceUpdate = false, bool noErrorMessage = false)
        {
            if (openData0.IsEmpty) return true;

            (bool success, OpenItemURIsRequestedData openData, HierarchySiteType siteType) = await UpdateWithAreaDetails(openData0);
            if (!success) return false;

            // The change handler is detached while the selector is set here, so a
            // SelectedHierarchySiteTypeChangedEvent published during that call does not reach
            // ChangeSite; the tree is switched later by TryOpenItemURIs instead.
            _eventAggregator.GetEvent<SelectedHierarchySiteTypeChangedEvent>().Unsubscribe(_selectedHierarchySiteTypeToken);
            Helper.CurrentDispatcher?.Invoke(() =>
            {
                SiteSelectionViewModel.SelectHierarchySite(siteType);
            });
            // The handler is reattached with a strong reference and the new token replaces the old
            // one.
            _selectedHierarchySiteTypeToken = RegisterSelectedHierarchySiteTypeChangedEvent();

            if (openData.Documents.Any())
            {
                foreach (var itemUri in openData.Documents)
                {
                    // The first document without the right stops the whole request; documents
                    // before it are not opened either.
                    if (!_hierarchyProvider.Security_IsAllowed(itemUri, DocumentRights.OpenMyElement))
                    {
                        Helper.CurrentDispatcher.Invoke(() =>
                        {
                            CommonService.MessageBoxHelper.ShowNoRight(_mainViewModel.MainWindow, DocumentRights.OpenMyElement);
                            _eventAggregator.GetEvent<SelectFirstSite>().Publish(null);
                        });
                        return false;
                    }
                }
            }
            else
            {
                if (!_hierarchyProvider.Security_IsAllowed(openData.FolderUri, FolderRights.Read))
                {
                    Helper.CurrentDispatcher.Invoke(() =>
                    {
                        CommonService.MessageBoxHelper.ShowNoRight(_mainViewModel.MainWindow, FolderRights.Read);
                        _eventAggregator.GetEvent<SelectFirstSite>().Publish(null);
                        // Only the manual flag is cleared here; the counter still keeps Loading
                        // true while any StartLoading is unmatched.
                        this.Loading = false;
                    });
                    return false;
                }
            }

            if (siteType == HierarchySiteType.NotSet)
            {
                Helper.CurrentDispatcher.Invoke(() => _eventAggregator.GetEvent<SelectFirstSite>().Publish(null));
                return false;
            }

            // Passes the enriched data on; UpdateWithAreaDetails runs again there and returns at
            // once if the data reports UpdateWasCalled.
            return await TryOpenItemURIs(openData, forceUpdate, noErrorMessage);
        }

        private async Task ElementFormatChanged(ElementFormat elementFormat)
        {
            // Triggers a reload of the selected element only when its FormatId equals the changed
            // format's Id.
            if (UIStateService.Instance.SelectedHierarchyElement?.FormatId == elementFormat?.Id) UIStateService.Instance.OnSelectedHierarchyElementItemUriChanged();
        }
        private async Task EheckWhatShouldBeReloaded(AssignedElementFormatArguments args)
        {
            // Ignores assignments with no element, no info, an empty item URI, or the All scope.
            if (args?.Element == null || args.Scope == ElementFormatScope.All || args.Info == null || string.IsNullOrEmpty(args.Element.ItemUri)) return;
            // Only these four scopes trigger a reload of the selected element; any other scope is
            // ignored.
            if (args.Scope == ElementFormatScope.Global
                || args.Scope == ElementFormatScope.User
                || args.Scope == ElementFormatScope.Area
                || args.Scope == ElementFormatScope.Path
            )
                UIStateService.Instance.OnSelectedHierarchyElementItemUriChanged();
        }
        private async Task CheckIfShouldBeReloaded(int formatId)
        {
            // Non-positive ids never match, so deleting such a format reloads nothing.
            if (formatId > 0)
                if (UIStateService.Instance.SelectedHierarchyElement?.FormatId == formatId)
                    UIStateService.Instance.OnSelectedHierarchyElementItemUriChanged();
        }

        [Obsolete("Replaced by event TreeReInitializeAndSelectEvent. NOT IN USE ANYMORE! This event will be removed in 2015!", true)]
        private Task ReInitializeCurrentTree()
        {
            return ReInitializeAndSelect(TreeReInitializeAndSelectArguments.Create(UIStateService.Instance.SelectedHierarchySiteType));
        }

        [Obsolete("Replaced by event TreeReInitializeAndSelect. NOT IN USE ANYMORE! This event will be removed in 2015!", true)]
        private Task TreeReInitialize(HierarchySiteType siteType)
        {
            return ReInitializeAndSelect(TreeReInitializeAndSelectArguments.Create(siteType));
        }

        /// <summary>
        /// Reinitializes the listed site trees and optionally reopens one item. Site types are
        /// de-duplicated first. When the item's own area is listed, that tree is reinitialized
        /// before the item is opened and removed from the list, so it is not rebuilt twice.
        /// Example: SiteTypes [MySites, GlobalSites, MySites] with an item in MySites becomes
        /// [MySites, GlobalSites]; MySites is rebuilt, the item is opened, and then GlobalSites is
        /// rebuilt.
        /// </summary>
        private async Task ReInitializeAndSelect(TreeReInitializeAndSelectArguments arguments)
        {
            if (arguments == null) throw new ArgumentNullException(nameof(arguments));

            // A null list becomes empty so the later loop is safe; an existing list is replaced by
            // a de-duplicated copy.
            if (arguments.SiteTypes == null) arguments.SiteTypes = [];
            else arguments.SiteTypes = arguments.SiteTypes.Distinct().ToList();

            StartLoading();
            try
            {
                if (!string.IsNullOrEmpty(arguments.ItemUri))
                {
                    HierarchySiteType siteType = _hierarchyProvider.GetArea(arguments.ItemUri);
                    if (arguments.SiteTypes.Contains(siteType))
                    {
                        await ReInitializeTree(siteType, false);
                        arguments.SiteTypes.Remove(siteType);
                    }
                    // Forced update, so the reopened item reloads even if it is already loaded.
                    await OpenItemUri(OpenItemURIsRequestedData.Create(arguments.ItemUri), forceUpdate: true);
                }
            }
            catch { throw; }
            finally { StopLoading(); }

            // The remaining trees are rebuilt after StopLoading, so this work is not counted in
            // Loading.
            foreach (var siteType in arguments.SiteTypes) await ReInitializeTree(siteType, false);
        }

        /// <summary>
        /// Rebuilds one tree without switching to it. Enrichment shares the global-site tree, and
        /// NotSet or any other unlisted value does nothing.
        /// </summary>
        private async Task ReInitializeTree(HierarchySiteType siteType, bool selectFirstNode = true)
        {
            switch (siteType)
            {
                case HierarchySiteType.GlobalSites:
                case HierarchySiteType.Enrichment:
                    await _elementTreeGlobalSiteViewModel.ReInitialize(selectFirstNode);
                    break;
                case HierarchySiteType.MySites:
                    await _elementTreeMySiteViewModel.ReInitialize(selectFirstNode);
                    break;
                case HierarchySiteType.RecycleBin:
                    await _elementTreeRecycleBinViewModel.ReInitialize(selectFirstNode);
                    break;
                case HierarchySiteType.SharedSites:
                    await _elementTreeSharedSiteViewModel.ReInitialize(selectFirstNode);
                    break;
                case HierarchySiteType.MailBox:
                    await _elementTreeMailBoxViewModel.ReInitialize(selectFirstNode);
                    break;
            }
        }

        /// <summary>
        /// Switches to the area's tree without changing the first node, sets the selector, and asks
        /// that tree to open the data. NotSet, a failed area lookup or a missing tree returns
        /// false. No rights are checked here, unlike in OpenItemURIs.
        /// </summary>
        private async Task<bool> TryOpenItemURIs(OpenItemURIsRequestedData openData0, bool forceUpdate = false, bool noErrorMessage = false)
        {
            (bool success, OpenItemURIsRequestedData openData, HierarchySiteType siteType) = await UpdateWithAreaDetails(openData0);
            if (!success) return false;

            if (siteType == HierarchySiteType.NotSet) return false;


            await ChangeTree(siteType, false);
            // Assigned directly, not through SelectHierarchySite, and without detaching the change
            // handler.
            SiteSelectionViewModel.SelectedHierarchySite = siteType;
            return SelectedElementTree switch
            {
                null => false,
                _ => await SelectedElementTree.TryOpenItemURIs(openData, forceUpdate, noErrorMessage)
            };
        }

        /// <summary>
        /// Routes one open request by its folder URI. An empty request falls back to the first
        /// site. The special folders favorites and favoritesearches open in MySites,
        /// recycleddocuments in RecycleBin, and shareddocuments in SharedSites, without a rights
        /// check and with a node-reselect event afterwards. Any other folder goes through
        /// OpenItemURIs. These names use case-sensitive string.Equals, unlike TreeItemUriRefresh.
        /// </summary>
        private async Task OpenItemUri(OpenItemURIsRequestedData openData, bool forceUpdate = false, bool noErrorMessage = false)
        {
            if (openData.IsEmpty)
            {
                _eventAggregator.GetEvent<SelectFirstSite>().Publish(null);
            }
            else if (openData.FolderUri.Equals("favorites")
                || openData.FolderUri.Equals("favoritesearches")
            )
            {
                _eventAggregator.GetEvent<SelectedHierarchySiteTypeChangedEvent>().Unsubscribe(_selectedHierarchySiteTypeToken);
                SiteSelectionViewModel.SelectHierarchySite(HierarchySiteType.MySites);
                _selectedHierarchySiteTypeToken = RegisterSelectedHierarchySiteTypeChangedEvent();
                await ChangeTree(HierarchySiteType.MySites, false);
                if (SelectedElementTree != null)
                {
                    await SelectedElementTree.TryOpenItemURIs(openData, forceUpdate, noErrorMessage);
                    _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
                }
            }
            else if (openData.FolderUri.Equals("recycleddocuments"))
            {
                _eventAggregator.GetEvent<SelectedHierarchySiteTypeChangedEvent>().Unsubscribe(_selectedHierarchySiteTypeToken);
                SiteSelectionViewModel.SelectHierarchySite(HierarchySiteType.RecycleBin);
                _selectedHierarchySiteTypeToken = RegisterSelectedHierarchySiteTypeChangedEvent();
                await ChangeTree(HierarchySiteType.RecycleBin, false);
                if (SelectedElementTree != null)
                {
                    await SelectedElementTree.TryOpenItemURIs(openData, forceUpdate, noErrorMessage);
                    _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
                }
            }
            else if (openData.FolderUri.Equals("shareddocuments"))
            {
                _eventAggregator.GetEvent<SelectedHierarchySiteTypeChangedEvent>().Unsubscribe(_selectedHierarchySiteTypeToken);
                SiteSelectionViewModel.SelectHierarchySite(HierarchySiteType.SharedSites);
                _selectedHierarchySiteTypeToken = RegisterSelectedHierarchySiteTypeChangedEvent();
                await ChangeTree(HierarchySiteType.SharedSites, false);
                if (SelectedElementTree != null)
                {
                    await SelectedElementTree.TryOpenItemURIs(openData, forceUpdate, noErrorMessage);
                    _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
                }
            }
            else
            {
                await OpenItemURIs(openData, forceUpdate, noErrorMessage);
            }
        }

        /// <summary>
        /// Subscribes ChangeSite again with keepSubscriberReferenceAlive set to true and returns
        /// the token that the callers store.
        /// </summary>
        private Prism.Events.SubscriptionToken RegisterSelectedHierarchySiteTypeChangedEvent()
        {
            return _eventAggregator.GetEvent<SelectedHierarchySiteTypeChangedEvent>()
                .Subscribe((HierarchySiteType o) =>
                {
                    ChangeSite(o);
                }, true);
        }

        /// <summary>
        /// Rebuilds the site list, then reopens the data with a forced update, or selects the first
        /// site when the data is null or empty. Error messages are suppressed by default.
        /// </summary>
        private async Task HandleStopLoading(OpenItemURIsRequestedData openData, bool noErrorMessage = true)
        {
            StartLoading();
            try
            {
                SiteSelectionViewModel.InitializeSites();
                if (openData?.IsNotEmpty ?? false)
                    await TryOpenItemURIs(openData, true, noErrorMessage);
                else
                    _eventAggregator.GetEvent<SelectFirstSite>().Publish(null);
            }
            catch { throw; }
            finally { StopLoading(); }
        }

        /// <summary>
        /// Refreshes one tree node named by the payload, then selects any URIs the payload lists.
        /// The special names are matched case-insensitively and refreshed in their fixed trees. Any
        /// other URI is parsed, its area is looked up, and it is refreshed by its short URL. An
        /// empty ItemUri returns before the selection step.
        /// </summary>
        private async Task TreeItemUriRefresh(TreeItemUriRefreshPayload payload)
        {
            string itemUri;
            try
            {
                itemUri = payload.ItemUri;
                if (string.IsNullOrEmpty(itemUri)) return;

                if (itemUri.Equals("favorites", StringComparison.InvariantCultureIgnoreCase))
                {
                    await _elementTreeMySiteViewModel.RefreshTreeItem(itemUri, payload.RefreshMode);
                }
                else if (itemUri.Equals("favoritesearches", StringComparison.InvariantCultureIgnoreCase))
                {
                    await _elementTreeMySiteViewModel.RefreshTreeItem(itemUri, payload.RefreshMode);
                }
                else if (itemUri.Equals("shareddocuments", StringComparison.InvariantCultureIgnoreCase))
                {
                    await _elementTreeSharedSiteViewModel.RefreshTreeItem(itemUri, payload.RefreshMode);
                }
                else if (itemUri.Equals("recycleddocuments", StringComparison.InvariantCultureIgnoreCase))
                {
                    await _elementTreeRecycleBinViewModel.RefreshTreeItem(itemUri, payload.RefreshMode);
                }
                else
                {
                    ItemURI itemURI = null;
                    // A URI that cannot be parsed is logged and skipped, which also skips the
                    // selection step below.
                    try { itemURI = new ItemURI(itemUri); }
                    catch (Exception e) { _log.Error(e, "Error in TreeItemUriRefresh"); }
                    if (itemURI == null) return;


                    HierarchySiteType type = HierarchyProviderService.Instance.HierarchyProvider.GetArea(itemURI);
                    await RefreshTreeItem(type, itemURI.ShortUrl, payload.RefreshMode);

                    // When any favorite starts with this item's URI, the favorites node in the
                    // tree of the same area is refreshed with its children.
                    if (_hierarchyProvider.FavoriteItemUris.Exists(a => a.StartsWith(itemURI, StringComparison.InvariantCulture)))
                        await RefreshTreeItem(type, "favorites", TreeRefreshMode.UpdateItemWithChilds);
                }
            }
            catch (Exception) { throw; }

            try
            {
                var toSelectUris = OpenItemURIsRequestedData.Create(payload.ItemUrisToSelect);
                if (toSelectUris.IsNotEmpty)
                    await OpenItemUri(toSelectUris);
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Sends a node refresh to the tree of the given area. Enrichment shares the global tree,
        /// and RecycleBin, NotSet and other values fall to default and refresh nothing.
        /// </summary>
        private async Task RefreshTreeItem(HierarchySiteType type, string shortItemUri, TreeRefreshMode treeRefreshMode)
        {
            switch (type)
            {
                case HierarchySiteType.GlobalSites:
                case HierarchySiteType.Enrichment:
                    await _elementTreeGlobalSiteViewModel.RefreshTreeItem(shortItemUri, treeRefreshMode);
                    break;
                case HierarchySiteType.MySites:
                    await _elementTreeMySiteViewModel.RefreshTreeItem(shortItemUri, treeRefreshMode);
                    break;
                case HierarchySiteType.SharedSites:
                    await _elementTreeSharedSiteViewModel.RefreshTreeItem(shortItemUri, treeRefreshMode);
                    break;
                case HierarchySiteType.MailBox:
                    await _elementTreeMailBoxViewModel.RefreshTreeItem(shortItemUri, treeRefreshMode);
                    break;
                default:
                    break;
            }
        }

        #endregion Methods

        #region Properties

        public ElementTreeBaseViewModel SelectedElementTree
        {
            get
            {
                return _selectedElementTree;
            }
            set
            {
                SetProperty(ref _selectedElementTree, value);
            }
        }

        public SiteSelectionViewModel SiteSelectionViewModel { get; }

        /// <summary>
        /// Raises the loading counter and records, under the caller's name, the level before the
        /// increment. A second start by the same member overwrites its entry. Example: A starts
        /// with A=0 and the level goes to 1, B starts with B=1 and the level goes to 2, and Loading
        /// becomes true.
        /// </summary>
        private int StartLoading([CallerMemberName] string callingMember = null)
        {
            int res;
            lock (_loadings)
            {
                if (!string.IsNullOrEmpty(callingMember)) _loadings[callingMember] = _loadingLevel;
                // Interlocked is used on top of the lock because Loading reads _loadingLevel
                // without taking the lock.
                res = System.Threading.Interlocked.Increment(ref _loadingLevel);
            }
            Notify(nameof(Loading));
            return res;
        }
        /// <summary>
        /// Lowers the counter, never below zero, and checks it against the caller's recorded start
        /// level. Continuing the example: B stops at 2→1, which matches B=1. If A stopped first
        /// instead, 2→1 would not match A=0 and a debug entry would be logged. A stop at zero, or a
        /// stop with no recorded start, logs a warning.
        /// </summary>
        private int StopLoading([CallerMemberName] string callingMember = null)
        {
            int res;
            lock (_loadings)
            {
                if (_loadingLevel > 0) res = System.Threading.Interlocked.Decrement(ref _loadingLevel);
                else
                {
                    res = 0;
                    _log.Warning("{Caller:l} StopLoading={StopLoading} with loadingLevel zero?", nameof(StopLoading), res);
                }

                if (!string.IsNullOrEmpty(callingMember))
                {
                    if (_loadings.TryGetValue(callingMember, out int value))
                    {
                        if (value != res)
                            _log.Debug("{Caller:l} StartLoading={StartLoading}, StopLoading={StopLoading}!", nameof(StopLoading), value, res);
                        _ = _loadings.Remove(callingMember);
                    }
                    else
                        _log.Warning("{Caller:l} StopLoading={StopLoading} without StartLoading?!", nameof(StopLoading), res);
                }
            }
            Notify(nameof(Loading));
            return res;
        }
        public bool Loading
        {
            // True while the manual flag is set or any StartLoading is still unmatched.
            get => _loading || _loadingLevel > 0;
            set => SetProperty(ref _loading, value);
        }

        /// <summary>
        /// Handler for user site changes. It switches to the new tree, letting that tree select its
        /// first node. When a tree exists it then publishes SelectNodeAfterElementTreeChangedEvent
        /// on the dispatcher. The counter is changed on the dispatcher thread because this may be
        /// called off it.
        /// </summary>
        private async Task ChangeSite(HierarchySiteType newType)
        {
            Helper.CurrentDispatcher.Invoke(() => StartLoading());
            try
            {
                await ChangeTree(newType, true);
                if (SelectedElementTree != null)
                {
                    Helper.CurrentDispatcher.Invoke(new System.Action(() =>
                    {
                        _eventAggregator.GetEvent<SelectNodeAfterElementTreeChangedEvent>().Publish(null);
                    }));
                }
            }
            catch { throw; }
            finally { Helper.CurrentDispatcher.Invoke(() => StopLoading()); }
        }

        /// <summary>
        /// Makes the tree for newType current, initializing it first. The same type as last time
        /// returns at once, so Initialize runs only on a real switch; ReInitializeTree is the way
        /// to rebuild the current tree. The field is set before the awaits, so a second call for
        /// the same type made during initialization returns early. Unknown types leave
        /// SelectedElementTree null.
        /// </summary>
        private async Task ChangeTree(HierarchySiteType newType, bool selectFirstNode = true)
        {
            if (_selectedHierarchySiteType == newType) return;
            _selectedHierarchySiteType = newType;
            // SelectedElementTree is read and written through the dispatcher because callers may
            // run on a background thread.
            var selectedElementTree = Helper.CurrentDispatcher.Invoke(() => SelectedElementTree);

            switch (newType)
            {
                case HierarchySiteType.GlobalSites:
                case HierarchySiteType.Enrichment:
                    await _elementTreeGlobalSiteViewModel.Initialize(selectFirstNode);
                    selectedElementTree = _elementTreeGlobalSiteViewModel;
                    break;
                case HierarchySiteType.MySites:
                    await _elementTreeMySiteViewModel.Initialize(selectFirstNode);
                    selectedElementTree = _elementTreeMySiteViewModel;
                    break;
                case HierarchySiteType.RecycleBin:
                    await _elementTreeRecycleBinViewModel.Initialize(selectFirstNode);
                    selectedElementTree = _elementTreeRecycleBinViewModel;
                    break;
                case HierarchySiteType.SharedSites:
                    await _elementTreeSharedSiteViewModel.Initialize(selectFirstNode);
                    selectedElementTree = _elementTreeSharedSiteViewModel;
                    break;
                case HierarchySiteType.MailBox:
                    await _elementTreeMailBoxViewModel.Initialize(selectFirstNode);
                    selectedElementTree = _elementTreeMailBoxViewModel;
                    break;
                default:
                    selectedElementTree = null;
                    break;
            }
            Helper.CurrentDispatcher.Invoke(() => SelectedElementTree = selectedElementTree);
        }

        #endregion Properties
    }
}
