/*
 * Backs a search box whose text can hold brace-delimited attribute tokens such as {name=value}.
 * Alongside the text it keeps the structured parameters behind those tokens, the search scope, the
 * sort field and direction, and the current folder URI and site type. Nearly all input arrives
 * through event-aggregator subscriptions made in the constructor: ribbon buttons, hierarchy
 * selection, the search-form lifecycle and link buttons. Each handler edits that shared state and
 * may call FireSearch. BuildSearchQuery turns the state into the SearchQuery used for searches,
 * search-as-you-type, favorites, recent searches and calendar links, and a query supplied by a
 * search form overrides everything typed.
 */
namespace cyroRel.Forms.Controls.Search
{
using Helper = cyroRel.Forms.Helper;
    #region Using Directives

    using cyroRel.API;
    using cyroRel.Common;
    using cyroRel.Common.WPF;
    using cyroRel.Common.WPF.CommonServices;
    using cyroRel.Forms.Controls.FavoriteSearchAdd;
    using cyroRel.Forms.Controls.SearchLinkButton;
    using cyroRel.Forms.Helpers;
    using cyroRel.Forms.Services;
    using cyroRel.Forms.Services.Events;
    using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
    using cyroRel.Resources;
    using cyroRel.SharedRibbon;
    using cyroRel.Utils;
    using Infragistics.Windows.Helpers;
    using Nornenia.Unify.Common;
    using Nornenia.Unify.Common.Search;
    using Prism.Events;
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;
    using System.Text.RegularExpressions;
    using FileSize = Nornenia.Unify.Common.Search.FileSize;
    using Localization = cyroRel.Resources.Localization;
    using RelativeDate = Nornenia.Unify.Common.Search.RelativeDate;

    #endregion Using Directives

    /// <summary>
    /// Implements IDataErrorInfo so that bindings can flag an invalid SearchText through the string
    /// indexer further down.
    /// </summary>
    public class SearchViewModel : ViewModelBase, IDataErrorInfo
    {
        private static readonly ILogger _log = Log.ForContext<SearchViewModel>();
        private bool _isReadOnly;

        private string _searchContext;
        private bool _searchContextEnabled;
        private string _searchText;
        private bool _isFavoriteSearch;
        private SearchBoxStates _state;
        private bool _hasSearched;
        private bool _isFocused;
        private SearchScope _selectedSearchScope;
        private string _searchSortByField;
        private bool _searchSortDescending;
        /// <summary>
        /// Debounce timer for search-as-you-type. Each qualifying SearchText change restarts it,
        /// and its Tick publishes one request and stops it. Only the last of several edits made
        /// within 250 ms therefore produces a request.
        /// </summary>
        private DispatcherTimer _SAYTDelay { get; }
        /// <summary>
        /// Folder and site context copied into every query that BuildSearchQuery creates. It is
        /// updated from hierarchy events, search forms, recent queries and UIStateService.
        /// </summary>
        private string _currentItemUri { get; set; }
        private HierarchySiteType _currentSiteType { get; set; }
        /// <summary>
        /// Parameter objects behind the {...} tokens in the text, matched to tokens by CommonName
        /// without regard to case. The SearchText setter drops entries whose token disappears, and
        /// BuildSearchQuery uses these objects instead of the ones parsed back from the text.
        /// </summary>
        private readonly List<SearchParam> _currentParameters;
        /// <summary>
        /// Set by SearchFormAfterLoad and cleared on SearchFormClose. While it is set,
        /// AddSearchParam forwards new parameters to the form, FireSearch takes AutoBrowseToItem
        /// from it, and ShowActiveSearchForm can reopen it.
        /// </summary>
        private SearchForm _currentSearchForm { get; set; }
        /// <summary>
        /// Query pushed from a search form. While it is not null, BuildSearchQuery returns it
        /// unchanged and ignores the typed text, scope and sorting.
        /// </summary>
        private SearchQuery _currentSearchFormQuery { get; set; }
        private ISearchQueryFormatter SearchQueryFormatter { get; }

        private Dictionary<SearchScope, SearchScopeHelper.SearchScopeItem> _searchContentList =
            new Dictionary<SearchScope, SearchScopeHelper.SearchScopeItem>();
        /// <summary>
        /// Captures the inside of a brace pair that contains '=' and no nested braces; the
        /// lookarounds leave the braces out of the match. In "report {A=B} x" the match is "A=B",
        /// and a pair such as "{AB}" yields nothing.
        /// </summary>
        public static System.Text.RegularExpressions.Regex AttributeRegex = new System.Text.RegularExpressions.Regex("(?<={).[^\\{\\}]*?=.[^\\{\\}]*?(?=})");
        public Dictionary<SearchScope, SearchScopeHelper.SearchScopeItem> SearchContentList
        {
            get
            {               
                // An empty dictionary counts as unset, so an empty dictionary assigned through the
                // setter is replaced by the helper's items on the next read.
                if (_searchContentList == null || _searchContentList.Count == 0)
                {
                    _searchContentList = SearchScopeHelper.SearchScopeItems;
                }
                return _searchContentList;
            }
            set
            {
                _searchContentList = value;
            }
        }

