/*
 * Shows paged full-text search results. Search requests from the event aggregator are queued and
 * read by one background loop, which reads the page size from server settings, builds a
 * scope-and-sort description and loads page 0. In list layout each page is fetched from the
 * hierarchy provider, appended to an in-memory page cache and turned into element or document
 * visuals. Document visuals share a per-page preview cache, and its selection changes are mapped
 * back to list positions for highlighting and scrolling. A single-slot semaphore keeps queued
 * searches and paging-button loads from running at the same time, since both rewrite the query,
 * the cache and the shown list. In grid layout the query is passed to a separate document-list
 * view model instead.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.FTDocList;
using cyroRel.Forms.Controls.FullTextResult;
using cyroRel.Forms.Controls.Preview;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Helpers;
using cyroRel.Forms.Services.Settings;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Forms.Controls.SearchResultPagingFullText
{
    public class SearchResultFullTextViewModel : ViewModelBase, IDisposable
    {
        #region Fields

        private static readonly ILogger _log = Log.ForContext<SearchResultFullTextViewModel>();

        /// <summary>
        /// One slot, so a queued search and a page change from the paging buttons never run at
        /// once; both write _query.Page, pagesCache and AsyncSearchResults.
        /// </summary>
        private SemaphoreSlim semaphore { get; } = new SemaphoreSlim(1);
        
        private string _searchTerm;
        private IList<OneSearchResultVisual> _asyncSearchResults;
        private bool _isGridLayout;
        private FTDocListViewModel _fTDocListDC;

        private int _totalCount;
        private int _currentPageNumber;
        private bool _hasError;
        private cyroRelStatus _cyroRelStatus;
        private string _currentNumber;
        private string _searchContext;
        private Layout _layout = Layout.Detail;
        private bool _isLoading = true;
        private bool disposedValue;

        /// <summary>
        /// Preview-cache index of the document currently marked as selected; -1 means none, so
        /// there is nothing to unmark on the next change.
        /// </summary>
        private int _oldCurrentIndex = -1;
        #endregion Fields

        #region Properties

        private SettingsProvider _settingsProvider { get; set; }

        /// <summary>
        /// The default of 20 is replaced by the server setting on each new search. It also sets the
        /// length of _docIndexMapping.
        /// </summary>
        private int _pageSize { get; set; } = 20;

        /// <summary>
        /// Page i sits at list position i only because pages are appended as they are first loaded
        /// and navigation moves one page at a time from page 0; each new search replaces the list.
        /// </summary>
        private List<List<SearchResultItem>> pagesCache { get; set; }

        /// <summary>
        /// Filled from the event subscription on a background thread and drained by
        /// SearchRequestsThread.
        /// </summary>
        private BlockingCollection<SearchResultRequestedEventPayload> searchRequests { get; }

        private int _totalPages { get; set; }

        /// <summary>
        /// Maps a document's position among the document results alone to its position in
        /// AsyncSearchResults, which also holds element results.
        /// </summary>
        private int[] _docIndexMapping { get; set; }

        private bool _autoBrowseToItem { get; set; } /*Provide functionality to browse to an item when one if found if passed throgh search*/

        private ISearchQueryFormatter SearchQueryFormatter { get; }

        public SearchQuery _query { get; set; }

        public string SearchTerm
        {
            get => _searchTerm;
            set => SetProperty(ref _searchTerm, value);
        }

        public IList<OneSearchResultVisual> AsyncSearchResults
        {
            get => _asyncSearchResults;
            set => SetProperty(ref _asyncSearchResults, value);
        }

        public event EventHandler ResultCompleted;

        private void RaiseResultCompleted()
        {
            ResultCompleted?.Invoke(this, new EventArgs());
        }

        public Layout Layout
        {
            get => _layout;
            set
            {
                if (SetProperty(ref _layout, value))
                {
                    // Switching to grid creates or updates FTDocListDC through the IsGridLayout
                    // setter.
                    IsGridLayout = _layout == Layout.Grid;

                    // A search run while the grid was shown builds no list visuals and leaves an
                    // empty page cache, so returning to list layout loads page 0.
                    if (!IsGridLayout && _query != null)
                    {
                        Task.Run(() => SetVisuals(0));

                    }
                }
            }
        }

        public bool IsGridLayout
        {
            get => _isGridLayout;
            set
            {
                if (SetProperty(ref _isGridLayout, value))
                {
                    if (value)
                    {
                        // FTDocListDC is created the first time grid is chosen; later switches
                        // only pass the current query, which is null before any search.
                        if (_fTDocListDC == null)
                        {
                            FTDocListDC = new FTDocListViewModel(this, _query);
                        }
                        else
                        {
                            FTDocListDC.CurrentSearchQuery = _query;
                        }
                    }
                }
            }
        }


        public FTDocListViewModel FTDocListDC
        {
            get => _fTDocListDC;
            set => SetProperty(ref _fTDocListDC, value);
        }


        public int TotalCount
        {
            get => _totalCount;
            set
            {
                SetProperty(ref _totalCount, value);
            }
        }

        public int CurrentPageNumber
        {
            get => _currentPageNumber;
            set
            {
                SetProperty(ref _currentPageNumber, value);
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                SetProperty(ref _isLoading, value);
            }
        }

        public bool HasError
        {
            get => _hasError;
            set
            {
                SetProperty(ref _hasError, value);
            }
        }

        public cyroRelStatus CyroRelStatus
        {
            get => _cyroRelStatus;
            set => SetProperty(ref _cyroRelStatus, value);
        }

        public string CurrentNumber
        {
            get => _currentNumber;
            set => SetProperty(ref _currentNumber, value);
        }

        public string SearchContext
        {
            get => _searchContext;
            set => SetProperty(ref _searchContext, value);
        }

        public Visibility PrevPageVisibility => (CurrentPageNumber <= 0) ? Visibility.Hidden : Visibility.Visible;

        /// <summary>
        /// Example: TotalCount 45 at 20 per page gives 3 pages, so the button hides on
        /// CurrentPageNumber 2. Independently, it hides once the next page would start at offset
        /// 10000, which is page 499 at 20 per page.
        /// </summary>
        public Visibility NextPageVisibility => (((CurrentPageNumber + 1) >= _totalPages) || ((CurrentPageNumber + 1) * _pageSize) >= 10000) ?
            Visibility.Hidden : Visibility.Visible;


        public string SearchInAllSitesText => Localization.SearchResultFullText_Description_AllSitesAllFolders;

        public string SearchInAllFoldersText
        {
            get
            {
                if (_query == null || string.IsNullOrEmpty(_query.CurrentItemUri))
                    return string.Empty;

                // Looks up the site holding the query's current item in the synchronously loaded
                // site list; an unknown item or site type gives an empty text.
                SiteItem siteItem = _hierarchyProvider.GetSiteItemsSync().ByItemUri(_query.CurrentItemUri);
                if (siteItem == null)
                    return string.Empty;

                switch (siteItem.SiteType)
                {
                    case HierarchySiteType.Local:
                        return Localization.SearchResultFullText_Description_InSiteAllFolders_GlobalSites;

                    case HierarchySiteType.MailBox:
                        return Localization.SearchResultFullText_Description_InSiteAllFolders_MailBox;

                    case HierarchySiteType.MySites:
                        return Localization.SearchResultFullText_Description_InSiteAllFolders_MySites;

                    case HierarchySiteType.RecycleBin:
                        return Localization.SearchResultFullText_Description_InSiteAllFolders_RecycleBin;

                    case HierarchySiteType.SharedSites:
                        return Localization.SearchResultFullText_Description_InSiteAllFolders_SharedSites;

                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// The all-sites link is offered when the search is limited to the current site, and the
        /// all-folders link when it is limited to the current folder.
        /// </summary>
        public bool ShowSearchInAllSites => _query.Scope == SearchScope.CurrentSite;

        public bool ShowSearchInAllFolders => _query.Scope == SearchScope.CurrentFolder;

        public DelegateCommand Button_PrevPage => new DelegateCommand(() =>
        {
            if (CurrentPageNumber <= 0)
                return;
            
            CurrentPageNumber--; 
            // The page number is copied before Task.Run so the worker loads the page chosen by
            // this click, even if another click changes CurrentPageNumber first.
            int page = CurrentPageNumber;
            // SetVisualsLocked waits for any running search or page load to finish before building
            // the page.
            Task.Run(() => SetVisualsLocked(page));
        });


        public DelegateCommand Button_NextPage => new DelegateCommand(() =>
        {
            if (CurrentPageNumber >= _totalPages)
                return;
            
            CurrentPageNumber++; 
            int page = CurrentPageNumber;
            Task.Run(() => SetVisualsLocked(page));
        });

        public DelegateCommand SearchInAllSitesCommand => new DelegateCommand(() =>
        {
            // Widens the shared query in place and tells other listeners about the new scope. It
            // then reruns the search with that query directly rather than through searchRequests,
            // and the returned Task is not awaited.
            _query.Scope = SearchScope.Everywhere;

            _eventAggregator.GetEvent<SearchScopeChangeRequest>().Publish(SearchScope.Everywhere);

            SearchResultRequiredOccured(
                new SearchResultRequestedEventPayload()
                {
                    SearchQuery = _query,
                    AutoBrowseToItem = _autoBrowseToItem,
                });
        });

        public DelegateCommand SearchInAllFoldersCommand => new DelegateCommand(() =>
        {
            _query.Scope = SearchScope.CurrentSite;

            _eventAggregator.GetEvent<SearchScopeChangeRequest>().Publish(SearchScope.CurrentSite);

            SearchResultRequiredOccured(
               new SearchResultRequestedEventPayload()
               {
                   SearchQuery = _query,
                   AutoBrowseToItem = _autoBrowseToItem,
               });
        });

        #endregion Properties

        public SearchResultFullTextViewModel()
        {
            SearchQueryFormatter = new SearchQueryFormatter(_hierarchyProvider);

            searchRequests = new BlockingCollection<SearchResultRequestedEventPayload>();

            // Run once
            Task.Run(SearchRequestsThread);

            // Payloads are only queued here; the single consumer loop started above runs them one
            // after another.
            _eventAggregator.GetEvent<SearchResultRequestedEvent>().Subscribe(
                payload =>
                {
                    searchRequests.Add(payload);
                },
                ThreadOption.BackgroundThread
            );

            // Going through the setter prepares FTDocListDC when the saved layout is Grid; no list
            // load starts because _query is still null.
            Layout = SettingService.Instance.Settings.Search_Result_Layout;

            _eventAggregator.GetEvent<SearchResultLayoutChanged>().Subscribe((Layout layout) =>
            {
                Layout = layout;
            });
        }

        async Task SearchRequestsThread()
        {
            _log.Debug("SearchRequestsThread: Looping..");

            try
            {
                foreach (SearchResultRequestedEventPayload payload in searchRequests.GetConsumingEnumerable())
                {
                    // The queue length is checked after this payload has been taken, so a payload
                    // is skipped whenever a newer one is already waiting. With requests A, B and C
                    // queued behind a running search, only C is executed.
                    if (searchRequests.Count == 0)
                    {
                        try
                        {
                            // Holding the semaphore keeps paging-button loads out while the new
                            // search resets the cache and loads page 0.
                            await semaphore.WaitAsync();
                            await SearchResultRequiredOccured(payload);
                        }
                        catch (Exception e)
                        {
                            // A failed request is logged and the loop goes on with the next
                            // payload.
                            _log.Error(e, "SearchRequestsThread: Request failed");
                        }
                        finally
                        {
                            semaphore.Release();
                        }
                    }
                }
                _log.Debug("SearchRequestsThread: Finished!");
            }
            catch (Exception e)
            {
                _log.Error(e, "SearchRequestsThread: Failed!!");
            }
        }

        async Task SearchResultRequiredOccured(SearchResultRequestedEventPayload payload)
        {
            _log.Information("SearchResultRequiredOccured called");
            _log.Debug("payload={Payload}", payload);

            // Get Page Size 
            if (_settingsProvider == null)
            {
                // Created on the first search and reused; later searches only re-read the value,
                // with 20 passed as the default.
                _settingsProvider = new SettingsProvider(_hierarchyProvider, SettingsLevel.Server, new[] { SettingsName.SearchResultPageSize });
            }

            _pageSize = _settingsProvider.Convert(SettingsName.SearchResultPageSize, 20);

            SearchQuery query = payload.SearchQuery;
            // The size is written into the query so the service returns pages of the same size
            // used for the paging arithmetic here.
            query.PageSize = _pageSize;

            // Search Term
            SearchTerm = query.SearchText;


            // _query must be set before these notifications, because the notified getters read it.
            _query = query;
            RaisePropertyChanged(nameof(ShowSearchInAllSites));
            RaisePropertyChanged(nameof(ShowSearchInAllFolders));
            RaisePropertyChanged(nameof(SearchInAllFoldersText));

            _autoBrowseToItem = payload.AutoBrowseToItem;

            // Reset
            CurrentPageNumber = 0;

            // A fresh cache means every page of the new query is fetched from the service again.
            pagesCache = new List<List<SearchResultItem>>();

            // Search Context
            SearchContext = await ProcessSearchDescriptionText(query);

            // In grid layout the document-list view model gets the query instead, and no list page
            // is loaded here.
            if (!IsGridLayout)
            {
                await Task.Run(() => SetVisuals(0));
            }
            else
            {
                FTDocListDC.CurrentSearchQuery = _query;
            }

            // Raised after page 0 is handled, even when that load failed, because SetVisuals
            // catches its own fetch errors.
            RaiseResultCompleted();
        }

        /// <summary>
        /// index is the preview cache's position among document results; _docIndexMapping turns it
        /// into a position in AsyncSearchResults.
        /// </summary>
        private void DocCache_CurrentIndexChanged(int index)
        {
            if (_oldCurrentIndex != -1)
            {
                // Unmarks the previously selected document so that only one visual shows as
                // selected.
                OneSearchResultDocumentVisual result = AsyncSearchResults[_docIndexMapping[_oldCurrentIndex]] as OneSearchResultDocumentVisual;
                if (result != null)
                {
                    result.DocPreviewSelected = false;
                }
            }

            _oldCurrentIndex = index;

            if (index != -1)
            {
                OneSearchResultDocumentVisual result2 = AsyncSearchResults[_docIndexMapping[index]] as OneSearchResultDocumentVisual;

                if (result2 != null)
                {
                    _oldCurrentIndex = index;
                    result2.DocPreviewSelected = true;
                    // Listeners get the visual and the document index so the view can scroll to
                    // it.
                    ScrollIntoViewRequest?.Invoke(result2, index);
                }
            }
        }

        public delegate void ScrollIntoViewRequestEvent(OneSearchResultVisual visual, int index);

        public event ScrollIntoViewRequestEvent ScrollIntoViewRequest;


        public delegate void ScrollToTopRequestEvent();

        public event ScrollToTopRequestEvent ScrollToTopRequest;


        /// <summary>
        /// Builds the scope phrase, then appends one sort phrase for each sort entry that has a
        /// name, in the order of query.Sorting.
        /// </summary>
        async Task<string> ProcessSearchDescriptionText(SearchQuery searchQuery)
        {
            string strSearchScope = string.Empty;

            if (searchQuery.Scope == SearchScope.Everywhere)
            {
                strSearchScope = Localization.SearchFullText_Description_AllSitesAllFolders;
            }
            else if (searchQuery.Scope == SearchScope.CurrentSite)
            {
                //Site Name
                switch (searchQuery.SiteType)
                {
                    case HierarchySiteType.Local:
                        strSearchScope = Localization.SearchFullText_Description_InSiteAllFolders_GlobalSites;
                        break;

                    case HierarchySiteType.MailBox:
                        strSearchScope = Localization.SearchFullText_Description_InSiteAllFolders_MailBox;
                        break;

                    case HierarchySiteType.MySites:
                        strSearchScope = Localization.SearchFullText_Description_InSiteAllFolders_MySites;
                        break;

                    case HierarchySiteType.RecycleBin:
                        strSearchScope = Localization.SearchFullText_Description_InSiteAllFolders_RecycleBin;
                        break;

                    case HierarchySiteType.SharedSites:
                        strSearchScope = Localization.SearchFullText_Description_InSiteAllFolders_SharedSites;
                        break;
                }
            }
            else if (searchQuery.Scope == SearchScope.CurrentFolder)
            {
                // For a folder scope the formatter builds the folder text; null becomes empty so
                // the sort phrases can still be appended. Site types not listed above also leave
                // the scope phrase empty.
                strSearchScope = await SearchQueryFormatter.FormatSearchInAndBeneathUI(searchQuery.CurrentItemUri);
                if (strSearchScope == null)
                    strSearchScope = string.Empty;
            }

            if (searchQuery.Sorting != null && searchQuery.Sorting.Count > 0)
            {
                foreach (SearchSort searchSort in searchQuery.Sorting)
                {
                    if (searchSort != null && !string.IsNullOrEmpty(searchSort.CommonName))
                    {
                        strSearchScope += string.Format(Localization.SearchResultFullText_Description_SortBy, searchSort.CommonName,
                            searchSort.Direction == ListSortDirection.Descending ? Localization.Search_SortDescending : Localization.Search_SortAscending);
                    }
                }
            }

            return strSearchScope;
        }

        private async Task<List<SearchResultItem>> DoSearch(int pageIndex)
        {
            List<SearchResultItem> results = new List<SearchResultItem>();

            // The page index is written into the shared query before the service call.
            _query.Page = pageIndex;

            HierarchyProviderResult<Nornenia.Unify.Common.SearchResult> searchResult = await _hierarchyProvider.Search_FreeTextAsync(_query);

            if (searchResult.IsSuccess)
            {
                results = searchResult.Result?.Items ?? new List<SearchResultItem>();
                TotalCount = searchResult.Result?.TotalCount ?? 0;

                TimeSpan? _totalTime = searchResult.Result == null ? null : TimeSpan.FromMilliseconds(searchResult.Result.TotalTime);

                // Ceiling division: 45 results at 20 per page gives (45 + 19) / 20 = 3 pages, and
                // 40 results give 2.
                _totalPages = (TotalCount + _pageSize - 1) / _pageSize;
            }
            else
            {
                // The provider's exception is rethrown so SetVisuals can report it through
                // HasError and CyroRelStatus.
                throw searchResult.Exception;
            }

            return results;
        }

        /// <summary>
        /// Same semaphore as the request loop, so a page change waits for a running search and the
        /// reverse.
        /// </summary>
        private async Task SetVisualsLocked(int pageIndex)
        {
            await semaphore.WaitAsync();
            try
            {
                await SetVisuals(pageIndex);
            }
            finally
            {
                semaphore.Release();
            }
        }

        private async Task SetVisuals(int pageIndex)
        {
            // Shows the loading state and clears the previous error before any fetch.
            IsLoading = true;
            HasError = false;
            CyroRelStatus = cyroRelStatus.NotSet;

            List<SearchResultItem> results;
            // A page index at or past the cache length has not been loaded yet. With one-step
            // navigation this is always the next page to append.
            if (pageIndex >= pagesCache.Count)
            {
                try
                {
                    results = await DoSearch(pageIndex);
                    if (_autoBrowseToItem)
                    {
                        // With auto-browse on and exactly one hit, that item is opened directly
                        // and the method returns without caching the page or building visuals.
                        if (results.Count == 1)
                        {
                            SearchResultItem dataRow = results.First();
                            // browse direct to files location
                            _eventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOneS(dataRow.ItemUri);

                            return;
                        }
                    }
                    // The page is appended only after a successful fetch, so a page that failed is
                    // fetched again on the next visit.
                    pagesCache.Add(results);

                }
                catch (Exception e)
                {
                    _log.Error(e, "Fulltext search threw an Exception");

                    // A service fault carries an error code, which is shown through CyroRelStatus.
                    // Any other exception only sets HasError.
                    if (e != null)
                    {
                        FaultException<cyroRelFault> fault = e as FaultException<cyroRelFault>;
                        if (fault != null && fault.Detail != null)
                        {
                            CyroRelStatus = fault.Detail.ErrorCode;
                        }
                    }

                    IsLoading = false;
                    HasError = true;
                    return;
                }
            }
            else
            {
                results = pagesCache[pageIndex];
            }

            List<OneSearchResultVisual> visuals = new List<OneSearchResultVisual>();
            // Sized to the page size, which bounds how many documents one page can hold.
            _docIndexMapping = new int[_pageSize];

            // A new preview cache for each page holds only this page's documents, in display
            // order, and its index changes drive DocCache_CurrentIndexChanged.
            PreviewCache cache = new PreviewCache();
            cache.CurrentIndexChanged += DocCache_CurrentIndexChanged;

            int index = pageIndex * _pageSize;
            int visualIndex = 0;
            int j = 0;
            foreach (SearchResultItem item in results)
            {
                OneSearchResultVisual visual;

                if (item.ElementType != null)
                {
                    visual = new OneSearchResultElementVisual(item, _query.SearchText);
                }
                else
                {
                    var docVisual = new OneSearchResultDocumentVisual(item, _query.SearchText);
                    cache.AddCacheItem(item.ItemUri, docVisual.HighLightWords);

                    docVisual.Cache = cache;

                    visual = docVisual;

                    // Example: items element, document, document give mapping [1, 2], so preview
                    // index 1 selects the third visual.
                    _docIndexMapping[j] = visualIndex;
                    j += 1;
                }

                visuals.Add(visual);

                visualIndex += 1;
            }

            if (TotalCount > 0)
            {
                // Example: page 2 at 20 per page with 15 results and 55 in total gives 41, 55 and
                // 55.
                CurrentNumber = string.Format(Localization.SearchResultFullText_PageDetails, index + 1, index + visualIndex, TotalCount);
            }
            else
            {
                CurrentNumber = string.Empty;
            }

            AsyncSearchResults = visuals;
            // Asks the view to scroll back to the top. The paging arrows are then re-evaluated,
            // because they depend on CurrentPageNumber and _totalPages, which the fetch may have
            // changed.
            ScrollToTopRequest?.Invoke();
            RaisePropertyChanged(nameof(PrevPageVisibility));
            RaisePropertyChanged(nameof(NextPageVisibility));

            IsLoading = false;
        }

        /// <summary>
        /// disposedValue makes repeat calls do nothing; the semaphore is released only on the
        /// disposing path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    semaphore.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
