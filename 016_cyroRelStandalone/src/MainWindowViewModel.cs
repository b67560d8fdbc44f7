/*
 * Backs the standalone main window's ribbon. ResetAll builds dictionaries of per-button, per-group
 * and per-tab enabled and visibility state, plus toggle states, labels and images, and the class
 * exposes them as bindable properties and as lookups keyed by enum names. A visibility change
 * travels upward: the window refreshes the element by a prefixed id, then its groups, its tabs and
 * finally the whole ribbon are recomputed. Cache events and event-aggregator events refill the
 * recent, favorite, search form, workflow and sorting lists and switch the matching buttons on or
 * off. Clicks and toggle changes go to the panel view model once SetOutlookPanelViewModel has
 * supplied it, and custom settings that arrive earlier are held until then.
 */
using cyroRel.API;
using cyroRel.API.Cache;
using cyroRel.Configuration;
using cyroRel.Forms;
using cyroRel.Forms.Controls;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.SearchResultPagingFullText;
using Layout = cyroRel.Forms.Controls.SearchResultPagingFullText.Layout;
using WorkflowList = cyroRel.Forms.Controls.WorkflowList;
using cyroRel.Forms.Services.Events;
using cyroRel.Forms.Services.Settings;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using cyroRel.SharedRibbon;
using Nornenia.Unify.Common;
using static cyroRel.Utils.CommonUtilsExtensions;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.Common.TempFileManagers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Prism.Commands;

