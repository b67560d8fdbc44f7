/*
 * Backs the document list grid: it reacts to folder selection, layout and menu events, decides per
 * folder whether the grid is virtualized, and loads or saves the grid layout. Selected item uris
 * arrive through an event and go onto a blocking queue. One background task drains that queue,
 * skips any uri that already has a newer one queued behind it, saves the previous folder's layout
 * when needed, reads the new folder's virtualization setting and layout, and only then sets
 * CurrentItemUri. The _loaded* ids and _currentLayout are shared between that task and the UI-side
 * methods that save layouts, apply customizations and preselect items. Context menus are built
 * once loading stops, and the visible pair is swapped by site type and flat-folder state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.Editors;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Services;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.Controls.DocList;
using cyroRel.Forms.Controls.DocumentGrid;
using cyroRel.Forms.CommandAction;
using cyroRel.Forms.Services;
using cyroRel.Forms.Services.Events;
using cyroRel.Resources;
using cyroRel.SharedRibbon;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.DDE;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using AsyncHelpers = cyroRel.Utils.AsyncHelpers;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Controls.IPDocList
{
    public class IPDocListViewModel : DocListViewModelBase
    {
        #region Fields

        /// <summary>
        /// One logger shared by all instances, tagged with this type as its source context.
        /// </summary>
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<IPDocListViewModel>();

        /// <summary>
        /// Matches a '&gt;' and the text after it up to the next '&lt;'. Replacing matches with
        /// "&gt;" strips all text and whitespace between tags, so "&lt;a&gt;\r\n
        /// &lt;b&gt;x&lt;/b&gt;" becomes "&lt;a&gt;&lt;b&gt;&lt;/b&gt;". CheckVirtualization uses
        /// this to compare layouts regardless of formatting.
        /// </summary>
        static Regex compareRegex = new Regex(">([^<]*)", RegexOptions.Compiled);
        /// <summary>
        /// Layout loaded for the current folder by CheckCurrentlayout. It is null when the uri is a
        /// special folder or no layout was found. LoadCustomization applies it, and
        /// CheckVirtualization compares against it before saving.
        /// </summary>
        Layout _currentLayout;

        /// <summary>
        /// Menu collections built by InitializeContextMenus. They are null until the first
        /// StopLoading event, and ChangeContextMenus assigns them in pairs (document menu plus
        /// empty-space menu) per site type.
        /// </summary>
        private ObservableCollection<ContextMenuItemVisual> _documentCtx;

        private ObservableCollection<ContextMenuItemVisual> _recycleBinCtx;

        private ObservableCollection<ContextMenuItemVisual> _emptySpaceCtx;

        private ObservableCollection<ContextMenuItemVisual> _recycleEmptySpaceCtx;

        private ObservableCollection<ContextMenuItemVisual> _mailCtx;

        private ObservableCollection<ContextMenuItemVisual> _mailEmptySpaceCtx;

        private ObservableCollection<ContextMenuItemVisual> _flatCtx;

        private ObservableCollection<ContextMenuItemVisual> _flatEmptySpaceCtx;

        /// <summary>
        /// Format, hierarchy and site ids of the folder whose virtualization setting was last read.
        /// They also fill the ids of every layout this class saves. A format id of 0 is used for
        /// AU-site hierarchies and for mailboxes.
        /// </summary>
        private int _loadedFormatId = 0;

        /// <summary>
        /// Stays 0 until CheckVirtualization first loads a folder; the layout-saving branch there
        /// only runs once this is above 0.
        /// </summary>
        private int _loadedHierarchyId = 0;

        private int _loadedSiteId = 0;

        /// <summary>
        /// Clone of the element format seen when the current uri was loaded. The queue task
        /// compares it with the selected format to choose between a full refresh and a uri refresh.
        /// </summary>
        private ElementFormat _loadedFormat = null;

        /// <summary>
        /// True while the selected element's hierarchy has an AUSites site item. Set by
        /// NewItemUriToProgress; it selects the flat context menus.
        /// </summary>
        bool isFlatAUFolderSelected = false;

        #region SettingsProviders

        private SettingsProvider _userSettingsProvider;
        #endregion

        private string _currentItemUri;

        private IDocListDataProvider _currentProvider;

        private object _activeDocument = null;

        private bool _isVirtualizationEnabled;

        private bool _isFilterVisible;

        private bool _isGroupingVisible;

        /// <summary>
        /// Uri whose virtualization setting was last read. It is cleared after a special folder or
        /// a folder without a format, which forces the next uri to read its setting again.
        /// </summary>
        private string _loadedItemUri { get; set; }

        /// <summary>
        /// Short urls still waiting to be selected once the grid finishes loading. Empty means no
        /// preselection is pending.
        /// </summary>
        private string[] _itemUrisToSelect { get; set; } = [];

        private ObservableCollection<ContextMenuItemVisual> _contextMenuItems;

        private ObservableCollection<ContextMenuItemVisual> _documentContextMenuItems;

        /// <summary>
        /// Producer/consumer queue of selected item uris. NewItemUriToProgress adds to it, and
        /// ItemUriProcessingQueueThread is its only consumer.
        /// </summary>
        private BlockingCollection<string> itemUriProcessingQueue { get; }

        #endregion

        /// <summary>
        /// Hooks every event before starting the queue consumer. Element changes, preselect
        /// requests and toggle requests are routed to the matching private methods; only the
        /// preselect handler is marshalled to the UI thread.
        /// </summary>
        public IPDocListViewModel()
        {
            #region support from elements changed

            _eventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Subscribe(item =>
            {
                // Does not load anything here; the uri is only queued so that the background task
                // handles loads in order.
                NewItemUriToProgress(item.Uri);
            });
            _eventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Subscribe(element =>
            {
                CheckIfSameHEAndReload(element);
            });

            _eventAggregator.GetEvent<StopLoading>().Subscribe(o =>
            {
                // Menus are built only after loading stops, so the menu manager has its
                // definitions ready.
                InitializeContextMenus();
            });

            _eventAggregator.GetEvent<DocumentGridAddItemUrisForPreselect>().Subscribe((itemUris) =>
            {
                AddItemUrisToSelect(itemUris);
            }, ThreadOption.UIThread);

            _eventAggregator.GetEvent<DocumenToggleGroupingRequestedEvent>().Subscribe((o) =>
            {
                ToggleGrouping();
            });
            _eventAggregator.GetEvent<DocumenToggleFilteringRequestedEvent>().Subscribe((o) =>
            {
                ToggleFiltering();
            });

            _eventAggregator.GetEvent<LayoutSaveAsDefault>().Subscribe((o) =>
            {
                LayoutSaveAsDefault();
            });
            _eventAggregator.GetEvent<LayoutSaveUserAsDefault>().Subscribe((o) =>
            {
                LayoutSaveUserAsDefault();
            });

            #endregion
            itemUriProcessingQueue = new BlockingCollection<string>();
            // The provider gets a factory that reads _hierarchyProvider.DocList on a thread-pool
            // task each time the factory is invoked.
            _currentProvider = new IPDocListProvider(() => Task.Run(() => _hierarchyProvider.DocList));

            // Started without being awaited; the task lives as long as the queue keeps yielding
            // items.
            Task.Run(ItemUriProcessingQueueThread);
        }

        /// <summary>
        /// Runs on a thread-pool thread and blocks inside GetConsumingEnumerable until uris arrive.
        /// Each loop is sequential, so one folder's layout save, setting read and layout fetch
        /// finish before the next uri is looked at. Any exception ends the loop for good after
        /// being logged.
        /// </summary>
        private async Task ItemUriProcessingQueueThread()
        {
            _log.Debug("ItemUriProcessingQueueThread: Looping...");

            try
            {
                foreach (var itemUri in itemUriProcessingQueue.GetConsumingEnumerable())
                {
                    // Debounce: a uri is only handled when nothing newer is waiting. If A, B and C
                    // are queued quickly, A is taken with 2 left and B with 1 left, so both are
                    // dropped, and only C (0 left) is processed.
                    if (itemUriProcessingQueue.Count == 0)
                    {
                        // Must run before CurrentItemUri changes, because it saves the layout of
                        // the folder still held in _currentItemUri and then reads the new folder's
                        // settings.
                        CheckVirtualization(itemUri);

                        // Reselecting the same folder does not change the uri, so the refresh is
                        // triggered directly instead of through the property change.
                        if (this.CurrentItemUri == itemUri)
                        {
                            // A different selected format means the columns may differ, so the
                            // layout is reloaded and the whole grid rebuilt. Otherwise only the
                            // data for the uri is refreshed.
                            if (this._loadedFormat != UIStateService.Instance.SelectedElementFormat)
                            {
                                _loadedFormat = UIStateService.Instance.SelectedElementFormat?.Clone();
                                await CheckCurrentlayout(itemUri);
                                await Helper.CurrentDispatcher.InvokeAsync(() => RefreshAllAction.Invoke());
                            }
                            else
                            {
                                await Helper.CurrentDispatcher.InvokeAsync(() => RefreshUriAction.Invoke());
                            }
                        }
                        else
                        {
                            await CheckCurrentlayout(itemUri);
                            // Give it to load the custom layout first before changing the Uri.
                            this.CurrentItemUri = itemUri;
                            // An empty uri means no folder is selected, so the provider's cached
                            // list is dropped.
                            if (string.IsNullOrEmpty(itemUri))
                            {
                                _currentProvider?.ResetCache();
                            }
                        }
                    }
                }

                _log.Debug("ItemUriProcessingQueueThread: Finished!");

            }
            catch (Exception e)
            {
                _log.Error(e, "ItemUriProcessingQueueThread: Failed!");
            }
        }

        /// <summary>
        /// Fetches the layout stored for the uri with its share part removed, so shared and
        /// unshared views of a folder use the same layout. A failed or empty lookup leaves
        /// _currentLayout null, as does a uri rejected by IsValidItemUri.
        /// </summary>
        private async Task CheckCurrentlayout(string itemUri)
        {
            if (IsValidItemUri(itemUri))
            {
                ItemURI itemURI = new ItemURI(itemUri);
                itemURI.RemoveShare();
                HierarchyProviderResult<Layout> layoutResult = await _hierarchyProvider.Layout_GetForItemUriAsync(itemURI.ShortUrl);
                if (layoutResult.IsSuccess && layoutResult.Result != null)
                {
                    _currentLayout = layoutResult.Result;
                }
                else
                {
                    _currentLayout = null;
                }
            }
            else
            {
                _currentLayout = null;
            }
        }

        public SettingsProvider UserSettingsProvider
        {
            get
            {
                // Created lazily on first use and then reused. It covers only the user-level
                // VirtualizeUI setting, which CheckVirtualization reads.
                _userSettingsProvider ??= new SettingsProvider(
                        HierarchyProviderService.Instance.HierarchyProvider,
                        SettingsLevel.User,
                        new SettingsName[] { SettingsName.VirtualizeUI });

                return _userSettingsProvider;
            }
        }

        /// <summary>
        /// Handles a preselect request in two steps. The uris that belong to the folder now shown
        /// are selected immediately. All parsed uris are also kept in _itemUrisToSelect, so
        /// IsLoadingChanged can select them again after the grid reloads. Unparsable uris are
        /// logged and dropped; a null array counts as empty.
        /// </summary>
        private void AddItemUrisToSelect(string[] itemUris)
        {

            ItemURI[] itemURIs = itemUris?.Select(a =>
            {
                try { return new ItemURI(a); }
                catch (Exception e) { _log.Error(e, "Ignoring invalid ItemUri {ItemUri}", a); return null; }
            }).Where(a => a != null).ToArray() ?? [];

            // The recycle bin lists documents under their linked uri, so the requested uris are
            // mapped to that form before matching.
            if (string.Equals(CurrentItemUri, "recycleddocuments"))
            {
                itemURIs = itemURIs?.Select(a => a?.GetLinkedItemUri()).ToArray();
            }

            // Keeps a uri when the recycle bin is shown (everything counts there), when its short
            // item url equals the current folder, or when shared documents are shown and the uri
            // is a share that has an eid.
            var itemUrisToSelect = itemURIs?
                .Where(itemURI => string.Equals(CurrentItemUri, "recycleddocuments") ||
                                  string.Equals(itemURI.ShortItemUrl, CurrentItemUri) ||
                                  (string.Equals("shareddocuments", CurrentItemUri) &&
                                   itemURI.IsShare &&
                                   itemURI.HasEid))
                .Select(a => a.ShortUrl).ToArray() ?? [];
            SelectItemUris.Invoke(itemUrisToSelect);

            _itemUrisToSelect = itemURIs.Select(a => a.ShortUrl).ToArray();
        }

        /// <summary>
        /// A special folder name or a "hierarchy=0@sf=" uri has no own layout; only other
        /// nornenia-item uris count as valid.
        /// </summary>
        private bool IsValidItemUri(string itemURI) =>
            !string.IsNullOrEmpty(itemURI) && itemURI.StartsWith("nornenia-item://", StringComparison.Ordinal) && !itemURI.StartsWith("nornenia-item://hierarchy=0@sf=", StringComparison.Ordinal);

        /// <summary>
        /// Flips the grouping row and tells the ribbon the new state, so its toggle button stays in
        /// step with the grid.
        /// </summary>
        private void ToggleGrouping()
        {
            IsGroupingVisible = !_isGroupingVisible;
            _eventAggregator.GetEvent<Services.Events.SetRibbonToggleButtonState>().Publish(new RibbonToggleButtonStatePayLoad() { Type = RibbonToogleButtonType.GroupingMode, State = _isGroupingVisible });
        }

        private void ToggleFiltering()
        {
            IsFilterVisible = !_isFilterVisible;
            _eventAggregator.GetEvent<Services.Events.SetRibbonToggleButtonState>().Publish(new RibbonToggleButtonStatePayLoad() { Type = RibbonToogleButtonType.QuickFilter, State = _isFilterVisible });
        }

        /// <summary>
        /// Saves the grid customizations as the system default layout for the loaded hierarchy,
        /// site and format, after the user confirms. In a mailbox the site id is written as 0 and
        /// the format id as -1. The save is awaited synchronously on the calling thread, and the
        /// user is told whether it worked.
        /// </summary>
        private void LayoutSaveAsDefault()
        {
            if (CommonService.MessageBoxHelper.QueryYesNo(Localization.LayoutSave_Question_LayoutsWillBeDeleted))
            {
                UnifyUser currentUser = _hierarchyProvider.GetCurrentUserSync();
                Layout newLayout = new Layout()
                {
                    TenantId = currentUser.TenantId,
                    HierarchyId = _loadedHierarchyId,
                    SiteId = UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.MailBox ? 0 : _loadedSiteId,
                    FormatId = UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.MailBox ? -1 : _loadedFormatId,
                    Type = LayoutType.SystemDefault,
                    UserId = currentUser.ID,
                    Modified = DateTime.Now,
                    ModifiedBy = currentUser.ID,
                    Data = DocListControl.GetCustomizations(),
                };

                if (AsyncHelpers.RunSync(() => _hierarchyProvider.Layout_SaveAsDefaultAsync(newLayout)).IsSuccess)
                {
                    CommonService.MessageBoxHelper.ShowInfo(Localization.LayoutSave_Successfully);
                    return;
                }
                else
                {
                    CommonService.MessageBoxHelper.ShowFailure(Localization.LayoutSave_Failed);
                }
            }
        }

        /// <summary>
        /// Same flow as LayoutSaveAsDefault, but the layout is typed UserDefault and goes through
        /// the user-default save call.
        /// </summary>
        private void LayoutSaveUserAsDefault()
        {
            if (CommonService.MessageBoxHelper.QueryYesNo(Localization.LayoutSave_Question_LayoutsWillBeDeletedUser))
            {
                UnifyUser currentUser = _hierarchyProvider.GetCurrentUserSync();
                Layout newLayout = new Layout()
                {
                    TenantId = currentUser.TenantId,
                    HierarchyId = _loadedHierarchyId,
                    SiteId = UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.MailBox ? 0 : _loadedSiteId,
                    FormatId = UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.MailBox ? -1 : _loadedFormatId,
                    Type = LayoutType.UserDefault,
                    UserId = currentUser.ID,
                    Modified = DateTime.Now,
                    ModifiedBy = currentUser.ID,
                    Data = DocListControl.GetCustomizations(),
                };

                if (AsyncHelpers.RunSync(() => _hierarchyProvider.Layout_SaveAsDefaultUserAsync(newLayout)).IsSuccess)
                {
                    CommonService.MessageBoxHelper.ShowInfo(Localization.LayoutSave_Successfully);
                    return;
                }
                else
                {
                    CommonService.MessageBoxHelper.ShowFailure(Localization.LayoutSave_Failed);
                }
            }
        }
        #region elements processing
        /// <summary>
        /// Has two jobs, in order. First it saves the outgoing folder's layout as a per-item user
        /// layout, but only when the user enabled VirtualizeUI and the grid's customizations differ
        /// from the stored layout. Then it decides whether the grid is virtualized for itemUri.
        /// AU-site hierarchies are always virtualized. Other folders read the Virtualization
        /// setting for their hierarchy, site and format ids, and the read is skipped when those ids
        /// have not changed.
        /// </summary>
        private void CheckVirtualization(string itemUri)
        {
            // damit wird der VirtualizeUI Wert gecached bevor die daten geladen werden, daher vor der neuen layout erstellung         
            if (_loadedHierarchyId > 0 && IsValidItemUri(_currentItemUri) && this.UserSettingsProvider.Convert<bool>(SettingsName.VirtualizeUI, false))
            {
                // workaround to not save layout after every preset change:
                string layout = DocListControl.GetCustomizations();
                // Drops everything up to and including the first line break before comparing. If
                // there is none, IndexOf returns -1 and the whole string is kept.
                string newLayoutData = layout.Substring(layout.IndexOf(Environment.NewLine, StringComparison.Ordinal) + 1);

                newLayoutData = compareRegex.Replace(newLayoutData, ">").Trim();

                if (_currentLayout == null ||
                    _currentLayout.Data == null ||
                    !string.Equals(newLayoutData, _currentLayout.Data, StringComparison.InvariantCultureIgnoreCase))
                {
                    UnifyUser currentUser = _hierarchyProvider.GetCurrentUserSync();

                    ItemURI itemURI = new ItemURI(_currentItemUri);
                    itemURI.RemoveShare();
                    Layout newLayout = new Layout()
                    {
                        TenantId = currentUser.TenantId,
                        HierarchyId = _loadedHierarchyId,
                        SiteId = UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.MailBox ? 0 : _loadedSiteId,
                        FormatId = UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.MailBox ? -1 : _loadedFormatId,
                        Type = LayoutType.UserItem,
                        ItemUri = itemURI.ShortUrl,
                        UserId = currentUser.ID,
                        Modified = DateTime.Now,
                        ModifiedBy = currentUser.ID,
                        Data = DocListControl.GetCustomizations(),
                    };

                    // Blocks the queue task until the layout is stored, so the next folder's
                    // layout lookup cannot run ahead of this save.
                    AsyncHelpers.RunSync(() => _hierarchyProvider.Layout_CreateOrUpdateUserAsync(newLayout));
                }
            }

            // Special folders and "hierarchy=0@sf=" uris have no virtualization setting, so it is
            // off. The _loaded* ids are kept, and only _loadedItemUri is cleared, so the next
            // folder reads its setting again.
            if (string.IsNullOrEmpty(itemUri) ||
                itemUri.Equals("shareddocuments") ||
                itemUri.Equals("favorites") ||
                itemUri.Equals("recycleddocuments") ||
                itemUri.Equals("favoritesearches") ||
                itemUri.StartsWith("nornenia-item://hierarchy=0@sf="))
            {
                IsVirtualizationEnabled = false;
                _loadedItemUri = null;
                return;
            }
            else
            {
                // The parse is not guarded here; an invalid uri throws and ends the queue task
                // through its catch.
                ItemURI itemURI = new ItemURI(itemUri);
                int newHierarchyId = itemURI.HierarchyID;
                int newSiteTypeId = itemURI.GetSiteIdOriginal();
                int newFormatId = 0;
                // AU-site hierarchies skip the format and setting lookups. The format id is set to
                // 0, and the ids are stored so a later return to a normal folder is seen as a
                // change.
                if (_hierarchyProvider.HasSiteItemSync(HierarchySiteType.AUSites, newHierarchyId))
                {
                    IsVirtualizationEnabled = true;
                    _loadedFormatId = 0;
                    _loadedHierarchyId = itemURI.HierarchyID;
                    _loadedSiteId = newSiteTypeId;
                    _loadedItemUri = itemUri;
                    return;
                }
                else if (!_hierarchyProvider.HasSiteItemSync(HierarchySiteType.MailBox, newHierarchyId))
                {
                    // get newFormatId
                    HierarchyElement element = UIStateService.Instance.SelectedHierarchyElement;

                    HierarchyProviderResult<ElementFormat> eifResult;
                    // When the uri is the selected element, its known FormatId is used; other uris
                    // resolve their format from the uri.
                    if ((string)itemURI == element?.ItemUri)
                    {
                        eifResult = AsyncHelpers.RunSync(() => _hierarchyProvider.ElementFormat_GetByIdAsync(element.FormatId));
                    }
                    else
                    {
                        eifResult = AsyncHelpers.RunSync(() => _hierarchyProvider.ElementFormat_GetByItemUriAsync(itemURI));
                    }

                    // If no format is found, virtualization is turned off and the _loaded* ids
                    // stay unchanged; _loadedItemUri is cleared so the next folder reads its
                    // setting again.
                    if (eifResult.IsFailure || eifResult.Result == null)
                    {
                        IsVirtualizationEnabled = false;
                        _loadedItemUri = null;
                        return;
                    }
                    else
                    {
                        newFormatId = eifResult.Result.Id;
                    }
                }

                // The setting is read only when the format, hierarchy or site changes, or on the
                // first uri after a special folder or a folder without format. Moving between
                // folders with the same ids keeps the current value.
                if (_loadedFormatId != newFormatId ||
                    _loadedHierarchyId != newHierarchyId ||
                    _loadedSiteId != newSiteTypeId ||
                    (_loadedItemUri == null && itemUri != null))
                {
                    _loadedFormatId = newFormatId;
                    _loadedHierarchyId = itemURI.HierarchyID;
                    _loadedSiteId = newSiteTypeId;
                    _loadedItemUri = itemUri;

                    // The last argument is null; the setting is looked up only by hierarchy, site
                    // and format id.
                    HierarchyProviderResult<string> settingResult = AsyncHelpers.RunSync(() => _hierarchyProvider.Setting_GetValueAsync(SettingsName.Virtualization, _loadedHierarchyId, _loadedSiteId, _loadedFormatId, null));
                    if (settingResult.IsSuccess && settingResult.Result != null)
                    {
                        try
                        {
                            // Convert.ToBoolean accepts only "True" or "False" in any case, with
                            // surrounding whitespace allowed. Any other text throws and lands in
                            // the catch below, which turns virtualization off.
                            Helper.CurrentDispatcher.Invoke(() => this.IsVirtualizationEnabled = Convert.ToBoolean(settingResult.Result));
                        }
                        catch (Exception e)
                        {
                            _log.Error(e, "Failed to convert settingResult.Result={Result} to boolean", settingResult.Result);
                            Helper.CurrentDispatcher.Invoke(() => this.IsVirtualizationEnabled = false);
                        }
                    }
                    else
                    {
                        // A failed or empty setting lookup turns virtualization off and shows the
                        // generic error message.
                        Helper.CurrentDispatcher.Invoke(() => this.IsVirtualizationEnabled = false);
                        CommonService.MessageBoxHelper.ShowFailure(Localization.UnhandledExceptionMessage);
                    }
                }
            }
        }
        #endregion
        #region pre selection

        /// <summary>
        /// Called as loading state changes. The pending list is copied, and the dispatcher callback
        /// checks that the list is still the same before selecting and clearing it. If a newer
        /// preselect request replaced it in between, that newer list is neither applied here nor
        /// wiped.
        /// </summary>
        public void IsLoadingChanged(bool isLoading)
        {
            // preselection
            // _itemUrisToSelect not empty -> was preselect after preset applied
            if (!isLoading && _itemUrisToSelect.Any())
            {
                string[] itemUrisToSelect = _itemUrisToSelect.ToArray();
                Helper.CurrentDispatcher.InvokeAsync(() =>
                {
                    if (itemUrisToSelect.SequenceEqual(_itemUrisToSelect))
                    {
                        SelectItemUris.Invoke(itemUrisToSelect);
                    }

                    if (itemUrisToSelect.SequenceEqual(_itemUrisToSelect))
                    {
                        _itemUrisToSelect = [];
                    }
                });
            }
        }
        #endregion
        #region command manager
        /// <summary>
        /// Only library and content folders accept drops. The result follows the folder paste
        /// command: Copy when Ctrl is held and the source allows copying, otherwise Move. No data,
        /// no command, or a command that refuses gives None.
        /// </summary>
        public DragDropEffects DragOverGrid(DragEventArgs e)
        {
            if ((UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.Library) ||
            (UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.ContentFolder) ||
            (UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.SubContentFolder))
            {
                if (e == null || e.Data == null)
                    return DragDropEffects.None;
                var command = CommandActionRetriever.FolderPaste;
                if (command != null)
                {
                    // The command reads the drag arguments from CommandParam, so it must be set
                    // before CanExecute is asked.
                    command.CommandParam = e;
                    if (command.CanExecute(null))
                    {
                        return e.KeyStates.HasFlag(DragDropKeyStates.ControlKey) && e.AllowedEffects.HasFlag(DragDropEffects.Copy) ? DragDropEffects.Copy : DragDropEffects.Move;
                    }
                    command.CommandParam = null;
                }
            }
            return DragDropEffects.None;
        }

        /// <summary>
        /// Runs the folder paste command with the drop arguments, clears the parameter, and marks
        /// the event handled so no other handler processes the drop. Other site types ignore the
        /// drop.
        /// </summary>
        public void Drop_Execute(DragEventArgs e)
        {
            if ((UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.Library) ||
            (UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.ContentFolder) ||
            (UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.SubContentFolder))
            {
                if (e == null || e.Data == null)
                    return;
                var command = CommandActionRetriever.FolderPaste;
                if (command != null)
                {
                    command.CommandParam = e;
                    command.Execute(null);
                    command.CommandParam = null;
                    e.Handled = true;
                }
            }
            else
                return;
        }
        #endregion

        /// <summary>
        /// Applies _currentLayout to the grid. The filter row and grouping area are switched on
        /// first when the saved data contains record filters or a group-by column, so those parts
        /// are visible before the customizations are set. Nothing happens when no layout is loaded
        /// or its data is empty.
        /// </summary>
        public void LoadCustomization()
        {
            if (_currentLayout != null && !string.IsNullOrEmpty(_currentLayout.Data))
            {
                if (_currentLayout.Data.Contains("<recordFilters>") && !_isFilterVisible)
                {
                    ToggleFiltering();
                }
                if (_currentLayout.Data.Contains("isGroupBy=\"true\"") && !_isGroupingVisible)
                {
                    ToggleGrouping();
                }
                DocListControl.SetCustomizations(_currentLayout.Data);
            }

        }

        /// <summary>
        /// Receives the actions collected by the throttle. Only the first recognized action in the
        /// batch runs, because each handled case returns at once.
        /// </summary>
        protected override void ActionFired((string, object)[] args)
        {
            foreach ((string Action, object Params) item in args)
            {
                switch (item.Action)
                {
                    case nameof(OpenDocPreview_Execute):
                        OpenDocPreview_Execute2(item.Params);
                        return;

                    case nameof(OpenDocument):
                        OpenDocument2((string)item.Params);
                        return;
                }
            }
        }

        /// <summary>
        /// Open the document after short delay.
        /// </summary>
        /// <param name="itemUri"></param>
        public void OpenDocument(string itemUri)
        {
            // The throttle delays the call, and OpenDocument2 later runs from ActionFired.
            _throttleAction.Trigger((nameof(OpenDocument), itemUri));
        }

        /// <summary>
        /// Checks that the uri is present and parses; otherwise it logs and returns. The parsed uri
        /// only decides whether the document open command runs; the command itself is called
        /// without arguments.
        /// </summary>
        private void OpenDocument2(string itemUri)
        {
            if (string.IsNullOrEmpty(itemUri))
            {
                return;
            }

            ItemURI newItemUri = null;
            try
            {
                newItemUri = new ItemURI(itemUri);
            }
            catch (Exception e)
            {
                _log.Error(e, "Failed to parse itemUri={ItemUri}", itemUri);
            }

            if (newItemUri == null)
            {
                return;
            }

            CommandActionRetriever.DocumentOpen?.Execute();
        }

        #region Drag & Drop
        /// <summary>Starts the drag drop operation.</summary>
        /// <param name="sender">The sender.</param>
        public void StartDragDrop(object sender)
        {
            // Collects what to drag. When copying is allowed, the selected documents are wrapped
            // as they are. Otherwise, in a mailbox, the documents are loaded by uri and given a
            // file name built from the import name plus the WebDAV name's extension.
            List<SelectedItem> selDocuments = [];

            if (CommandActionRetriever.DocumentCopy.CanExecute())
            {
                foreach (HierarchyDocument selDoc in UIStateService.Instance.SelectedDocuments)
                {
                    if (selDoc is null) { continue; }
                    selDocuments.Add(new SelectedItem(selDoc));
                }
            }
            else if (UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.MailBox)
            {
                List<string> docs = UIStateService.Instance.SelectedDocumentsItemUris;
                if (docs != null && docs.Count > 0)
                {
                    // Blocks the UI thread until the documents are fetched, since the drag has to
                    // start in this call.
                    HierarchyProviderResult<List<HierarchyDocument>> documents = AsyncHelpers.RunSync(() => _hierarchyProvider.Document_GetMultipleAsync(docs));
                    if (documents.IsSuccess && documents.Result != null && documents.Result.Count > 0)
                    {
                        foreach (HierarchyDocument doc in documents.Result)
                        {
                            if (doc is null) { continue; }
                            SelectedItem selectedItem = new SelectedItem(doc);
                            // Naming for attached Mail in MailExportPlugin foreach doesnt work
                            if (!string.IsNullOrEmpty(doc.ImportName))
                            {
                                selectedItem.FileName = PathHelper.CreateValidFileName(doc.ImportName, extension: Path.GetExtension(doc.WebDavName));
                            }
                            selDocuments.Add(selectedItem);
                        }
                    }

                }
            }
            // With nothing collected, no drag is started.
            if (selDocuments.Count == 0)
            {
                return;
            }

            DataObjectEx dataObject = DataObjectEx.CreateForDocument(selDocuments.ToArray());
            dataObject.OperationFinished = (arg) =>
            {
                _log.Debug("DataObjectEx: => Finished {Arg}", arg);
            };

            // Offers both move and copy to the drop target, and the second argument is passed as
            // true; OperationFinished only logs the outcome.
            dataObject.DoDragDrop(DragDropEffects.Move | DragDropEffects.Copy, true);
        }
        #endregion

        /// <summary>Changes the context menus.</summary>
        /// <param name="siteType">Type of the site.</param>
        private void ChangeContextMenus(HierarchySiteType siteType)
        {
            // The order decides ties: recycle bin, then mailbox, then flat AU folder, then the
            // normal menus. A recycle bin inside a flat folder therefore still gets the recycle
            // bin menus.
            if (siteType == HierarchySiteType.RecycleBin)
            {
                ContextMenuItems = _recycleEmptySpaceCtx;
                DocumentContextMenuItems = _recycleBinCtx;
            }
            else if (siteType == HierarchySiteType.MailBox)
            {
                ContextMenuItems = _mailEmptySpaceCtx;
                DocumentContextMenuItems = _mailCtx;
            }
            // else if the folder is a flat folder   the hierarchyprovider must have site type 6 with the hierarchyid
            else if (isFlatAUFolderSelected)
            {
                ContextMenuItems = _flatEmptySpaceCtx;
                DocumentContextMenuItems = _flatCtx;
            }
            else
            {
                ContextMenuItems = _emptySpaceCtx;
                DocumentContextMenuItems = _documentCtx;
            }
        }

        /// <summary>
        /// Builds all eight menus on a thread-pool task, one after another. It then applies the
        /// pair for the current site type, if one is set, and from then on follows site type
        /// changes.
        /// </summary>
        private void InitializeContextMenus()
        {
            Task.Run(async () =>
            {
                this._documentCtx = await Services.ContextMenuManager.ContextMenuManager.BuildMenu(DocumentGridContextMenuIdentifiers.DocumentGridDocumentCtx.ToLongString());
                this._recycleBinCtx = await Services.ContextMenuManager.ContextMenuManager.BuildMenu(DocumentGridContextMenuIdentifiers.DocumentGridRecycleBinCtx.ToLongString());
                this._flatCtx = await Services.ContextMenuManager.ContextMenuManager.BuildMenu(DocumentGridContextMenuIdentifiers.DocumentGridFlatDocumentCtx.ToLongString());
                this._flatEmptySpaceCtx = await Services.ContextMenuManager.ContextMenuManager.BuildMenu(DocumentGridContextMenuIdentifiers.DocumentGridFlatEmptySpaceCtx.ToLongString());
                this._emptySpaceCtx = await Services.ContextMenuManager.ContextMenuManager.BuildMenu(DocumentGridContextMenuIdentifiers.DocumentGridEmptySpaceCtx.ToLongString());
                this._recycleEmptySpaceCtx = await Services.ContextMenuManager.ContextMenuManager.BuildMenu(DocumentGridContextMenuIdentifiers.DocumentGridRecycleEmptySpaceCtx.ToLongString());
                this._mailCtx = await Services.ContextMenuManager.ContextMenuManager.BuildMenu(DocumentGridNORNENIAContextMenuIdentifiers.DocumentGridDocumentCtx.ToLongString());
                this._mailEmptySpaceCtx = await Services.ContextMenuManager.ContextMenuManager.BuildMenu(DocumentGridNORNENIAContextMenuIdentifiers.DocumentGridEmptySpaceCtx.ToLongString());

                if (UIStateService.Instance.SelectedHierarchySiteType != HierarchySiteType.NotSet)
                {
                    ChangeContextMenus(UIStateService.Instance.SelectedHierarchySiteType);
                }

                _eventAggregator.GetEvent<SelectedHierarchySiteTypeChangedEvent>().Subscribe((hierarchySiteType) =>
                {
                    ChangeContextMenus(hierarchySiteType);
                });
            });
        }

        /// <summary>
        /// Raise CanExecuteChanged events to refresh the context menu items
        /// </summary>
        public void RaiseCanExecuteContextMenus()
        {
            HierarchySiteType siteType = UIStateService.Instance.SelectedHierarchySiteType;
            if (siteType == HierarchySiteType.RecycleBin)
            {
                ContextMenuManagerBase.RaiseCanExecuteChanged(DocumentGridContextMenuIdentifiers.DocumentGridRecycleBinCtx.ToLongString());
                ContextMenuManagerBase.RaiseCanExecuteChanged(DocumentGridContextMenuIdentifiers.DocumentGridRecycleEmptySpaceCtx.ToLongString());
            }
            else if (siteType == HierarchySiteType.MailBox)
            {
                ContextMenuManagerBase.RaiseCanExecuteChanged(DocumentGridNORNENIAContextMenuIdentifiers.DocumentGridDocumentCtx.ToLongString());
                ContextMenuManagerBase.RaiseCanExecuteChanged(DocumentGridNORNENIAContextMenuIdentifiers.DocumentGridEmptySpaceCtx.ToLongString());
            }
            else if (isFlatAUFolderSelected)
            {
                ContextMenuManagerBase.RaiseCanExecuteChanged(DocumentGridContextMenuIdentifiers.DocumentGridFlatDocumentCtx.ToLongString());
                ContextMenuManagerBase.RaiseCanExecuteChanged(DocumentGridContextMenuIdentifiers.DocumentGridFlatEmptySpaceCtx.ToLongString());
            }
            else
            {
                ContextMenuManagerBase.RaiseCanExecuteChanged(DocumentGridContextMenuIdentifiers.DocumentGridDocumentCtx.ToLongString());
                ContextMenuManagerBase.RaiseCanExecuteChanged(DocumentGridContextMenuIdentifiers.DocumentGridEmptySpaceCtx.ToLongString());
            }
        }

        /// <summary>
        /// Refreshes the grid's data when a changed element is the folder being shown. Both uris
        /// are reduced to their linked form and compared case-insensitively, so a shared view
        /// matches its source element.
        /// </summary>
        private void CheckIfSameHEAndReload(HierarchyElement element)
        {
            if (element != null && !string.IsNullOrEmpty(_currentItemUri))
            {
                ItemURI newElementUri = new ItemURI(_currentItemUri);
                // Parsed without a guard; an element with an invalid uri throws from this event
                // handler.
                ItemURI eventElementUri = new ItemURI(element?.ItemUri);
                if (string.Equals((string)newElementUri.GetLinkedItemUri(), (string)eventElementUri.GetLinkedItemUri(), StringComparison.InvariantCultureIgnoreCase))
                {
                    Helper.CurrentDispatcher.InvokeAsync(() =>
                    {
                        RefreshUriAction.Invoke();
                    });
                }
            }
        }

        /// <summary>
        /// Reloads the whole grid when the changed format is the one currently selected, matched by
        /// Id, since a format change can alter the columns.
        /// </summary>
        private void CheckIfSameEFAndReload(ElementFormat elementFormat)
        {
            if (!string.IsNullOrEmpty(_currentItemUri) && elementFormat != null)
            {
                if (UIStateService.Instance.SelectedElementFormat != null && UIStateService.Instance.SelectedElementFormat.Id == elementFormat.Id)
                {
                    Helper.CurrentDispatcher.InvokeAsync(() =>
                    {
                        RefreshAllAction.Invoke();
                    });
                }
            }
        }

        #region document grid commands

        public void CopyToClipboard()
        {
            CommandActionRetriever.DocumentCopy?.Execute();
        }

        public void PasteFromClipboard()
        {
            CommandActionRetriever.DocumentPaste?.Execute();
        }

        public void CutDocuments()
        {
            CommandActionRetriever.DocumentCut?.Execute();
        }

        /// <summary>
        /// In the recycle bin, deleting removes documents for good; elsewhere it uses the normal
        /// delete command.
        /// </summary>
        public void DeleteDocuments()
        {
            if (string.Equals(UIStateService.Instance.SelectedHierarchyElementStringItemUri, "recycleddocuments"))
            {
                CommandActionRetriever.DocumentDeleteDefinite?.Execute();
            }
            else
            {
                CommandActionRetriever.DocumentDelete?.Execute();
            }
        }
        #endregion

        /// <summary>
        /// Queues the uri for the background task, unless the queue no longer accepts items. It
        /// then checks on the calling thread whether the selected element's hierarchy is an AU
        /// site, and switches to or from the flat menus only when that state changes.
        /// </summary>
        private void NewItemUriToProgress(string itemUri)
        {
            _log.Information("called");
            _log.Debug("add itemUri={ItemUri} to Queue", itemUri);
            if (!itemUriProcessingQueue.IsAddingCompleted)
            {
                itemUriProcessingQueue.Add(itemUri);
            }

            // Uses the selected element's uri from UIStateService, not the uri just queued.
            ItemURI testItemURI = UIStateService.Instance.SelectedHierarchyElementItemURI;
            bool isQueryFlatFolder;
            if (testItemURI != null && _hierarchyProvider.HasSiteItemSync(HierarchySiteType.AUSites, testItemURI.HierarchyID))
            {
                isQueryFlatFolder = true;

            }
            else
            {
                isQueryFlatFolder = false;
            }
            if (isQueryFlatFolder != isFlatAUFolderSelected)
            {
                isFlatAUFolderSelected = isQueryFlatFolder;
                ChangeContextMenus(UIStateService.Instance.SelectedHierarchySiteType);
            }

        }

        public string CurrentItemUri
        {
            get { return _currentItemUri; }
            set
            {
                // The format is snapshotted only when the uri really changes; setting the same
                // value leaves _loadedFormat unchanged.
                if (SetProperty(ref _currentItemUri, value))
                {
                    _loadedFormat = UIStateService.Instance.SelectedElementFormat?.Clone();
                }
            }
        }

        public IDocListDataProvider CurrentProvider
        {
            get { return _currentProvider; }
            set { SetProperty(ref _currentProvider, value); }
        }

        public object ActiveDocument
        {
            get { return _activeDocument; }
            set
            {
                this.SetProperty(ref _activeDocument, value);
            }
        }

        /// <summary>
        /// Virtualization and grouping are not used together here. Turning virtualization on
        /// disables the grouping button, releases its toggle and hides the grouping area. Turning
        /// it off only re-enables the button, and the grouping stays hidden until the user turns it
        /// on again.
        /// </summary>
        public bool IsVirtualizationEnabled
        {
            get { return _isVirtualizationEnabled; }
            set
            {
                if (_isVirtualizationEnabled != value)
                {
                    _isVirtualizationEnabled = value;
                    // Notifies by hand instead of through SetProperty, so the ribbon updates below
                    // run only on a real change.
                    this.Notify(nameof(IsVirtualizationEnabled));
                    if (_isVirtualizationEnabled)
                    {
                        MainViewModel.SharedRibbon.SetEnabledSystem(RibbonButtonType.DocumentGrouping, false);
                        MainViewModel.SharedRibbon.ToggleButton(RibbonToogleButtonType.GroupingMode, false);
                        IsGroupingVisible = false;
                    }
                    else
                    {
                        MainViewModel.SharedRibbon.SetEnabledSystem(RibbonButtonType.DocumentGrouping, true);
                    }
                }
            }
        }

        public bool IsFilterVisible
        {
            get { return _isFilterVisible; }
            set { SetProperty(ref _isFilterVisible, value); }
        }

        public bool IsGroupingVisible
        {
            get { return _isGroupingVisible; }
            set { SetProperty(ref _isGroupingVisible, value); }
        }

        public ObservableCollection<ContextMenuItemVisual> ContextMenuItems
        {
            get { return _contextMenuItems; }
            set { SetProperty(ref _contextMenuItems, value); }
        }

        public ObservableCollection<ContextMenuItemVisual> DocumentContextMenuItems
        {
            get { return _documentContextMenuItems; }
            set { SetProperty(ref _documentContextMenuItems, value); }
        }
    }
}