        private int _maxLength = 200;
        public SearchViewModel()
        {
            // Created once per instance. The Tick handler and FireSearch both stop it, so it never
            // keeps running after firing.
            _SAYTDelay = new DispatcherTimer();
            _SAYTDelay.Interval = TimeSpan.FromMilliseconds(250);
            _SAYTDelay.Tick += _typeAheadDelay_Tick;

            // The text starts empty rather than null, so the string calls made on it later begin
            // from a valid value.
            _searchText = string.Empty;
            _state = SearchBoxStates.Cleared;
            _searchContextEnabled = true;

            _currentParameters = new List<SearchParam>();

            #region
            // Prism's default Subscribe delivers each event on the publisher's thread. Several
            // handlers publish events that this same instance also handles, such as
            // SearchFormClose and SearchCloseRequestedEvent.
            _eventAggregator.GetEvent<SearchTimeFromToAddEvent>().Subscribe(SearchTimeFromToAddEventOccured);
            _eventAggregator.GetEvent<SearchFileSizeAddEvent>().Subscribe(SearchFileSizeAddEventOccured);
            _eventAggregator.GetEvent<SearchCreationTimeFromToAddEvent>().Subscribe(SearchCreationTimeFromToAddEventOccured);
            _eventAggregator.GetEvent<SearchResultTypeAddEvent>().Subscribe(SearchResultTypeAddEventOccured);
            _eventAggregator.GetEvent<SearchCategoryContextorAddEvent>().Subscribe(CategoryContextorAddEventOccured);
            _eventAggregator.GetEvent<SearchSortingChangeRequestEvent>().Subscribe(SetFieldForSortingOccured);
            _eventAggregator.GetEvent<RibbonToggleButtonClicked>().Subscribe(ToggleButtonClickedOccured);
            _eventAggregator.GetEvent<SearchCloseRequestedEvent>().Subscribe(SearchCloseRequestedOccured);
            _eventAggregator.GetEvent<SearchBoxFocusReceivedEvent>().Subscribe(SearchBoxFocusReceivedEventOccured);
            _eventAggregator.GetEvent<SearchBoxFillFromFormRequested>().Subscribe(SearchBoxFillFromFormRequestedOccured);
            _eventAggregator.GetEvent<SearchBoxFireSearchRequested>().Subscribe(SearchBoxFireSearchRequestedOccured);
            _eventAggregator.GetEvent<SearchBoxFireCreateCalendarLinkRequested>().Subscribe(SearchBoxFireCreateCalendarLinkOccured);
            _eventAggregator.GetEvent<SearchLinkButtonClickEvent>().Subscribe(SearchLinkButtonClickEventOccured);
            _eventAggregator.GetEvent<SearchFormRequestedEvent>().Subscribe(SearchFormRequestedEventOccured);
            _eventAggregator.GetEvent<SearchFormActiveChangedEvent>().Subscribe(SearchFormActiveChangedOccured);
            _eventAggregator.GetEvent<SearchFormAfterLoadEvent>().Subscribe(SearchFormAfterLoad);

            // The scope is routed through the property setter so that its cascade runs: scope
            // event, sorting list, context text, favorite flag and a possible re-search.
            _eventAggregator.GetEvent<SearchScopeChangeRequest>().Subscribe(newContext => { SelectedSearchScope = newContext; });
            _eventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Subscribe(NewItemUriSelected);
            _eventAggregator.GetEvent<SelectedHierarchySiteTypeChangedEvent>().Subscribe(HierarchySiteTypeChanged);

            _eventAggregator.GetEvent<SearchFormClose>().Subscribe(SearchFormCloseOccured);

            #endregion


            // Used by FindWebDavName to turn a folder item URI into the display text for Folder
            // scope.
            SearchQueryFormatter = new SearchQueryFormatter(_hierarchyProvider);
        }

        /// <summary>
        /// Site type only changes the context text for Site scope, so the context is refreshed
        /// without re-searching.
        /// </summary>
        private void HierarchySiteTypeChanged(HierarchySiteType siteType)
        {
            _currentSiteType = siteType;
            RefreshSearchContext();
        }

        /// <summary>
        /// A new folder changes the folder name shown, the sortable fields offered and the query
        /// itself, so all three are recomputed. The favorite flag is re-checked against the rebuilt
        /// query.
        /// </summary>
        private void NewItemUriSelected(SelectedHierarchyElementEventArg item)
        {
            _currentItemUri = item.Uri;
            RefreshSearchContext();
            RefreshSortingList();
            IsFavoriteSearch = _hierarchyProvider.FavoriteSearchesCache.IsFavoriteSearchTerm(BuildSearchQuery());
        }

        /// <summary>
        /// Both form fields are cleared first. That way, the BuildSearchQuery calls made by the
        /// SearchText setter and the later steps take the typed-text path. Location is restored
        /// from UIStateService because SearchFormAfterLoad may have replaced it with the form's own
        /// values.
        /// </summary>
        private void SearchFormCloseOccured(object o)
        {
            _currentSearchForm = null;
            _currentSearchFormQuery = null;

            _currentItemUri = UIStateService.Instance.SelectedHierarchyElementStringItemUri;
            _currentSiteType = UIStateService.Instance.SelectedHierarchySiteType;
            _currentParameters.Clear();
            IsFavoriteSearch = false;
            ResetSearchSortByField();
            SearchText = string.Empty;
            RefreshSearchContext();
            RefreshSortingList();
            IsReadOnly = false;
        }

        /// <summary>
        /// Adopts a loaded form's location, scope and sorting. The refreshes then run against those
        /// values.
        /// </summary>
        private void SearchFormAfterLoad(SearchForm searchForm)
        {
            _currentSearchForm = searchForm;
            _currentItemUri = searchForm.ItemURI;
            _currentSiteType = searchForm.SiteType;
            // Strips "Use" before parsing, so a value such as "UseAll" becomes All. A value that
            // does not parse falls back to Folder scope.
            if (!Enum.TryParse<SearchScope>(searchForm.SearchContextForm.Replace("Use", ""), out SearchScope newSearchContextAsEnum))
            {
                newSearchContextAsEnum = SearchScope.Folder;
            }
            SelectedSearchScope = newSearchContextAsEnum;
            SetSearchSortByField(searchForm.SortByField);
            SearchSortDescending = searchForm.SortDescending;
            RefreshSearchContext();
            RefreshSortingList();
        }

        /// <summary>
        /// Only activation has an effect here; the close handlers are what set IsReadOnly back to
        /// false.
        /// </summary>
        private void SearchFormActiveChangedOccured(bool newvalue)
        {
            if (newvalue)
            {
                IsReadOnly = true;
            }
        }

