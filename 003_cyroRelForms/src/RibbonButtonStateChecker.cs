using cyroRel.API;
using cyroRel.API.Cache;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Forms.CommandAction;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Services;
using cyroRel.SharedRibbon;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
#if PluginMatch
#endif

namespace cyroRel.Forms
{
    /// <summary>
    /// This class implements all logic for the RibbonButtonStates of the cyroRel Toolbar.
    /// 
    /// The constructor of this class handles all subsciption to several events, that trigger this logic.
    /// Furthermore this class provides local instances of services that the code within this class needs.
    /// </summary>
    public class RibbonButtonStateChecker
    {
        #region Private Members 

        private ISharedRibbon _sharedRibbon;
        private MainViewModel _mainViewModel;
        private IHierarchyProvider _hierarchyProvider;
        private IEventAggregator _eventAggregator;
        private HierarchyElement _hierarchyElement;
        private List<string> _documentsItemUris;
        private LastFocusedItem _lastFocusedItem;
        private HierarchySiteType _hierarchySiteType;
        private bool _loadingStopped;
        #endregion
        /// <summary>
        /// Constructor with ISharedRibbon and MainViewModel as parameter. 
        /// Contains all event subscriptions of the logic in this class.
        /// </summary>
        /// <param name="sharedRibbon"></param>
        /// <param name="mainViewModel"></param>
        public RibbonButtonStateChecker(ISharedRibbon sharedRibbon, MainViewModel mainViewModel)
        {
            _loadingStopped = false;
            this._sharedRibbon = sharedRibbon;
            this._mainViewModel = mainViewModel;
            this._hierarchyProvider = HierarchyProviderService.Instance.HierarchyProvider;
            this._eventAggregator = EventAggregatorService.Instance.EventAggregator;
            this._hierarchyElement = UIStateService.Instance.SelectedHierarchyElement;
            this._documentsItemUris = UIStateService.Instance.SelectedDocumentsItemUris;
            this._lastFocusedItem = UIStateService.Instance.ElementViewLastFocusedItem;
            this._hierarchySiteType = UIStateService.Instance.SelectedHierarchySiteType;
            _eventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Subscribe(o => { HierarchyElementChanged(UIStateService.Instance.SelectedHierarchyElement); });
            _eventAggregator.GetEvent<SelectedHierarchySiteTypeChangedEvent>().Subscribe(site => { HierarchySiteTypeChanged(site); });
            _eventAggregator.GetEvent<SelectedDocumentsItemUrisChangedEvent>().Subscribe(itemUris => { DocumentsItemUrisChanged(itemUris); });
            _eventAggregator.GetEvent<StopLoading>().Subscribe(o => { this.StopLoading(); }); //NOSONAR
            _eventAggregator.GetEvent<ClipboardChangedEvent>().Subscribe(o => { GroupActions(); });
            RecentSearchesCache.SynchronizeCacheAsyncCompletedEvent.Handler += SynchronizeCacheAsyncCompletedEvent_Handler;
            FavoriteSearchesCache.SynchronizeCacheAsyncCompletedEvent.Handler += SynchronizeCacheAsyncCompletedEvent_Handler;
            _eventAggregator.GetEvent<SelectedOutlookItemsChanged>().Subscribe(o => { this.SelectedOutlookItemsChanged(); });
            _eventAggregator.GetEvent<LastFocusedChangedEvent>().Subscribe(l => { LastFocusedChanged(l); });
            _eventAggregator.GetEvent<SearchCloseRequestedEvent>().Subscribe(a =>
            {
                this.SetHasSearchResult(false);
            });
            _eventAggregator.GetEvent<OpenItemURIRequestedEvent>().Subscribe(a =>
            {
                this.SetHasSearchResult(false);
            });
            _eventAggregator.GetEvent<OpenItemURIsRequestedEvent>().Subscribe(a =>
            {
                this.SetHasSearchResult(false);
            });
            _eventAggregator.GetEvent<SearchBoxFocusReceivedEvent>().Subscribe(a =>
            {
                this.SetHasSearchResult(false);
            });
            _eventAggregator.GetEvent<SearchResultRequestedEvent>().Subscribe(a =>
            {
                this.SetHasSearchResult(true);
            });
            _mainViewModel.LoadingStopped += _mainViewModel_LoadingStopped;
        }

        /// <summary>
        /// SearchForms are needing a secure connection with inTouch so wait for the loading stopped event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _mainViewModel_LoadingStopped(object sender, EventArgs e)
        {
            _loadingStopped = true;
            RecentSearches();
            FavoriteSearches();
            SearchForms();
            SetHasSearchResult(false);
        }