namespace cyroRel.Standalone
{
    /// <summary>
    /// Implements ICustomSettingAccessor by passing settings through to the panel view model's
    /// element view; see OnApplyCustomSetting and OnSaveCustomSetting.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase, ICustomSettingAccessor
    {
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<MainWindowViewModel>();
        private MainWindow _window;
        /// <summary>
        /// Receives ribbon clicks, toggle changes, shutdown and custom settings. It is null until
        /// SetOutlookPanelViewModel runs, so most calls on it are guarded by a null check or the ?.
        /// operator.
        /// </summary>
        internal Forms.MainViewModel _outlookPanelViewModel;
        /// <summary>
        /// Holds a custom setting that OnApplyCustomSetting received while the panel view model was
        /// still null. SetOutlookPanelViewModel applies it and then resets it to null.
        /// </summary>
        private string _initialCustomSetting;

        public ISharedRibbon StandAloneRibbon { get; }

        /// <summary>
        /// One command shared by all ribbon buttons; its parameter is the name of a
        /// RibbonButtonType as a string.
        /// </summary>
        public MyRibbonCommand Button_Command { get; }
        public ICommand CloseWindowCommand { get; }

        /// <summary>
        /// Rebuilt by ResetAll with one entry per enum value, so the indexer lookups throughout the
        /// class assume ResetAll has already run.
        /// </summary>
        private Dictionary<RibbonButtonType, RibbonButton> _buttons;
        private Dictionary<RibbonGroupType, RibbonGroup> _groups;
        private Dictionary<RibbonTabType, RibbonTab> _tabs;
        private Dictionary<RibbonToogleButtonType, bool> _toggles;

        /// <summary>
        /// Hold only the entries ResetAll seeds plus any that SetCustom adds later.
        /// </summary>
        private Dictionary<RibbonButtonType, string> _labels;
        private Dictionary<RibbonButtonType, string> _images;

        /// <summary>
        /// Maps a ribbon element id to the ids of copies of that element, which must be refreshed
        /// together with it. InvalidateVisibleClones walks this list after the main id.
        /// </summary>
        private readonly Dictionary<string, List<string>> _idToClonedId = new Dictionary<string, List<string>>
        {
            { "UnRibbonButtonRecent", new List<string> { "UnRibbonButtonRecent_clone" } },
            { "UnRibbonButtonFavoriteSearches", new List<string> { "UnRibbonButtonFavoriteSearches_clone" } },
            { "UnRibbonButtonSearchForms", new List<string> { "UnRibbonButtonSearchForms_clone" } }
        };
        /// <summary>
        /// These prefixes are joined with an enum value name to form element ids; for example,
        /// RibbonButtonType.Recent gives "UnRibbonButtonRecent".
        /// </summary>
        private const string RIBBON_BUTTON = "UnRibbonButton";
        private const string RIBBON_GROUP = "UnRibbonGroup";
        private const string RIBBON_TAB = "UnRibbonTab";        
      
        /// <summary>
        /// Order matters here. The lists and commands exist before the ribbon is built. ResetAll
        /// must create _toggles and _buttons before ToggleButton writes into them. The saved layout
        /// and the title are applied last. _outlookPanelViewModel is still null at this point, so
        /// ToggleButton skips forwarding the state.
        /// </summary>
        public MainWindowViewModel(MainWindow window)
        {
            _window = window;
            _recentSearches = new List<RecentSearchItemViewModel>();
            _favoriteSearches = new List<FavoriteSearchItemViewModel>();
            _searchForms = new List<SearchFormInfoViewModel>();
            _workflowList = new List<WorkflowList.WorkflowVisual>();
            _searchSortings = new List<SearchSortingVisual>();
            
            Button_Command = new MyRibbonCommand(Button_Command_Execute, Button_Command_CanExecute);
            CloseWindowCommand = new DelegateCommand(CloseWindowCommand_Execute);

            StandAloneRibbon = new StandAloneRibbon(this);

            // The handlers attach to static cache events and rebuild the lists from
            // _hierarchyProvider; they do not read the event arguments.
            RecentSearchesCache.SynchronizeCacheAsyncCompletedEvent.Handler += RecentSearchCacheChanged;
            FavoriteSearchesCache.SynchronizeCacheAsyncCompletedEvent.Handler += FavoriteSearchCacheChanged;

            _eventAggregator.GetEvent<SearchResultLayoutChanged>().Subscribe(SearchResultLayoutChangedOccured);
            _eventAggregator.GetEvent<SearchformsList>().Subscribe(SearchFormsListChanged);
            _eventAggregator.GetEvent<WorkflowList.WorkflowNewList>().Subscribe(WFNewListFill);
            _eventAggregator.GetEvent<SearchSortingListChanged>().Subscribe(SearchSortingNewList);
            _eventAggregator.GetEvent<SetRibbonToggleButtonState>().Subscribe(
                RequireSetRibbonToggleButtonStateOccured);
            _eventAggregator.GetEvent<ReInitializeHierarchyProvider>().Subscribe(e => NewTitleAfterServerChange(e));
        
            // Creates the state dictionaries with their defaults without refreshing the window,
            // because invalidate defaults to false.
            ResetAll();

            // Restores the saved sort direction; only the toggle value and its Checked
            // notification are updated here.
            ToggleButton(RibbonToogleButtonType.SortDescending, SettingService.Instance.Settings.Ribbon_Search_SortDescending_Checked);
           
            // Shows the check icon for the saved layout. NewTitleAfterServerChange(null) then sets
            // the first window title.
            SearchResultLayoutChangedOccured(SettingService.Instance.Settings.Search_Result_Layout);
            NewTitleAfterServerChange(null);
        }
        
        /// <summary>
        /// At most one of the three layout icons holds the check image;
        /// SearchResultLayoutChangedOccured sets it and nulls the others.
        /// </summary>
        public BitmapImage SearchLayoutDetailsIcon
        {
            get => _searchLayoutDetailsIcon;
            set => SetProperty(ref _searchLayoutDetailsIcon, value);
        }
        public BitmapImage SearchLayoutTilesIcon
        {
            get => _searchLayoutTilesIcon;
            set => SetProperty(ref _searchLayoutTilesIcon, value);
        }
        public BitmapImage SearchLayoutGridIcon
        {
            get => _searchLayouGridIcon;
            set => SetProperty(ref _searchLayouGridIcon, value);
        }

        /// <summary>
        /// The refill handlers replace each list with a new list object instead of changing it in
        /// place, so the binding always receives a new instance.
        /// </summary>
        public List<RecentSearchItemViewModel> RecentSearches
        {
            get => _recentSearches;
            set => SetProperty(ref _recentSearches, value);
        }
        public List<FavoriteSearchItemViewModel> FavoriteSearches
        {
            get => _favoriteSearches;
            set => SetProperty(ref _favoriteSearches, value);
        }
        public List<SearchFormInfoViewModel> SearchForms
        {
            get => _searchForms;
            set => SetProperty(ref _searchForms, value);
        }
        public List<WorkflowList.WorkflowVisual> WorkFlowList
        {
            get => _workflowList;
            set => SetProperty(ref _workflowList, value);
        }
        public List<SearchSortingVisual> SearchSortings
        {
            get => _searchSortings;
            set => SetProperty(ref _searchSortings, value);
        }

        private List<RecentSearchItemViewModel> _recentSearches;
        private List<FavoriteSearchItemViewModel> _favoriteSearches;
        private List<SearchFormInfoViewModel> _searchForms;
        private List<WorkflowList.WorkflowVisual> _workflowList;
        private List<SearchSortingVisual> _searchSortings;
        private BitmapImage _searchLayoutDetailsIcon;
        private BitmapImage _searchLayoutTilesIcon;
        private BitmapImage _searchLayouGridIcon;

        private bool _windowActivate;
        public bool WindowActivated
        {
            get => _windowActivate;
            set => SetProperty(ref _windowActivate, value);
        }

        /// <summary>
        /// Each toggle getter reads _toggles. The setter stores the value (null becomes false),
        /// forwards it to the panel view model with true as the third argument, and raises the
        /// Checked notification.
        /// </summary>
        public bool? Grouping_Checked
        {
            get => GetToggleButtonState(RibbonToogleButtonType.Grouping);
            set => setToggleButtonStateAndExecute(RibbonToogleButtonType.Grouping, value.GetValueOrDefault(), nameof(Grouping_Checked));
        }
        public bool? Filter_Checked
        {
            get => GetToggleButtonState(RibbonToogleButtonType.Filter);
            set => setToggleButtonStateAndExecute(RibbonToogleButtonType.Filter, value.GetValueOrDefault(), nameof(Filter_Checked));
        }
        public bool? SortDescending_Checked
        {
            get => GetToggleButtonState(RibbonToogleButtonType.SortDescending);
            set => setToggleButtonStateAndExecute(RibbonToogleButtonType.SortDescending, value.GetValueOrDefault(), nameof(SortDescending_Checked));
        }

        /// <summary>
        /// Called only from the bindable toggle setters. Precondition: _outlookPanelViewModel must
        /// be set before a toggle is changed through the binding, because it is called here without
        /// a null check.
        /// </summary>
        private void setToggleButtonStateAndExecute(RibbonToogleButtonType buttonType, bool newValue, string propertyName)
        {
            _toggles[buttonType] = newValue;
            _outlookPanelViewModel.ToogleButtonClicked(buttonType, newValue, true);
            Notify(propertyName);
        }

        /// <summary>
        /// Each Enabled property reads the button's computed GetEnabled result and writes its
        /// user-level Enabled flag. The nullable system-level flag is written separately through
        /// SetEnabledSystem.
        /// </summary>
        public bool Grouping_Enabled
        {
            get => _buttons[RibbonButtonType.Grouping].GetEnabled();
            set
            {
                _buttons[RibbonButtonType.Grouping].Enabled = value;
                Notify(nameof(Grouping_Enabled));
            }
        }
        public bool Filter_Enabled
        {
            get => _buttons[RibbonButtonType.Filter].GetEnabled();
            set
            {
                _buttons[RibbonButtonType.Filter].Enabled = value;
                Notify(nameof(Filter_Enabled));
            }
        }
        public bool SortDescending_Enabled
        {
            get => _buttons[RibbonButtonType.SortDescending].GetEnabled();
            set
            {
                _buttons[RibbonButtonType.SortDescending].Enabled = value;
                Notify(nameof(SortDescending_Enabled));
            }
        }
        public bool FavoriteSearches_Enabled
        {
            get => _buttons[RibbonButtonType.FavoriteSearches].GetEnabled();
            set
            {
                _buttons[RibbonButtonType.FavoriteSearches].Enabled = value;
                Notify(nameof(FavoriteSearches_Enabled));
            }
        }
        public bool Recent_Enabled
        {
            get => _buttons[RibbonButtonType.Recent].GetEnabled();
            set
            {
                _buttons[RibbonButtonType.Recent].Enabled = value;
                Notify(nameof(Recent_Enabled));
            }
        }
        public bool SearchForms_Enabled
        {
            get => _buttons[RibbonButtonType.SearchForms].GetEnabled();
            set
            {
                _buttons[RibbonButtonType.SearchForms].Enabled = value;
                Notify(nameof(SearchForms_Enabled));
            }
        }
        public bool SearchSorting_Enabled
        {
            get => _buttons[RibbonButtonType.SearchSorting].GetEnabled();
            set
            {
                _buttons[RibbonButtonType.SearchSorting].Enabled = value;
                Notify(nameof(SearchSorting_Enabled));
            }
        }

        /// <summary>
        /// Derived from _ribbonVisible, which ResetAll and CheckRibbonVisibile set. It has no
        /// setter, so changes reach the view only through Notify(nameof(RibbonVisibility)).
        /// </summary>
        public Visibility RibbonVisibility => _ribbonVisible ? Visibility.Visible : Visibility.Collapsed;

        public bool WFNew_Enabled
        {
            get => _buttons[RibbonButtonType.WFNew].GetEnabled();
            set
            {
                _buttons[RibbonButtonType.WFNew].Enabled = value;
                Notify(nameof(WFNew_Enabled));
            }
        }

        /// <summary>
        /// The Search and Home tab selections are kept opposite: setting one writes the negated
        /// value into the other's field, but only the property being set raises a notification.
        /// Assigning the current value does nothing.
        /// </summary>
        public bool IsTabSearchSelected
        {
            get => _isTabSearchSelected;
            set
            {
                if (_isTabSearchSelected != value)
                {
                    _isTabSearchSelected = value;
                    _isTabHomeSelected = !value;
                    Notify(nameof(IsTabSearchSelected));
                }
            }
        }

        public bool IsTabHomeSelected
        {
            get => _isTabHomeSelected;
            set
            {
                if (_isTabHomeSelected != value)
                {
                    _isTabHomeSelected = value;
                    _isTabSearchSelected = !value;
                    Notify(nameof(IsTabHomeSelected));
                }
            }
        }
        private bool _ribbonVisible;
        private bool _isTabSearchSelected;
        private bool _isTabHomeSelected;

        // Event methods for ribbon changing

        private void RecentSearchCacheChanged(object sender, EventArgs e)
        {
            var recentSavedSearches = new List<RecentSearchItemViewModel>();
            if (_hierarchyProvider.IsConnected && _hierarchyProvider.HasRecentSearchesCache)
            {
                foreach (var search in _hierarchyProvider.RecentSearchesCache.SearchTerms.Where(b => RecentSearchItemHelper.IsValid(b)))
                {
                    SearchQuery querySearch = null;
                    try
                    {
                        querySearch = SerializationHelper.FromJSONSearchQuery(search.SearchTerm);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, "Failed to parse {RecentSearchTerm} to SearchQuery", search.SearchTerm);
                    }
                    if (querySearch != null)
                    {
                        var tmp = new RecentSearchItemViewModel
                        {                            
                            SearchQuery = querySearch
                        };
                        recentSavedSearches.Add(tmp);
                    }
                }
            }
            RecentSearches = recentSavedSearches;
            if (recentSavedSearches.Count > 0)
                SetEnabledSystem(RibbonButtonType.Recent, null);
            else
                SetEnabledSystem(RibbonButtonType.Recent, false);
        }
        /// <summary>
        /// Follows the same flow as RecentSearchCacheChanged, except that each item also carries
        /// the stored search name and the FavoriteSearches button is the one switched.
        /// </summary>
        private void FavoriteSearchCacheChanged(object sender, EventArgs e)
        {
            var favoriteSavedSearches = new List<FavoriteSearchItemViewModel>();
            if (_hierarchyProvider.IsConnected && _hierarchyProvider.HasFavoriteSearchesCache)
            {
                foreach (var search in _hierarchyProvider.FavoriteSearchesCache.SearchTerms.Where(b => RecentSearchItemHelper.IsValid(b)))
                {
                    SearchQuery querySearch = null;
                    try
                    {
                        querySearch = SerializationHelper.FromJSONSearchQuery(search.SearchTerm);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, "Failed to parse {FavoriteSearchTerm} to SearchQuery", search.SearchTerm);
                    }
                    if (querySearch != null)
                    {
                        var tmp = new FavoriteSearchItemViewModel(querySearch, search.Name);
                        favoriteSavedSearches.Add(tmp);
                    }
                }
            }
            FavoriteSearches = favoriteSavedSearches;
            if (favoriteSavedSearches.Count > 0)
                SetEnabledSystem(RibbonButtonType.FavoriteSearches, null);
            else
                SetEnabledSystem(RibbonButtonType.FavoriteSearches, false);
        }
        /// <summary>
        /// The payload is not read; the forms are fetched again from the provider. A failed call, a
        /// null result or an empty result each leave an empty list and set SearchForms' system flag
        /// to false. The publisher does not await this async void handler, so the list updates
        /// later.
        /// </summary>
        private async void SearchFormsListChanged(SearchFormRequestedEventPayLoad obj)
        {
            var tmpSearchForms = new List<SearchFormInfoViewModel>();
            HierarchyProviderResult<List<SearchFormInfo>> searchFormsResult = await _hierarchyProvider.Search_ListFormsInfoAsync();
            if ((searchFormsResult.IsSuccess) && (searchFormsResult.Result != null) && (searchFormsResult.Result.Count > 0))
            {
                foreach (var searchFormInfo in searchFormsResult.Result)
                {
                    tmpSearchForms.Add(new SearchFormInfoViewModel(searchFormInfo));
                }
            }
            SearchForms = tmpSearchForms;
            if (tmpSearchForms.Count > 0)
                SetEnabledSystem(RibbonButtonType.SearchForms, null);
            else
                SetEnabledSystem(RibbonButtonType.SearchForms, false);
        }
        /// <summary>
        /// Same pattern for workflows: the payload is ignored and the user's workflows are fetched.
        /// WFNew is set to null when at least one workflow arrives and to false otherwise.
        /// </summary>
        private async void WFNewListFill(object obj)
        {
            var tmpWFList = new List<WorkflowList.WorkflowVisual>();

            HierarchyProviderResult<List<Workflow>> wfResult = await _hierarchyProvider.Workflow_GetUserWorkflowsAsync();
            if ((wfResult.IsSuccess) && (wfResult.Result != null) && (wfResult.Result.Count > 0))
            {
                foreach (var wf in wfResult.Result)
                {
                    tmpWFList.Add(new WorkflowList.WorkflowVisual(wf));
                }
            }
            WorkFlowList = tmpWFList;
            if (tmpWFList.Count > 0)
                SetEnabledSystem(RibbonButtonType.WFNew, null);
            else
                SetEnabledSystem(RibbonButtonType.WFNew, false);
        }
        /// <summary>
        /// A null list is treated like an empty one and leaves SearchSorting's system flag at
        /// false.
        /// </summary>
        private void SearchSortingNewList(List<string> sortings)
        {
            var tmpSortings = new List<SearchSortingVisual>();
            if (sortings != null)
                foreach (string s in sortings)
                    tmpSortings.Add(new SearchSortingVisual(s));

            SearchSortings = tmpSortings;
            if (tmpSortings.Count > 0)
                SetEnabledSystem(RibbonButtonType.SearchSorting, null);
            else
                SetEnabledSystem(RibbonButtonType.SearchSorting, false);
        }
        /// <summary>
        /// Lets other components set a toggle through the event aggregator. It goes through
        /// ToggleButton, so the panel view model is told with false as the third argument.
        /// </summary>
        private void RequireSetRibbonToggleButtonStateOccured(RibbonToggleButtonStatePayLoad payLoad)
        {
            ToggleButton(payLoad.Type, payLoad.State);
        }
        /// <summary>
        /// Puts the check image on the icon of the active layout and clears the other two; NotSet
        /// clears all three. The switch has no default, so a Layout value not listed here leaves
        /// the icons as they were.
        /// </summary>
        private void SearchResultLayoutChangedOccured(Layout layout)
        {
            switch (layout)
            {
                case Layout.NotSet:
                    {
                        SearchLayoutDetailsIcon = null;
                        SearchLayoutTilesIcon = null;
                        SearchLayoutGridIcon = null;                        
                        break;
                    }
                case Layout.Tiles:
                    {
                        SearchLayoutDetailsIcon = null;
                        SearchLayoutTilesIcon = new BitmapImage(new Uri(
                                            "pack://application:,,,/cyroRel.Resources;Component/Icons/" + "hook_16.png"));
                        SearchLayoutGridIcon = null;
                        break;
                    }
                case Layout.Detail:
                    {
                        SearchLayoutDetailsIcon = new BitmapImage(new Uri(
                                            "pack://application:,,,/cyroRel.Resources;Component/Icons/" + "hook_16.png"));
                        SearchLayoutTilesIcon = null;
                        SearchLayoutGridIcon = null;
                        break;
                    }
                case Layout.Grid:
                    {
                        SearchLayoutDetailsIcon = null;
                        SearchLayoutTilesIcon = null;
                        SearchLayoutGridIcon = new BitmapImage(new Uri(
                                            "pack://application:,,,/cyroRel.Resources;Component/Icons/" + "hook_16.png"));
                        break;
                    }
            }
        }
        /// <summary>
        /// Runs on the application dispatcher via Invoke, so it blocks until the title is set and
        /// can be called from any thread. The argument is not read; the title comes from the
        /// provider's current environment. Example: name "Test" with description "Test system"
        /// gives "&lt;Window_Title&gt; - Test system"; a null, empty or "default" name (in any
        /// case) gives Window_Title alone.
        /// </summary>
        private void NewTitleAfterServerChange(string newEnvironmentName)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (_hierarchyProvider != null && _hierarchyProvider.Configuration != null && _hierarchyProvider.Configuration.CurrentEnvironment != null && !String.IsNullOrEmpty(_hierarchyProvider.Configuration.CurrentEnvironment.Name) && !string.Equals(_hierarchyProvider.Configuration.CurrentEnvironment.Name, "default", StringComparison.InvariantCultureIgnoreCase))
                {
                    _window.Title = string.Format("{0} - {1}", Localization.Window_Title,_hierarchyProvider.Configuration.CurrentEnvironment.Description);
                }
                else
                {
                    _window.Title = Localization.Window_Title;
                }
            });     
        }
        
        #region OutlookPanelCommands
        /// <summary>
        /// Parses the parameter case-insensitively into a RibbonButtonType and hands the click to
        /// the panel view model. Enum.TryParse also accepts numeric strings such as "3". Non-string
        /// or unknown parameters are logged and ignored.
        /// </summary>
        public void Button_Command_Execute(object p)
        {
            var param = p as string;
            if (param != null && !String.IsNullOrEmpty(param) && Enum.TryParse(param, true, out RibbonButtonType result_position))
            {
                _outlookPanelViewModel?.RibbonButtonClicked(result_position);
            }
            else
            {
                _log.Error("Could not find any RibbonButtonType for param={Param}", p);
            }
        }
        /// <summary>
        /// Returns the GetEnabled result of the button named by the parameter; a parameter that
        /// does not parse is logged and gives false.
        /// </summary>
        public bool Button_Command_CanExecute(object p)
        {
            var param = p as string;
            if (param != null && !String.IsNullOrEmpty(param) && Enum.TryParse(param, true, out RibbonButtonType result_position))
            {
                return _buttons[result_position].GetEnabled();
            }
            _log.Error("Could not find any RibbonButtonType for param={Param}", p);
            return false;
        }

        /// <summary>
        /// Shuts down the panel view model, clears the global temp file manager instance, then ends
        /// the process with exit code 0. Nothing placed after Environment.Exit will run.
        /// </summary>
        public void CloseWindowCommand_Execute()
        {
            _outlookPanelViewModel?.Shutdown();
            GlobalTempFileManager.SetInstance(null);
            Environment.Exit(0);
        }
        #endregion

        #region button setter
        /// <summary>
        /// SetEnabled writes the user-level Enabled flag and SetEnabledSystem writes the nullable
        /// system flag. Both then raise the matching notification unless raiseCanExecute is false.
        /// </summary>
        public void SetEnabled(RibbonButtonType buttonType, bool enabled, bool raiseCanExecute = true)
        {
            _buttons[buttonType].Enabled = enabled;
            Invalidate(buttonType, raiseCanExecute);
        }
        public void SetEnabledSystem(RibbonButtonType buttonType, bool? enabled, bool raiseCanExecute = true)
        {
            _buttons[buttonType].EnabledSystem = enabled;
            Invalidate(buttonType, raiseCanExecute);
        }
        public bool? GetEnabledSystem(RibbonButtonType buttonType)
        {
            return _buttons[buttonType].EnabledSystem;
        }
        /// <summary>
        /// The visibility setters refresh the window only when UpdateVisible or UpdateVisibleSystem
        /// returns true. A false result starts no refresh and no upward cascade.
        /// </summary>
        public void SetVisible(RibbonButtonType buttonType, bool visible, bool invalidate = true)
        {
            if (_buttons[buttonType].UpdateVisible(visible))
                InvalidateVisibile(buttonType, invalidate);
        }
        public void SetVisibleSystem(RibbonButtonType buttonType, bool? visible, bool invalidate = true)
        {
            if (_buttons[buttonType].UpdateVisibleSystem(visible))
                InvalidateVisibile(buttonType, invalidate);
        }
        public void SetVisible(RibbonGroupType groupType, bool visible, bool invalidate = true)
        {
            if (_groups[groupType].UpdateVisible(visible))
                InvalidateVisibile(groupType, invalidate);
        }
        public void SetVisibleSystem(RibbonGroupType groupType, bool? visible, bool invalidate = true)
        {
            if (_groups[groupType].UpdateVisibleSystem(visible))
                InvalidateVisibile(groupType, invalidate);
        }
        public void SetVisible(RibbonTabType tabType, bool visible, bool invalidate = true)
        {
            if (_tabs[tabType].UpdateVisible(visible))
                InvalidateVisibile(tabType, invalidate);
        }
        public void SetVisibleSystem(RibbonTabType tabType, bool? visible, bool invalidate = true)
        {
            if (_tabs[tabType].UpdateVisibleSystem(visible))
                InvalidateVisibile(tabType, invalidate);
        }
        /// <summary>
        /// Unlike the command handlers, these lookups parse case-sensitively, so "recent" does not
        /// match Recent.
        /// </summary>
        public bool GetVisibleButton(string param)
        {
            if (!String.IsNullOrEmpty(param) && Enum.TryParse(param, out RibbonButtonType type))
            {
                return _buttons[type].GetVisible();
            }

            _log.Error("Could not find any RibbonButtonType for param={Param}", param);
            return false;
        }
        /// <summary>
        /// Only types present in _labels resolve: Unknown, CustomButton1, CustomButton2 and any
        /// type given a label by SetCustom. A parsed type without an entry throws
        /// KeyNotFoundException, and the same holds for _images below.
        /// </summary>
        public string GetLabelButton(string param)
        {
            if (!String.IsNullOrEmpty(param) && Enum.TryParse(param, out RibbonButtonType type))
            {
                return _labels[type];
            }
            _log.Error("Could not find any RibbonButtonType for param={Param}", param);
            return String.Empty;
        }
        public string GetImageButton(string param)
        {
            if (!String.IsNullOrEmpty(param) && Enum.TryParse(param, out RibbonButtonType type))
            {
              
                return _images[type];
            }
            
            _log.Error("Could not find any RibbonButtonType for param={Param}", param);
            return String.Empty;
        }
        // Group / Tab getter
        public bool GetVisibleGroup(string p)
        {
            var param = p;
            if (!String.IsNullOrEmpty(param) && Enum.TryParse(param, out RibbonGroupType groupType))
            {
                return _groups[groupType].GetVisible();
            }

            _log.Error("Could not find any RibbonGroupType for param={Param}", param);
            return false;
        }
        public bool GetVisibleTab(string p)
        {
            var param = p;
            if (!String.IsNullOrEmpty(param) && Enum.TryParse(param, out RibbonTabType tabType))
            {
                return _tabs[tabType].GetVisible();
            }

            _log.Error("Could not find any RibbonTabType for param={Param}", param);
            return false;
        }
        /// <summary>
        /// Returns false for a type missing from _toggles, because TryGetValue leaves the default
        /// value.
        /// </summary>
        public bool GetToggleButtonState(RibbonToogleButtonType type)
        {
             _toggles.TryGetValue(type, out bool state);
            return state;
        }
        #endregion

        /// <summary>
        /// Stores the state and raises the matching Checked notification for the three bound
        /// toggles; other types only update the dictionary. It then informs the panel view model
        /// with false as the third argument, which is skipped while the panel is null.
        /// </summary>
        public void ToggleButton(RibbonToogleButtonType type, bool toggled)
        {
            _toggles[type] = toggled;
            switch (type)
            {
                case RibbonToogleButtonType.Filter:
                    Notify(nameof(Filter_Checked));
                    break;
                case RibbonToogleButtonType.Grouping:
                    Notify(nameof(Grouping_Checked));
                    break;
                case RibbonToogleButtonType.SortDescending:
                    Notify(nameof(SortDescending_Checked));
                    break;
            }
            _outlookPanelViewModel?.ToogleButtonClicked(type, toggled, false);
        }

        /// <summary>
        /// Sets WindowActivated, then flips Topmost and restores it. The final value is unchanged,
        /// but the two assignments make the window re-apply its Topmost setting.
        /// </summary>
        internal void ActivateIt()
        {
            WindowActivated = true;
            if (_window != null)
            {
                bool topmost = _window.Topmost;
                _window.Topmost = !topmost;
                _window.Topmost = topmost;
            }
        }


        internal void SetPluginsPath(string pluginsPath)
        {
            _window.SetPluginsPath(pluginsPath);
        }

        /// <summary>
        /// Applies a custom setting that OnApplyCustomSetting held back, then clears it so it is
        /// applied only once. Passing null keeps the pending value for a later call.
        /// </summary>
        internal void SetOutlookPanelViewModel(Forms.MainViewModel outlookPanelViewModel)
        {
            _outlookPanelViewModel = outlookPanelViewModel;
            if (_outlookPanelViewModel != null)
            {
                var elementView = _outlookPanelViewModel.elementView;
                _log.Debug("OnApplyCustomSetting({InitialCustomSetting}) _elementView={ElementView}", _initialCustomSetting, elementView);
                elementView.OnApplyCustomSetting(_initialCustomSetting);
                _initialCustomSetting = null;
            }
        }

        /// <summary>
        /// Enabling makes the search tab visible but selects it only if it really ends up visible,
        /// since a system flag may still hide it. Disabling selects Home first, so the selection
        /// moves away before the tab is hidden.
        /// </summary>
        internal void EnableSearch(bool enabled)
        {
            if (enabled)
            {
                SetVisible(RibbonTabType.Tab_Search, true);
                if (_tabs[RibbonTabType.Tab_Search].GetVisible())
                {
                    IsTabSearchSelected = true;
                }
            }
            else
            {
                IsTabHomeSelected = true;
                SetVisible(RibbonTabType.Tab_Search, false);
            }
        }

        /// <summary>
        /// Refreshes the button by its id, then its clones, then re-evaluates every group that
        /// contains it. With invalidate false nothing happens, which also stops the cascade.
        /// Example: Recent refreshes "UnRibbonButtonRecent" and "UnRibbonButtonRecent_clone".
        /// </summary>
        internal void InvalidateVisibile(RibbonButtonType buttonType, bool invalidate = true)
        {
            if (invalidate)
            {
                var id = $"{RIBBON_BUTTON}{buttonType}";
                _window.UpdateVisibile(id);
                InvalidateVisibleClones(id);

                CheckGroupVisibility(buttonType, invalidate);
            }
        }
        /// <summary>
        /// Group level of the cascade: refreshes the group and its clones, then rechecks each tab
        /// that holds the group.
        /// </summary>
        internal void InvalidateVisibile(RibbonGroupType groupType, bool invalidate = true)
        {
            if (invalidate)
            {
                var id = $"{RIBBON_GROUP}{groupType}";
                _window.UpdateVisibile(id);
                InvalidateVisibleClones(id);

                CheckTabVisibility(groupType, invalidate);
            }
        }
        /// <summary>
        /// Top of the cascade: after a tab changes, the visibility of the whole ribbon is
        /// recomputed.
        /// </summary>
        internal void InvalidateVisibile(RibbonTabType tabType, bool invalidate = true)
        {
            if (invalidate)
            {
                var id = $"{RIBBON_TAB}{tabType}";
                _window.UpdateVisibile(id);
                InvalidateVisibleClones(id);

                CheckRibbonVisibile(invalidate);
            }
        }
        /// <summary>
        /// Ids without an entry in _idToClonedId have no copies, so nothing further is refreshed.
        /// </summary>
        internal void InvalidateVisibleClones(string id)
        {
            if (_idToClonedId.TryGetValue(id, out var clonedIds) && clonedIds != null)
            {
                foreach (var clonedId in clonedIds)
                {
                    _window.UpdateVisibile(clonedId);
                }
            }
        }
        /// <summary>
        /// Buttons with a bound Enabled property get that property notified. Every other type
        /// raises CanExecuteChanged on the shared command instead, so those buttons re-query
        /// Button_Command_CanExecute. The listed types do not raise CanExecuteChanged here.
        /// </summary>
        internal void Invalidate(RibbonButtonType buttonType, bool raiseCanExecute = true)
        {
            if (raiseCanExecute)
            {
                switch (buttonType)
                {
                    case RibbonButtonType.Filter:
                        {
                            Notify(nameof(Filter_Enabled));
                            break;
                        }
                    case RibbonButtonType.Grouping:
                        {
                            Notify(nameof(Grouping_Enabled));
                            break;
                        }
                    case RibbonButtonType.SortDescending:
                        {
                            Notify(nameof(SortDescending_Enabled));
                            break;
                        }
                    case RibbonButtonType.FavoriteSearches:
                        {
                            Notify(nameof(FavoriteSearches_Enabled));
                            break;
                        }
                    case RibbonButtonType.Recent:
                        {
                            Notify(nameof(Recent_Enabled));
                            break;
                        }
                    case RibbonButtonType.SearchForms:
                        {
                            Notify(nameof(SearchForms_Enabled));
                            break;
                        }
                    case RibbonButtonType.WFNew:
                        {
                            Notify(nameof(WFNew_Enabled));
                            break;
                        }
                    case RibbonButtonType.SearchSorting:
                        {
                            Notify(nameof(SearchSorting_Enabled));
                            break;
                        }
                    default:
                        {
                            Button_Command.RaiseCanExecuteChanged();
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Raises every ribbon notification at once; ResetAll calls it after rebuilding the state
        /// when asked to invalidate.
        /// </summary>
        public void InvalidateComplete()
        {
            Button_Command.RaiseCanExecuteChanged();
            Notify(nameof(Filter_Checked));
            Notify(nameof(Grouping_Checked));
            Notify(nameof(SortDescending_Checked));
            Notify(nameof(Filter_Enabled));
            Notify(nameof(Grouping_Enabled));
            Notify(nameof(SortDescending_Enabled));
            Notify(nameof(SearchSorting_Enabled));
            Notify(nameof(FavoriteSearches_Enabled));
            Notify(nameof(Recent_Enabled));
            Notify(nameof(SearchForms_Enabled));
            Notify(nameof(WFNew_Enabled));
            Notify(nameof(RibbonVisibility));
        }

        public void Restart()
        {
            _window.Restart();
        }
        /// <summary>
        /// Makes a button visible at the system level, stores its label and image, and refreshes
        /// each by its id. This is how types other than the three defaults get entries in _labels
        /// and _images.
        /// </summary>
        public void SetCustom(RibbonButtonType type, string label, string image)
        {
            SetVisibleSystem(type, true);
            _labels[type] = label;

            _window.UpdateLabel($"{RIBBON_BUTTON}{type}");
            _images[type] = image;

            _window.UpdateImage($"{RIBBON_BUTTON}{type}");
        }
        /// <summary>
        /// Discards all state and rebuilds it: every button is enabled, every toggle is false, and
        /// each group and tab gets its default constructor arguments. The three initial visibility
        /// changes pass false, so no window refresh or cascade runs while the dictionaries are half
        /// built. With invalidate true, every notification is raised and each button, group and tab
        /// is refreshed, each cascading upward.
        /// </summary>
        public void ResetAll(bool invalidate = false)
        {
            _ribbonVisible = true;
            _buttons = new Dictionary<RibbonButtonType, RibbonButton>();
            _groups = new Dictionary<RibbonGroupType, RibbonGroup>();
            _tabs = new Dictionary<RibbonTabType, RibbonTab>();
            _toggles = new Dictionary<RibbonToogleButtonType, bool>();
    
            foreach (RibbonButtonType e in Enum.GetValues(typeof(RibbonButtonType)).Cast<RibbonButtonType>())
                _buttons[e] = new RibbonButton(true, false) { Enabled = true, Type = e };

            foreach (RibbonGroupType e in Enum.GetValues(typeof(RibbonGroupType)).Cast<RibbonGroupType>())
                _groups.Add(e, new RibbonGroup(true, false) { Type = e });

            foreach (RibbonTabType e in Enum.GetValues(typeof(RibbonTabType)).Cast<RibbonTabType>())
                _tabs.Add(e, new RibbonTab(true, null) { Type = e });

            foreach (RibbonToogleButtonType e in Enum.GetValues(typeof(RibbonToogleButtonType)).Cast<RibbonToogleButtonType>())
                _toggles.Add(e, false);
          
            SetVisibleSystem(RibbonButtonType.FullTextSearch, null, false);
            SetVisibleSystem(RibbonGroupType.ApplyView, null, false);
            SetVisible(RibbonTabType.Tab_Search, false, false);
          
            // Default labels of unknown / dynamic elements
            _labels = new Dictionary<RibbonButtonType, string>
            {
                { RibbonButtonType.Unknown, "$UnRibbonButton" +  RibbonButtonType.Unknown.ToString() },
                { RibbonButtonType.CustomButton1, "$UnRibbonButton" +  RibbonButtonType.CustomButton1.ToString() },
                { RibbonButtonType.CustomButton2, "$UnRibbonButton" +  RibbonButtonType.CustomButton2.ToString() }
            };
            // Unknown and both custom buttons start with the same fallback icon path until
            // SetCustom replaces it.
            _images = new Dictionary<RibbonButtonType, string>
            {
                { RibbonButtonType.Unknown, "pack://application:,,,/cyroRel.Resources;Component/Icons/" +  "cyroRel_32.png" },
                { RibbonButtonType.CustomButton1, "pack://application:,,,/cyroRel.Resources;Component/Icons/" +  "cyroRel_32.png" },
                { RibbonButtonType.CustomButton2, "pack://application:,,,/cyroRel.Resources;Component/Icons/" +  "cyroRel_32.png" }
            };
          
            // Home is selected after a reset; if it already was selected, the setter does nothing
            // and raises no notification.
            IsTabHomeSelected = true;
            if (invalidate)
            {
                InvalidateComplete();
                _buttons.Foreach(pair =>
                {
                    InvalidateVisibile(pair.Key, true);
                });

                _groups.Foreach(pair =>
                {
                    InvalidateVisibile(pair.Key, true);
                });

                _tabs.Foreach(pair =>
                {
                    InvalidateVisibile(pair.Key, true);
                });
            }
        }
        /// <summary>
        /// A group's system visibility is set to null as soon as one of its buttons in
        /// RibbonVisible.GroupButton is visible, and to false when none is or the group lists no
        /// buttons. The first visible button ends the scan.
        /// </summary>
        public void CheckGroupVisibility(RibbonGroupType group, bool invalidate = true)
        {
            foreach (var button in RibbonVisible.GroupButton
                .Where(x => x.Item1 == group).Select(g => g.Item2))
            {
                if (_buttons[button].GetVisible())
                {
                    SetVisibleSystem(group, null, invalidate);
                    return;
                }
            }
            SetVisibleSystem(group, false, invalidate);
        }
        /// <summary>
        /// Button overload: rechecks each group that lists this button; there may be several.
        /// </summary>
        public void CheckGroupVisibility(RibbonButtonType button, bool invalidate = true)
        {
            foreach (var group in RibbonVisible.GroupButton.Where(x => x.Item2 == button).Select(g => g.Item1))
            {
                CheckGroupVisibility(group, invalidate);
            }
        }
        
        /// <summary>
        /// Same rule one level up: a tab is set to null if any of its groups in
        /// RibbonVisible.TabGroup is visible, and to false otherwise.
        /// </summary>
        public void CheckTabVisibility(RibbonTabType tab, bool invalidate = true)
        {
            foreach (var group in RibbonVisible.TabGroup
                .Where(x => x.Item1 == tab).Select(g => g.Item2))
            {
                if (_groups[group].GetVisible())
                {
                    SetVisibleSystem(tab, null, invalidate);
                    return;
                }
            }
            SetVisibleSystem(tab, false, invalidate);
        }
        public void CheckTabVisibility(RibbonGroupType group, bool invalidate = true)
        {
            foreach (var tab in RibbonVisible.TabGroup.Where(x => x.Item2 == group)
                .Select(t => t.Item1))
            {
                CheckTabVisibility(tab, invalidate);
            }
        }
        
        /// <summary>
        /// The ribbon stays visible while any tab is visible and collapses when none is. With
        /// invalidate false only the field changes and no notification is raised.
        /// </summary>
        public void CheckRibbonVisibile(bool invalidate = true)
        {
            foreach (var tab in _tabs)
            {
                if (tab.Value.GetVisible())
                {
                    _ribbonVisible = true;
                    if (invalidate)
                    {
                        Notify(nameof(RibbonVisibility));
                    }
                    return;
                }
            }
            _ribbonVisible = false;
            if (invalidate)
            {
                Notify(nameof(RibbonVisibility));
            }
        }

        /// <summary>
        /// When the panel view model does not exist yet, the setting is stored and applied later by
        /// SetOutlookPanelViewModel; a second call before then overwrites it, so only the last one
        /// is applied. When the panel exists but its elementView is null, the setting is dropped.
        /// </summary>
        public void OnApplyCustomSetting(string customSetting)
        {
            _log.Debug("OnApplyCustomSetting({CustomSetting}) enter!", customSetting);
            if (_outlookPanelViewModel == null)
            {
                _log.Debug("OnApplyCustomSetting({CustomSetting}) delayed: OutlookPanelViewModel not available.", customSetting);
                _initialCustomSetting = customSetting;
            }
            else
            {
                var elementView = _outlookPanelViewModel.elementView;
                _log.Debug("OnApplyCustomSetting({CustomSetting}) _elementView={ElementView}", customSetting, elementView);
                if (elementView != null)
                {
                    elementView.OnApplyCustomSetting(customSetting);
                }
            }
        }

        /// <summary>
        /// Returns null when either the panel view model or its elementView is missing; otherwise
        /// it returns whatever the element view produces.
        /// </summary>
        public string OnSaveCustomSetting()
        {
            var elementView = _outlookPanelViewModel?.elementView;
            var customSetting = elementView?.OnSaveCustomSetting();
            _log.Debug("OnSaveCustomSetting() _elementView={ElementView} customSettings={CustomSettings}", elementView, customSetting);
            return customSetting;
        }
    }
}