        /// <summary>
        /// Resets the typed search when a form is requested. _currentSearchForm and
        /// _currentSearchFormQuery are left as they are here.
        /// </summary>
        private void SearchFormRequestedEventOccured(SearchFormRequestedEventPayLoad obj)
        {
            _currentParameters.Clear();
            IsFavoriteSearch = false;
            SearchText = string.Empty;
            State = SearchBoxStates.Cleared;
        }

        private bool IsValidFolderItemUri(string itemUri)
        {
            return !string.IsNullOrEmpty(itemUri)
                && itemUri.StartsWith("nornenia-item://")
                && !itemUri.StartsWith("nornenia-item://hierarchy=0@sf=");
        }

        /// <summary>
        /// Picks the description shown while the box is empty. Folder scope gets the formatted
        /// folder name, All scope a fixed text, and Site scope a text per site type. Every other
        /// case returns an empty string, including an invalid URI, a null name and an unlisted site
        /// type.
        /// </summary>
        private async Task<string> CalculateSearchContextText()
        {
            switch (_selectedSearchScope)
            {
                case SearchScope.Folder:
                    if (IsValidFolderItemUri(_currentItemUri))
                    {
                        string scopeName = await FindWebDavName(_currentItemUri);
                        if (scopeName != null)
                        {
                            return scopeName;
                        }
                    }

                    break;

                case SearchScope.All:
                    return Localization.SearchFullText_Description_AllSitesAllFolders;

                case SearchScope.Site:
                    switch (_currentSiteType)
                    {
                        case HierarchySiteType.GlobalSites:
                            return Localization.SearchFullText_Description_InSiteAllFolders_GlobalSites;

                        case HierarchySiteType.MailBox:
                            return Localization.SearchFullText_Description_InSiteAllFolders_MailBox;

                        case HierarchySiteType.MySites:
                            return Localization.SearchFullText_Description_InSiteAllFolders_MySites;

                        case HierarchySiteType.RecycleBin:
                            return Localization.SearchFullText_Description_InSiteAllFolders_RecycleBin;

                        case HierarchySiteType.SharedSites:
                            return Localization.SearchFullText_Description_InSiteAllFolders_SharedSites;
                    }

                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Delegates to the formatter with its flag set to false and returns its text. A null
        /// result makes the Folder case fall back to an empty string.
        /// </summary>
        private async Task<string> FindWebDavName(string itemUri)
        {
            return await SearchQueryFormatter.FormatSearchInAndBeneathUI(itemUri, false);
        }

        private void SearchBoxFireSearchRequestedOccured(object obj)
        {
            FireSearch();
        }
        /// <summary>
        /// The event handler is synchronous, so the dialog-and-request flow is run to completion by
        /// blocking on it.
        /// </summary>
        private void SearchBoxFireCreateCalendarLinkOccured(Window owner)
        {
            AsyncHelpers.RunSync(async () => await CreateCalendarLinkAsync(owner));
        }

        /// <summary>
        /// Displays a form's query as text: its SearchText, then each parameter's view form, each
        /// preceded by a space. Storing the query first means BuildSearchQuery returns it verbatim
        /// until a form close clears it.
        /// </summary>
        private void SearchBoxFillFromFormRequestedOccured(SearchQuery query)
        {
            _currentSearchFormQuery = query;
            if (query != null)
            {
                string searchText = query.SearchText;
                if (query.Parameters != null)
                {
                    foreach (SearchParam sP in query.Parameters)
                    {
                        searchText = $"{searchText} {sP.GetCombinedForView()}";
                    }
                }
                // The no-trigger path is used so that filling from a form does not start
                // search-as-you-type, change State or prune _currentParameters.
                SetSearchTextWithoutTriggers(searchText);
            }
            else
            {
                SetSearchTextWithoutTriggers(string.Empty);
            }
        }

        /// <summary>
        /// Writes the field directly and raises the change notification itself, which skips the
        /// side effects of the SearchText setter. Only the favorite flag is recomputed.
        /// </summary>
        private void SetSearchTextWithoutTriggers(string newText)
        {
            _searchText = newText;
            Notify(nameof(SearchText));
            IsFavoriteSearch = _hierarchyProvider.FavoriteSearchesCache.IsFavoriteSearchTerm(BuildSearchQuery());
        }

        private void SearchBoxFocusReceivedEventOccured(object o)
        {
            IsFocused = true;
        }

        /// <summary>
        /// Closing the results resets the box to its empty, unfocused state at the folder currently
        /// selected in the UI. Setting SearchText to empty also clears _currentParameters through
        /// the setter.
        /// </summary>
        private void SearchCloseRequestedOccured(object obj)
        {
            _currentItemUri = UIStateService.Instance.SelectedHierarchyElementStringItemUri;
            IsReadOnly = false;
            State = SearchBoxStates.Cleared;
            IsFavoriteSearch = false;
            SearchText = string.Empty;
            IsFocused = false;
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // Read-only mode also disables the scope selector; SearchContextEnabled always
                // mirrors the inverse of this flag.
                if (SetProperty(ref _isReadOnly, value))
                {
                    SearchContextEnabled = !value;
                }
            }
        }

        /// <summary>
        /// Only the sorting-direction toggle is handled. A new search is fired only when a sort
        /// field is set, because BuildSearchQuery adds the direction only together with a field.
        /// </summary>
        private void ToggleButtonClickedOccured(RibbonToggleButtonStatePayLoad payload)
        {
            if (payload.Type is RibbonToogleButtonType.SortingDirection)
            {
                SearchSortDescending = payload.State;
                if (IsSearchSortByFieldSet())
                {
                    FireSearch();
                }
            }
        }

        private void SearchLinkButtonClickEventOccured(SearchLinkButtonClickEventPayload searchLink)
        {
            switch (searchLink.LinkMode)
            {
                case SearchLinkButtonMode.SearchQuery:
                    _eventAggregator.GetEvent<SearchFormClose>().Publish(null);//close the search form so that we can update the search box from the link button
                    // SearchFormCloseOccured clears text, parameters, sorting and the form query.
                    // The link's query is applied after that reset so that the reset does not wipe
                    // it.
                    SetRecentSearchQuery(searchLink.SearchQuery);
                    FireSearch();
                    break;

                case SearchLinkButtonMode.SearchForm:
                    _eventAggregator.GetEvent<SearchFormRequestedEvent>().Publish(new SearchFormRequestedEventPayLoad() { FormID = searchLink.FormId });
                    break;
            }
        }

        /// <summary>
        /// Restores a stored query into the box. Site type and URI are assigned directly before
        /// Scope so that the scope setter's cascade already sees them. The steps after that rebuild
        /// the sort field, the text tokens and the parameter list.
        /// </summary>
        private void SetRecentSearchQuery(SearchQuery sQuery)
        {
            _currentSiteType = sQuery.SiteType;
            _currentItemUri = sQuery.CurrentItemUri;
            SelectedSearchScope = sQuery.Scope;
            SearchText = sQuery.SearchText ?? string.Empty;
            if (sQuery.Sorting != null && sQuery.Sorting.Count > 0)
            {
                // Each sort entry overwrites the previous one, so when there are several, the last
                // entry wins.
                foreach (SearchSort sS in sQuery.Sorting)
                {
                    SetSearchSortByField(sS.CommonName, sS.FieldType);
                    SearchSortDescending = sS.Direction == ListSortDirection.Descending;
                }
            }
            else
            {
                ResetSearchSortByField();
            }
            _currentParameters.Clear();
            if (sQuery.Parameters != null && sQuery.Parameters.Count > 0)
            {
                foreach (SearchParam sP in sQuery.Parameters)
                {
                    // The parameter is stored before SearchText changes. The setter drops stored
                    // parameters that have no matching token, and by then the new token is already
                    // in the text.
                    _currentParameters.Add(sP);
                    string text = _searchText.Trim();
                    text = string.IsNullOrEmpty(text) ? text : text + " ";
                    SearchText = text + sP.GetCombinedForView();
                }
            }
            RefreshSearchContext();
            RefreshSortingList();
            IsFavoriteSearch = _hierarchyProvider.FavoriteSearchesCache.IsFavoriteSearchTerm(BuildSearchQuery());
        }

        /// <summary>
        /// An empty string maps to NotSet; any other value is parsed without regard to case. A name
        /// with no matching RelativeDate member makes Enum.Parse throw an ArgumentException.
        /// </summary>
        private RelativeDate GetRelativeDateFromString(string relativeDateS)
        {
            if (string.IsNullOrEmpty(relativeDateS))
            {
                return RelativeDate.NotSet;
            }

            return (RelativeDate)Enum.Parse(typeof(RelativeDate), relativeDateS, true);
        }

        private void SearchCreationTimeFromToAddEventOccured(RibbonButtonType buttonType)
        {
            // The button's enum name with its prefix removed is used as the RelativeDate name. A
            // name that leaves NotSet adds nothing and fires no search.
            string relativeDate = buttonType.ToString().Replace("CreationTimeFromTo_", "");
            RelativeDate rD = GetRelativeDateFromString(relativeDate);
            if (rD != RelativeDate.NotSet)
            {
                AddSearchParam(SearchParam.CreateCreatedAtParam(rD));

                FireSearch();
            }
        }
        /// <summary>
        /// Returns the parameters for each token, in the order they appear in the text. Null or
        /// whitespace text gives an empty list, and tokens that SearchParam cannot parse are
        /// skipped.
        /// </summary>
        private List<SearchParam> GetAllSearchParams(string text)
        {
            List<SearchParam> sPList = new();

            if (string.IsNullOrWhiteSpace(text))
            {
                return sPList;
            }

            MatchCollection matches = AttributeRegex.Matches(text);

            foreach (Match match in matches)
            {
                SearchParam sP = SearchParam.ParseFromCombined(match.Value);
                if (sP != null)
                {
                    sPList.Add(sP);
                }
            }

            return sPList;
        }
        private void SearchTimeFromToAddEventOccured(RibbonButtonType buttonType)
        {
            // The same pattern as the creation-time handler, but it builds a modified-at
            // parameter.
            string relativeDate = buttonType.ToString().Replace("TimeFromTo_", "");
            RelativeDate rD = GetRelativeDateFromString(relativeDate);
            if (rD != RelativeDate.NotSet)
            {
                AddSearchParam(SearchParam.CreateModifiedAtParam(rD));
                FireSearch();
            }
        }

        private void SearchResultTypeAddEventOccured(RibbonButtonType buttonType)
        {
            // Only the Files and Folders buttons map to an item type; any other button leaves
            // Unknown and does nothing.
            var resultType = ItemType.Unknown;
            switch (buttonType)
            {
                case RibbonButtonType.ResultType_Files:
                    resultType = ItemType.Document;
                    break;

                case RibbonButtonType.ResultType_Folders:
                    resultType = ItemType.Folder;
                    break;
            }
            if (resultType != ItemType.Unknown)
            {
                AddSearchParam(SearchParam.CreateItemTypeParam(resultType));
                FireSearch();
            }
        }

        private void SearchFileSizeAddEventOccured(RibbonButtonType buttonType)
        {
            // Both known prefixes are stripped before the remainder is parsed as a FileSize name,
            // without regard to case. An empty remainder returns early, and a name that is not a
            // member makes Enum.Parse throw.
            var fileSize = buttonType.ToString().Replace("Ribbon_Filesize_Button_", "").Replace("FileSize_", "");

            if (string.IsNullOrEmpty(fileSize))
            {
                return;
            }
            FileSize fS = (FileSize)Enum.Parse(typeof(FileSize), fileSize, true);
            if (fS != FileSize.NotSet)
            {
                AddSearchParam(SearchParam.CreateFileSizeParam(fS));
                FireSearch();
            }
        }

        /// <summary>
        /// Adds a parameter in one of three ways. When a search form is open or loaded, it is
        /// forwarded to the form. When a token with the same CommonName is already in the text,
        /// that token is replaced. Otherwise the token is appended. Null is ignored.
        /// </summary>
        private void AddSearchParam(SearchParam param)
        {
            if (param is null)
            {
                return;
            }

            if (UIStateService.Instance.SearchFormActive || _currentSearchForm != null)//if used from search form update the search form
            {
                _eventAggregator.GetEvent<SearchFormAddAttribute>().Publish(new List<SearchParam>() { param });
                return;
            }

            // Replacement keeps one token per CommonName. The old token's view text is swapped for
            // the new one everywhere in the text, and the stored object is swapped to match.
            SearchParam existingParam = GetAllSearchParams(_searchText).FirstOrDefault(sP => string.Equals(sP.CommonName, param.CommonName, StringComparison.InvariantCultureIgnoreCase));
            if (existingParam != null)
            {
                _currentParameters.RemoveAll(sP => string.Equals(sP.CommonName, param.CommonName, StringComparison.InvariantCultureIgnoreCase));
                _currentParameters.Add(param);
                SearchText = SearchText.Replace(existingParam.GetCombinedForView(), param.GetCombinedForView());
                return;
            }

            _currentParameters.Add(param);
            // Appends with a single separating space, or with no space when the trimmed text is
            // empty. For example, "report " becomes "report" followed by a space and the token's
            // view text.
            string text = _searchText?.Trim();

            text = string.IsNullOrEmpty(text) ? text : text + " ";

            SearchText = text + param.GetCombinedForView();
        }

        /// <summary>
        /// Category parameters from the contextor go through the same add rules and then search
        /// immediately.
        /// </summary>
        private void CategoryContextorAddEventOccured(SearchParam param)
        {
            AddSearchParam(param);

            FireSearch();
        }

        /// <summary>
        /// The incoming value is already in "name=type" form, or a bare name, as SearchSortByField
        /// expects.
        /// </summary>
        private void SetFieldForSortingOccured(string fieldNameAndType)
        {
            SetSearchSortByField(fieldNameAndType);

            FireSearch();
        }

        /// <summary>
        /// The text argument is not read. Tokens are built from the current _searchText, and each
        /// token uses the stored parameter with the same CommonName when one exists. This is the
        /// same merge that BuildSearchQuery performs.
        /// </summary>
        public Func<string, List<TokenViewModel>> TokenMatcher
        {
            get
            {
                return (text) =>
                {
                    List<TokenViewModel> tokens = new();
                    List<SearchParam> allSearchParams = GetAllSearchParams(_searchText);
                    List<SearchParam> combinedParams = new();
                    foreach (SearchParam param in allSearchParams)
                    {
                        SearchParam storedParam = _currentParameters.FirstOrDefault(sP => string.Equals(sP.CommonName, param.CommonName, StringComparison.InvariantCultureIgnoreCase));
                        if (storedParam != null)
                        {
                            combinedParams.Add(storedParam);
                        }
                        else
                        {
                            combinedParams.Add(param);
                        }
                    }
                    tokens.AddRange(
                            TokenViewModel.FromSearchParameters(
                                combinedParams
                            )
                        );

                    return tokens;
                };
            }
        }

        /// <summary>
        /// Defaults to 200 characters.
        /// </summary>
        public int MaxLength
        {
            get
            {
                return _maxLength;
            }
            set
            {
                SetProperty(ref _maxLength, value);
            }
        }

        /// <summary>
        /// Only updated while the search text is empty; see RefreshSearchContext.
        /// </summary>
        public string SearchContext
        {
            get
            {
                return _searchContext;
            }
            set
            {
                SetProperty(ref _searchContext, value);
            }
        }

        public bool SearchContextEnabled
        {
            get
            {
                return _searchContextEnabled;
            }
            set
            {
                SetProperty(ref _searchContextEnabled, value);
            }
        }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            // The setter does nothing when the value is unchanged. Otherwise it may start
            // search-as-you-type, keeps _currentParameters in step with the tokens in the text,
            // and re-checks the favorite flag.
            set
            {
                if (!SetProperty(ref _searchText, value))
                {
                    return;
                }
                if (CanExecuteSAYT(_searchText))
                {
                    // Stopping and restarting makes the 250 ms wait count from the most recent
                    // keystroke.
                    if (_SAYTDelay.IsEnabled)
                    {
                        _SAYTDelay.Stop();
                    }
                    _SAYTDelay.Start();

                    State = SearchBoxStates.SearchAsYouType;
                }

                // This runs after the search-as-you-type check, so empty text always ends in the
                // Cleared state.
                if (string.IsNullOrEmpty(_searchText))
                {
                    _currentParameters.Clear();
                    State = SearchBoxStates.Cleared;
                }
                else
                {
                    // Drops stored parameters whose CommonName no longer appears as a token. For
                    // example, with A and B stored and only an A token left in the text, B is
                    // removed. The loop walks over a copy because it removes from the list.
                    if (_searchText.Contains('{') && _searchText.Contains('}'))
                    {
                        var sPList = GetAllSearchParams(_searchText);

                        foreach (SearchParam param in _currentParameters.ToList())
                        {
                            if (!sPList.Any(p => string.Equals(p.CommonName, param.CommonName, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                _currentParameters.Remove(param);
                            }
                        }
                    }
                    else
                    {
                        // Text without a brace pair cannot hold tokens, so every stored parameter
                        // is dropped.
                        _currentParameters.Clear();
                    }
                }

                IsFavoriteSearch = _hierarchyProvider.FavoriteSearchesCache.IsFavoriteSearchTerm(BuildSearchQuery());
            }
        }

        /// <summary>
        /// Requires at least two non-blank characters after trimming: "ab" qualifies, while " a "
        /// and whitespace do not.
        /// </summary>
        private bool CanExecuteSAYT(string searchText)
        {
            if (string.IsNullOrWhiteSpace(searchText))
            {
                return false;
            }
            if (searchText.Trim().Length <= 1)
            {
                return false;
            }

            return true;
        }

        public bool IsFavoriteSearch
        {
            get
            {
                return _isFavoriteSearch;
            }
            set
            {
                SetProperty(ref _isFavoriteSearch, value);
            }
        }

        public enum SearchBoxStates { SearchAsYouType, Cleared, SearchFired }

        /// <summary>
        /// HasSearched is true only in the SearchFired state. The field is assigned without a
        /// change check, so each assignment re-evaluates HasSearched.
        /// </summary>
        public SearchBoxStates State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                switch (_state)
                {
                    case SearchBoxStates.SearchAsYouType:
                        HasSearched = false;
                        break;
                    case SearchBoxStates.Cleared:
                        HasSearched = false;
                        break;
                    case SearchBoxStates.SearchFired:
                        HasSearched = true;
                        break;
                }
            }
        }