        /// <summary>
        /// Method enables or disables the SaveSearchData and SaveAllSearchData Ribbon button.
        /// </summary>
        /// <param name="isEnabled"></param>
        private void SetHasSearchResult(bool isEnabled)
        {
            _sharedRibbon.SetEnabledSystem(RibbonButtonType.SaveSearchData, isEnabled);
            _sharedRibbon.SetEnabledSystem(RibbonButtonType.SaveSearchDataAll, isEnabled);
        }

        private void SynchronizeCacheAsyncCompletedEvent_Handler(object sender, EventArgs e)
        {
            RecentSearches();
            FavoriteSearches();
        }

        private void DocumentsItemUrisChanged(List<string> itemUris)
        {
            Helper.CurrentDispatcher?.Invoke(new Action(() =>
            {
                _documentsItemUris = itemUris;
                GroupCurrentView();
                GroupActions();
                FieldSelection();
                WorkflowNew();
            }));
        }

        private void HierarchySiteTypeChanged(HierarchySiteType siteType)
        {
            Helper.CurrentDispatcher?.Invoke(new Action(() =>
            {
                _hierarchySiteType = siteType;
                GroupCurrentView();
                GroupActions();
                FieldSelection();
                FollowUpList();
                DocBasket();
            }));
        }

        private void HierarchyElementChanged(HierarchyElement hierarchyElement)
        {
            Helper.CurrentDispatcher?.Invoke(new Action(() =>
            {
                _hierarchyElement = hierarchyElement;
                GroupCurrentView();
                GroupActions();
                FieldSelection();
                WorkflowNew();
            }));
        }

        private void StopLoading()
        {
            Helper.CurrentDispatcher?.Invoke(new Action(() =>
            {
                GroupDocument();
                GroupSettings();
                TabSearch();
                ActivateSearch();
                WFRibbon();
            }));
        }
        /// <summary>
        /// Enables all homeribbon buttons when they are visible in the ribbon
        /// </summary>
        private void TabHome()
        {
            Helper.CurrentDispatcher?.Invoke(new Action(() =>
            {
                GroupCurrentView();
                GroupActions();
                GroupDocument();
                GroupSettings();
                GroupSearch();
            }));
        }
        /// <summary>
        /// Enables the <see cref="RibbonButtonType.NewSearch"/> button
        /// </summary>
        private void TabSearch()
        {
            _sharedRibbon.SetEnabledSystem(RibbonButtonType.NewSearch, true);
        }

        private void WFRibbon()
        {
            _sharedRibbon.SetEnabledSystem(RibbonButtonType.ExtendedWorkflow, true);
            _sharedRibbon.SetEnabledSystem(RibbonButtonType.NewWorkflow, true);
        }