        public bool HasSearched
        {
            get
            {
                return _hasSearched;
            }
            set
            {
                SetProperty(ref _hasSearched, value);
            }
        }

        public bool IsFocused
        {
            get
            {
                return _isFocused;
            }
            set
            {
                // Gaining focus is announced through SearchBoxFocusReceivedEvent, which this
                // instance also subscribes to; losing focus publishes nothing.
                if (SetProperty(ref _isFocused, value) && value)
                {
                    _eventAggregator.GetEvent<SearchBoxFocusReceivedEvent>().Publish(null);
                }
            }
        }

        /// <summary>
        /// Computes the context text on a thread-pool task and assigns it through the dispatcher.
        /// Callers return before SearchContext changes, and nothing is updated while the box holds
        /// text.
        /// </summary>
        private void RefreshSearchContext()
        {
            Task.Run(async () =>
            {
                if (string.IsNullOrEmpty(_searchText))
                {
                    string newSearchContext = await CalculateSearchContextText();
                    Helper.CurrentDispatcher
                        .Invoke(() => SearchContext = newSearchContext);
                }
            });
        }

        public SearchScope SelectedSearchScope
        {
            get
            {
                return _selectedSearchScope;
            }
            set
            {
                // A real scope change publishes SearchScopeChanged and refreshes the sorting list,
                // context text and favorite flag. It re-runs the search only if the last action
                // was a fired search.
                if (SetProperty(ref _selectedSearchScope, value))
                {
                    _eventAggregator.GetEvent<SearchScopeChanged>().Publish(_selectedSearchScope);
                    RefreshSortingList();
                    RefreshSearchContext();
                    IsFavoriteSearch = _hierarchyProvider.FavoriteSearchesCache.IsFavoriteSearchTerm(BuildSearchQuery());
                    if (State == SearchBoxStates.SearchFired)
                    {
                        FireSearch();
                    }
                }
            }
        }
        /// <summary>
        /// Publishes the field names available for sorting, or null when the setting cannot be read
        /// or is empty. The read is done synchronously on the calling thread.
        /// </summary>
        private void RefreshSortingList()
        {
            if (_selectedSearchScope == SearchScope.All)
            {
                // All scope reads the setting with no item URI, so it is not tied to any folder.
                var taskResult = AsyncHelpers.RunSync(() => _hierarchyProvider.Setting_GetValueAsync(SettingsName.SearchViewFields, 0, 0, 0, itemUri: null));

                if (taskResult.IsFailure || string.IsNullOrEmpty(taskResult.Result))
                {
                    _eventAggregator.GetEvent<SearchSortingListChanged>().Publish(null);
                    return;
                }

                var fields = taskResult.Result.ExtractFromCommaSeparated();

                _eventAggregator.GetEvent<SearchSortingListChanged>().Publish(fields);

                return;
            };

            // This check uses the site type from UIStateService rather than _currentSiteType.
            // Mailbox fields are formatted as "CommonName=Type", the same form that
            // SearchSortByField parses.
            if (UIStateService.Instance.SelectedHierarchySiteType is HierarchySiteType.MailBox)
            {
                var fields = new List<string>();

                foreach (var field in MailFieldViewSettings.GetDefaultMailViewSettings())
                {
                    fields.Add($"{field.CommonName}={MailFieldViewSettings.Type(field.Field)}");
                }

                _eventAggregator.GetEvent<SearchSortingListChanged>().Publish(fields);

                return;
            }

            // Every other case reads the setting for the current folder URI.
            var taskResult2 = AsyncHelpers.RunSync(() => _hierarchyProvider.Setting_GetValueAsync(SettingsName.SearchViewFields, 0, 0, 0, itemUri: _currentItemUri));
            if (taskResult2.IsFailure || string.IsNullOrEmpty(taskResult2.Result))
            {
                _eventAggregator.GetEvent<SearchSortingListChanged>().Publish(null);
                return;
            }

            _eventAggregator.GetEvent<SearchSortingListChanged>().Publish(taskResult2.Result.ExtractFromCommaSeparated());
        }


        public void ResetSearchSortByField()
        {
            SearchSortByField = null;
        }

        /// <summary>
        /// A null field means no sorting, and BuildSearchQuery then adds no SearchSort.
        /// </summary>
        public bool IsSearchSortByFieldSet()
        {
            return SearchSortByField != null;
        }

        public void SetSearchSortByField(string fieldNameAndType)
        {
            SearchSortByField = fieldNameAndType;
        }

        /// <summary>
        /// '=' separates the name from the type, so a name that contains it is rejected. String
        /// fields are stored as the bare name ("Title"), while any other type becomes "Title="
        /// followed by the type name.
        /// </summary>
        public void SetSearchSortByField(string fieldName, TypeEnum fieldType)
        {
            if (fieldName?.Contains("=") == true)
            {
                throw new ArgumentException("fieldName cannot contain '='", nameof(fieldName));
            }

            SearchSortByField = fieldType == TypeEnum.String ? fieldName : $"{fieldName}={fieldType}";
        }

        public string SearchSortByField
        {
            get => _searchSortByField;
            private set
            {
                // Only on a real change is the value split into the common name and type that
                // BuildSearchQuery reads.
                if (SetProperty(ref _searchSortByField, value))
                {
                    var (name, type) = value.ExtractNameAndType();

                    SearchSortByFieldCommonName = name;
                    SearchSortByFieldType = type;
                }
            }
        }