        private void GroupCurrentView()
        {
            bool canCreateFolder;
            bool canCreateDocument;

            if (_hierarchyProvider.IsConnected && !_mainViewModel.IsLoadingVisible)
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.ViewHierarchy, null);
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.ViewHierarchy, false);
            }

            canCreateFolder = CommandActionRetriever.FolderNew?.CanExecute() ?? false;
            canCreateDocument = CommandActionRetriever.DocumentNew?.CanExecute() ?? false;
            New(canCreateFolder, canCreateDocument);
            NewDocument(canCreateDocument);
            NewElement(canCreateFolder);
            Share();
            FollowUp();
            SelectedOutlookItemsChanged();
            CustomButtons();
        }

        private void GroupActions()
        {
            Paste();
            Email();
            Cut();
            Copy();
            Clear();
        }

        private void GroupDocument()
        {
            Grouping();
            Filter();
        }

        private void GroupSettings()
        {
            FollowUpList();
            DocBasket();
            FieldSelection();
            Settings();
            Admin();
        }

        private void GroupSearch()
        {
            FavoriteSearches();
            RecentSearches();
        }

        private void SelectedOutlookItemsChanged()
        {
            if (_mainViewModel.IsInOutlook &&
                MainViewModel.MainSettingsProvider is not null &&
                (MainViewModel.MainSettingsProvider.IsVisible(SettingsName.SettingsNameHo) ||
                 MainViewModel.MainSettingsProvider.IsVisible(SettingsName.SettingsNameInbox) ||
                 MainViewModel.MainSettingsProvider.IsVisible(SettingsName.SettingsNameSentMail)))
            {
                if (_hierarchyProvider.IsConnected && OutlookFunctions.GetSelectedMailsCount() > 0)
                {
                    _sharedRibbon.SetEnabledSystem(RibbonButtonType.ViewHierarchy, null);
                }
                else
                {
                    _sharedRibbon.SetEnabledSystem(RibbonButtonType.ViewHierarchy, false);
                }
            }
        }

        private void LastFocusedChanged(LastFocusedData lastFocused)
        {
            switch (lastFocused.LastFocused)
            {
                case LastFocused.Element:
                    HierarchyElementChanged(UIStateService.Instance.SelectedHierarchyElement);
                    break;
                case LastFocused.OneDocument: 
                case LastFocused.MultipleDocuments:
                    DocumentsItemUrisChanged(UIStateService.Instance.SelectedDocumentsItemUris);
                    break;
            }
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        /// <param name="canCreateFolder"></param>
        /// <param name="canCreateDocument"></param>
        private void New(bool canCreateFolder, bool canCreateDocument)
        {
            LastFocusedItem lastFocusedItem = UIStateService.Instance.ElementViewLastFocusedItem;
            if (!lastFocusedItem.IsNull())
            {
                switch (lastFocusedItem.LastFocused)
                {
                    case LastFocused.Element:
                        if (canCreateFolder)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.New, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.New, false);
                        }
                        break;
                    case LastFocused.OneDocument:
                    case LastFocused.MultipleDocuments:
                        if (canCreateDocument)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.New, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.New, false);
                        }
                        break;
                    default:
                        _sharedRibbon.SetEnabledSystem(RibbonButtonType.New, false);
                        break;
                }
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.New, false);
            }
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        /// <param name="canCreateFolder"></param>
        private void NewElement(bool canCreateFolder)
        {
            if (canCreateFolder)
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.NewElement, null);
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.NewElement, false);
            }
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        /// <param name="canCreateDocument"></param>
        private void NewDocument(bool canCreateDocument)
        {
            if (canCreateDocument)
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.NewDocument, null);
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.NewDocument, false);
            }
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void FollowUp()
        {
            LastFocusedItem lastFocusedItem = UIStateService.Instance.ElementViewLastFocusedItem;
            if (!lastFocusedItem.IsNull())
            {
                switch (lastFocusedItem.LastFocused)
                {
                    case LastFocused.Element:
                        if (CommandActionRetriever.FolderFollowUp?.CanExecute() ?? false)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.FollowUpDocument, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.FollowUpDocument, false);
                        }
                        break;
                    case LastFocused.OneDocument:
                        if (CommandActionRetriever.DocumentFollowUp?.CanExecute() ?? false)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.FollowUpDocument, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.FollowUpDocument, false);
                        }
                        break;
                    default:
                        _sharedRibbon.SetEnabledSystem(RibbonButtonType.FollowUpDocument, false);
                        break;
                }
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.FollowUpDocument, false);
            }
        }
        /// <summary>
        /// This method provides the logic for the <see cref="RibbonButtonType.Custom1"/>, <see cref="RibbonButtonType.Custom2"/>, <see cref="RibbonButtonType.Custom3"/>, and <see cref="RibbonButtonType.Custom4"/>.
        /// </summary>
        private void CustomButtons()
        {
            if (_mainViewModel.CustomCommands != null)
            {
                foreach (KeyValuePair<RibbonButtonType, Tuple<string, string>> customCommand in _mainViewModel.CustomCommands)
                {
                    ICommandAction commandBase = CommandActionManager.GetCommandAction(customCommand.Value.Item1);
                    if (commandBase != null)
                    {
                        if (string.IsNullOrEmpty(customCommand.Value.Item2) == false)
                        {
                            commandBase.CommandOption = customCommand.Value.Item2;
                        }
                        if (commandBase is ICommandAction)
                        {
                            ICommandAction iCommandAction = commandBase as ICommandAction;
                            _sharedRibbon.SetEnabled(customCommand.Key, iCommandAction.CanExecute());
                        }
                        else if (commandBase is ICommandActionWithArgument)
                        {
                            ICommandActionWithArgument iCommandActionWithArgument = commandBase as ICommandActionWithArgument;
                            _sharedRibbon.SetEnabled(customCommand.Key, iCommandActionWithArgument.CanExecute(null));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void Share()
        {
            LastFocusedItem lastFocusedItem = UIStateService.Instance.ElementViewLastFocusedItem;
            if (!lastFocusedItem.IsNull())
            {
                switch (lastFocusedItem.LastFocused)
                {
                    case LastFocused.Element:
                        if (CommandActionRetriever.FolderShare?.CanExecute() ?? false)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Share, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Share, false);
                        }
                        break;
                    case LastFocused.OneDocument:
                        if (CommandActionRetriever.DocumentShare?.CanExecute() ?? false)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Share, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Share, false);
                        }
                        break;
                    default:
                        _sharedRibbon.SetEnabledSystem(RibbonButtonType.Share, false);
                        break;
                }
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.Share, false);
            }
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void WorkflowNew()
        {
            LastFocusedItem lastFocusedItem = UIStateService.Instance.ElementViewLastFocusedItem;
            if (!lastFocusedItem.IsNull())
            {
                switch (lastFocusedItem.LastFocused)
                {
                    case LastFocused.Element:
                        if (CommandActionRetriever.FolderStartWFQuick?.CanExecute() ?? false)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.NewWorkflow, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.NewWorkflow, false);
                        }
                        break;
                    case LastFocused.OneDocument:
                    case LastFocused.MultipleDocuments:
                        if (CommandActionRetriever.DocumentStartWFQuick?.CanExecute() ?? false)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.NewWorkflow, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.NewWorkflow, false);
                        }
                        break;
                    default:
                        _sharedRibbon.SetEnabledSystem(RibbonButtonType.NewWorkflow, false);
                        break;
                }
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.NewWorkflow, false);
            }
        }

        /// <summary>
        /// Every <see cref="RibbonButtonType"/> that needs to do the famous two preliminary checks
        /// </summary>
        /// <param name="type">The type of the Ribbonbutton</param>
        /// <returns>true if all checks passed and no exception</returns>
        public bool CurrentViewFirstCheck(RibbonButtonType type)
        {
            if (_hierarchySiteType == HierarchySiteType.Basket ||
                _hierarchySiteType == HierarchySiteType.MySearchProfiles ||
                _hierarchySiteType == HierarchySiteType.FollowUps)
            {
                if (_hierarchyElement is not null &&
                    _hierarchyElement.ElementType != ElementType.Undefined &&
                    _hierarchyElement.ItemUri is not null &&
                    string.IsNullOrEmpty(_hierarchyElement.ItemUri) == false)
                {
                    if (!_hierarchyElement.ItemUri.StartsWith("nornenia-item://") ||
                        _hierarchyElement.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf=") ||
                        string.Equals(_hierarchyElement.ItemUri, "shareddocuments") ||
                        string.Equals(_hierarchyElement.ItemUri, "recycleddocuments") ||
                        string.Equals(_hierarchyElement.ItemUri, "favorites") ||
                        _hierarchyProvider.HasSiteItemSync(HierarchySiteType.SharedDocuments, new ItemURI(_hierarchyElement.ItemUri).HierarchyID))
                    {
                            _sharedRibbon.SetEnabledSystem(type, false);
                            return false;
                    }

                    _sharedRibbon.SetEnabledSystem(type, null);
                    return true;
                }
            }
            _sharedRibbon.SetEnabledSystem(type, false);
            return false;
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void Paste()
        {
            LastFocusedItem lastFocusedItem = UIStateService.Instance.ElementViewLastFocusedItem;
            if (!lastFocusedItem.IsNull())
            {
                switch (lastFocusedItem.LastFocused)
                {
                    case LastFocused.Element:
                        if (CommandActionRetriever.FolderPaste?.CanExecute() ?? false)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Paste, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Paste, false);
                        }
                        break;
                    case LastFocused.OneDocument:
                    case LastFocused.MultipleDocuments:
                        if (CommandActionRetriever.DocumentPaste?.CanExecute() ?? false)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Paste, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Paste, false);
                        }
                        break;
                    default:
                        _sharedRibbon.SetEnabledSystem(RibbonButtonType.Paste, false);
                        break;
                }
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.Paste, false);
            }
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void Email()
        {
            if (CommandActionRetriever.DocumentSendAsEmail?.CanExecute() ?? false)
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.Email, null);
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.Email, false);
            }

        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void Cut()
        {
            LastFocusedItem lastFocusedItem = UIStateService.Instance.ElementViewLastFocusedItem;
            if (!lastFocusedItem.IsNull())
            {
                switch (lastFocusedItem.LastFocused)
                {
                    case LastFocused.Element:
                        if (CommandActionRetriever.FolderCut?.CanExecute() ?? false)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Cut, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Cut, false);
                        }
                        break;
                    case LastFocused.OneDocument:
                    case LastFocused.MultipleDocuments:
                        if (CommandActionRetriever.DocumentCut?.CanExecute() ?? false)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Cut, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Cut, false);
                        }
                        break;
                    default:
                        _sharedRibbon.SetEnabledSystem(RibbonButtonType.Cut, false);
                        break;
                }
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.Cut, false);
            }
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void Copy()
        {
            LastFocusedItem lastFocusedItem = UIStateService.Instance.ElementViewLastFocusedItem;
            if (!lastFocusedItem.IsNull())
            {
                switch (lastFocusedItem.LastFocused)
                {
                    case LastFocused.Element:
                        if (CommandActionRetriever.FolderCopy?.CanExecute() ?? false)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Copy, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Copy, false);
                        }
                        break;
                    case LastFocused.OneDocument:
                    case LastFocused.MultipleDocuments:
                        if (CommandActionRetriever.DocumentCopy?.CanExecute() ?? false)
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Copy, null);
                        }
                        else
                        {
                            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Copy, false);
                        }
                        break;
                    default:
                        _sharedRibbon.SetEnabledSystem(RibbonButtonType.Copy, false);
                        break;
                }
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.Copy, false);
            }
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void Clear()
        {
            if (CommandActionRetriever.ClearSelection?.CanExecute() ?? false)
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.ClearSelection, null);
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.ClearSelection, false);
            }
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void Grouping()
        {
            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Grouping, null);
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void Filter()
        {
            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Filter, null);
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void FollowUpList()
        {
            _sharedRibbon.SetEnabledSystem(RibbonButtonType.FollowUpList, null);
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void DocBasket()
        {
            _sharedRibbon.SetEnabledSystem(RibbonButtonType.DocBasket, null);
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void FieldSelection()
        {
            if (CommandActionRetriever.DocumentFieldSelection?.CanExecute() ?? false)
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.FieldSelection, null);
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.FieldSelection, false);
            }
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void Settings()
        {
            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Settings, null);
        }
        /// <summary>
        /// This method provides the logic for the corresponding <see cref="RibbonButtonType"/>.
        /// </summary>
        private void Admin()
        {
            _sharedRibbon.SetEnabledSystem(RibbonButtonType.Admin, null);
        }
        /// <summary>
        /// Enables the <see cref="RibbonButtonType.ActivateSearch"/> Ribbon Button
        /// </summary>
        private void ActivateSearch()
        {
            _sharedRibbon.SetEnabledSystem(RibbonButtonType.ActivateSearch, null);
        }

        /// <summary>
        /// This enable/disable logic is from now not acquired by the state. (Located in x ViewModels)
        /// </summary>
        private void RecentSearches()
        {
            if (_hierarchyProvider.IsInitialized)
            {
                var validSearchTerms = _hierarchyProvider.RecentSearchesCache.SearchTerms.Where(a => a.IsValid());
                if (_loadingStopped && validSearchTerms.Any())
                {
                    _sharedRibbon.SetEnabledSystem(RibbonButtonType.GlobalRecentSearches, null);
                }
                else
                {
                    _sharedRibbon.SetEnabledSystem(RibbonButtonType.GlobalRecentSearches, false);
                }
                return;
            }

            _sharedRibbon.SetEnabledSystem(RibbonButtonType.GlobalRecentSearches, false);
        }

        /// <summary>
        /// This enable/disable logic is from now not acquired by the state. (Located in x ViewModels)
        /// </summary>
        private void FavoriteSearches()
        {
            if (_hierarchyProvider.IsInitialized)
            {
                var validSearchTerms = _hierarchyProvider.FavoriteSearchesCache.SearchTerms.Where(a => a.IsValid());
                if (_loadingStopped && validSearchTerms.Any())
                {
                    _sharedRibbon.SetEnabledSystem(RibbonButtonType.GlobalFavoriteSearches, null);
                }
                else
                {
                    _sharedRibbon.SetEnabledSystem(RibbonButtonType.GlobalFavoriteSearches, false);
                }
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.GlobalFavoriteSearches, false);
            }
        }


        /// <summary>
        /// This enable/disable logic is from now not acquired by the state. (Located in x ViewModels)
        /// </summary>
        private async void SearchForms()
        {
            _sharedRibbon.SetEnabledSystem(RibbonButtonType.GlobalSearchForms, false);
            if (_hierarchyProvider.IsInitialized)
            {
                if (_loadingStopped)
                {
                    HierarchyProviderResult<List<SearchFormInfo>> forms = await HierarchyProviderService.Instance.HierarchyProvider.Search_ListFormsInfoAsync();
                    if (forms.IsSuccess && forms.Result is not null && forms.Result.Count() > 0)
                    {
                        _sharedRibbon.SetEnabledSystem(RibbonButtonType.GlobalSearchForms, null);
                    }
                    else
                    {
                        _sharedRibbon.SetEnabledSystem(RibbonButtonType.GlobalSearchForms, false);
                    }
                }
            }
            else
            {
                _sharedRibbon.SetEnabledSystem(RibbonButtonType.GlobalSearchForms, false);
            }
        }
    }
}