        public string SearchSortByFieldCommonName { get; private set; }

        public TypeEnum SearchSortByFieldType { get; private set; }

        public bool SearchSortDescending
        {
            get
            {
                return _searchSortDescending;
            }
            set
            {
                // The ribbon toggle is updated on every assignment, even when the value is
                // unchanged.
                SetProperty(ref _searchSortDescending, value);
                MainViewModel.SharedRibbon.ToggleButton(RibbonToogleButtonType.SortingDirection, value);
            }
        }

        /// <summary>
        /// Each of these command getters returns a new DelegateCommand instance on every read.
        /// </summary>
        public DelegateCommand TextBoxSearchCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    FireSearch();
                });
            }
        }

        public DelegateCommand FocusCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    IsFocused = true;
                });
            }
        }

        public DelegateCommand LostFocusCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    IsFocused = false;
                }
                );
            }
        }

        public DelegateCommand ClickCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    ClickExecute();
                });
            }
        }

        /// <summary>
        /// Reopens the loaded form, pre-filled, when it is not currently shown. ClickExecute calls
        /// this only while a form query is set, so BuildSearchQuery returns that form query as the
        /// pre-fill.
        /// </summary>
        private void ShowActiveSearchForm(SearchQuery currentQuery)
        {
            //if we do not have the search form displayed and current query uses an active search form
            //show the query using the search form
            if (!UIStateService.Instance.SearchFormActive
                && _currentSearchForm is object)
            {
                SearchFormRequestedEventPayLoad payload = new()
                {
                    FormID = _currentSearchForm.ID,
                    PreFill = BuildSearchQuery()
                };
                _log.Information($"{nameof(ShowActiveSearchForm)} publishing {nameof(SearchFormRequestedEvent)}");
                _eventAggregator.GetEvent<SearchFormRequestedEvent>().Publish(payload);
            }
        }

        //Clicking the icon of the search box must not change the search box,
        //so check whether the cursor is on the icon before anything that could cause a search

        private void ClickExecute()
        {
            // A click on the icon is left to IconCommand. Any other click either reopens the form,
            // announces focus when the box is empty, or requests search-as-you-type for the
            // current text.
            if (!_isMouseOverIcon)
            {
                SearchQuery currentQuery = BuildSearchQuery();
                if (currentQuery is object && _currentSearchFormQuery is object)
                {
                    ShowActiveSearchForm(currentQuery);
                }
                else if (string.IsNullOrEmpty(SearchText))
                {
                    _log.Information($"{nameof(ClickExecute)} publishing {nameof(SearchBoxFocusReceivedEvent)}");
                    _eventAggregator.GetEvent<SearchBoxFocusReceivedEvent>().Publish(currentQuery);
                }
                else
                {
                    _log.Information($"{nameof(ClickExecute)} publishing {nameof(SearchSAYTRequestedEvent)}");
                    _eventAggregator.GetEvent<SearchSAYTRequestedEvent>().Publish(currentQuery);
                }
                // Every non-icon click leaves the box in the SearchAsYouType state, which makes
                // HasSearched false.
                State = SearchBoxStates.SearchAsYouType;
            }
        }

        /// <summary>
        /// Tracks the pointer over the icon; it is set and cleared by the two commands below.
        /// </summary>
        private bool _isMouseOverIcon = false;

        public DelegateCommand MouseEnterIconCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    _isMouseOverIcon = true;
                });
            }
        }

        public DelegateCommand MouseLeaveIconCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    _isMouseOverIcon = false;
                });
            }
        }
        public DelegateCommand IconCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    IconExecute();
                });
            }
        }

        /// <summary>
        /// The icon toggles the box: after a search it clears and asks for the results to close,
        /// which SearchCloseRequestedOccured also handles here. Otherwise it fires a search.
        /// </summary>
        private void IconExecute()
        {
            if (HasSearched)
            {
                State = SearchBoxStates.Cleared;
                _eventAggregator.GetEvent<SearchCloseRequestedEvent>().Publish(null);
            }
            else
            {
                FireSearch();
            }
        }

        public DelegateCommand FavoriteCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    FavoriteExecute();
                });
            }
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any compile-time use fails, while the member
        /// still satisfies IDataErrorInfo.
        /// </summary>
        [Obsolete("Not used in WPF!", true)]
        public string Error
        {
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                // An empty string means no error. Only SearchText is validated.
                string result = string.Empty;

                if (columnName == nameof(SearchText) && !SearchText.IsValidSearchText())
                {
                    result = Localization.Search_NotValid;
                }

                return result;
            }
        }

        /// <summary>
        /// Removes the current query from favorites directly. Adding goes through a dialog, and the
        /// flag is then re-read from the cache rather than assumed.
        /// </summary>
        private void FavoriteExecute()
        {
            if (IsFavoriteSearch) //remove fav
            {
                _hierarchyProvider.FavoriteSearchesCache.RemoveSearchTerm(BuildSearchQuery());
                IsFavoriteSearch = false;
            }
            else //add fav
            {
                FavoriteSearchAddWindow favWindow = new(BuildSearchQuery());

                // Gives the dialog an owner window before it is shown modally.
                cyroRel.Forms.Helper.SetWindowOwner(favWindow);

                if (favWindow.ShowDialog().GetValueOrDefault())
                {
                    IsFavoriteSearch = _hierarchyProvider.FavoriteSearchesCache.IsFavoriteSearchTerm(BuildSearchQuery());
                }
            }
        }

        /// <summary>
        /// Does nothing for invalid text. Otherwise it cancels pending search-as-you-type,
        /// publishes the query, records it as a recent search and marks the state as fired.
        /// </summary>
        private void FireSearch()
        {
            if (!SearchText.IsValidSearchText())
            {
                return;
            }
            // Stopping the timer keeps a pending search-as-you-type request from following the
            // fired search.
            if (_SAYTDelay.IsEnabled)
            {
                _SAYTDelay.Stop();
            }

            SearchQuery query = this.BuildSearchQuery();

            SearchResultRequestedEventPayload payload = new()
            {
                SearchQuery = query,
                AutoBrowseToItem = _currentSearchForm is object ? _currentSearchForm.AutoBrowseToItem : false
            };

            _eventAggregator.GetEvent<SearchResultRequestedEvent>().Publish(payload);
            // The recent-search entry is the JSON form of the same query that was published.
            _hierarchyProvider.RecentSearchesCache.AddSearchTerm(SerializationHelper.ToJSONSearchQuery(query));
            State = SearchBoxStates.SearchFired;
        }

        /// <summary>
        /// Asks the user to pick a result common name for the current query, requests a calendar
        /// URI for it, copies the URI to the clipboard and reports the outcome. A cancelled dialog
        /// does nothing.
        /// </summary>
        private async Task CreateCalendarLinkAsync(Window owner)
        {
            try
            {
                SearchQuery searchQuery = BuildSearchQuery();

                var dlg = new SearchResultCommonNameSelectorWindow(new SearchResultCommonNameSelectorArguments(new FormFieldsFetcher(HierarchyProviderService.Instance.HierarchyProvider, _log), searchQuery.SiteType, searchQuery.CurrentItemUri, searchQuery.Scope)) { Owner = owner };


                if (dlg.ShowDialog() ?? false)
                {
                    string commonName = dlg.SearchCommonName;
                    // The request uses the built query with reminders excluded and form id 0.
                    var prooviderResult =
                        await _hierarchyProvider.Reminder_GetAsCalendarAsync(
                            includeReminders: false,
                            searchformId: 0,
                            searchCommonName: commonName,
                            searchFields: null,
                            searchQuery: searchQuery);
                    if (prooviderResult.IsSuccess)
                    {
                        string remindersCalendarUri = prooviderResult.Result;

                        _log.Information("Using Search-Calendar URL: {RemindersCalendarUri} for user {CurrentUser}", remindersCalendarUri, _hierarchyProvider.GetCurrentUserNameOrIdForLogging());
                        // The clipboard call's result is discarded, and the info message is shown
                        // either way.
                        _ = ClipboardHelper.SetText(remindersCalendarUri);
                        CommonService.MessageBoxHelper.ShowInfo(
                            owner: owner,
                            message: cyroRel.Resources.Localization.SearchResultCommonNameSelector_CalendarCopied);
                    }
                    else
                    {
                        CommonService.MessageBoxHelper.ShowFailure(
                            owner: owner,
                            message: cyroRel.Resources.Localization.SearchResultCommonNameSelector_CalendarFailed + Environment.NewLine + Environment.NewLine + prooviderResult.Exception.Message);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        private void _typeAheadDelay_Tick(object sender, EventArgs e)
        {
            (sender as DispatcherTimer).Stop();
            _log.Information($"{nameof(_typeAheadDelay_Tick)} publishing {nameof(SearchSAYTRequestedEvent)}");
            _eventAggregator.GetEvent<SearchSAYTRequestedEvent>().Publish(BuildSearchQuery());
        }

        /// <summary>
        /// Returns null when no search form is loaded.
        /// </summary>
        public string CurrentSearchFormHeader()
        {
            return _currentSearchForm?.Header;
        }

        /// <summary>
        /// A form query takes precedence over everything else. Otherwise the query is built from
        /// the location, the scope, the parameters behind the tokens in the text (preferring stored
        /// objects by CommonName) and an optional sort.
        /// </summary>
        public SearchQuery BuildSearchQuery()
        {
            if (_currentSearchFormQuery is object)
            {
                return _currentSearchFormQuery;
            }

            List<SearchParam> allSearchParams = GetAllSearchParams(_searchText);
            List<SearchParam> combinedParams = new();
            foreach (SearchParam param in allSearchParams)
            {
                SearchParam storedParam = _currentParameters.FirstOrDefault(sP => string.Equals(sP.CommonName, param.CommonName, StringComparison.InvariantCultureIgnoreCase));
                if (storedParam != null)
                {
                    combinedParams.Add(storedParam);
                }
                else
                {
                    combinedParams.Add(param);
                }
            }

            SearchQuery searchQuery = new()
            {
                CurrentItemUri = _currentItemUri,
                Parameters = combinedParams,
                Scope = _selectedSearchScope,
                SearchText = _searchText.RemoveSearchTokens(),
                SiteType = _currentSiteType
            };
            // A SearchSort is added only when a sort field is set, with its direction taken from
            // SearchSortDescending; the list is created on demand.
            if (IsSearchSortByFieldSet())
            {
                if (searchQuery.Sorting is null)
                {
                    searchQuery.Sorting = new List<SearchSort>();
                }

                searchQuery.Sorting.Add(new SearchSort()
                {
                    CommonName = SearchSortByFieldCommonName,
                    FieldType = SearchSortByFieldType,
                    Direction = SearchSortDescending ? ListSortDirection.Descending : ListSortDirection.Ascending,
                    NodeType = SearchNodeType.Item
                });
            }

            return searchQuery;
        }
    }
}
