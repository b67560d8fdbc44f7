/*
 * Turns the term-aggregation results of a search into view models that list each configured
 * category with its value buckets and hit counts. ResultListContextorViewModel listens on a
 * background thread for search-as-you-type and search-box-focus events, runs one handling pass at
 * a time behind a one-permit semaphore, and skips a query equal to the one it last answered.
 * Categories come from hierarchy-level settings or, for site scopes, from a cached site-level
 * settings provider; they are parsed into named fields and sent to the hierarchy provider's
 * aggregation search. Each result becomes a ResultBucketsViewModel holding one BucketViewModel per
 * bucket, and ResultCompleted tells listeners when a pass ends.
 */
using cyroRel.API;
using cyroRel.Configuration;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.SearchResultSAYT;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;
using ValueType = Nornenia.Unify.Common.Search.ValueType;

namespace cyroRel.Forms.Controls.ResultListContextor
{
    /// <summary>
    /// Wraps one aggregated field; the bucket view models are built once in the constructor, so the
    /// Buckets list does not follow later changes to the source's Buckets collection.
    /// </summary>
    public class ResultBucketsViewModel : ViewModelBase
    {
        private ResultBuckets _resultBucket;
        private List<BucketViewModel> _buckets;

        public ResultBucketsViewModel(ResultBuckets resultBucket)
        {
            _resultBucket = resultBucket;
            _buckets = new List<BucketViewModel>();
            // A field with no buckets yields an empty list rather than null, so bindings to
            // Buckets always receive a list.
            if (resultBucket.Buckets != null)
            {
                foreach (Bucket b in resultBucket.Buckets)
                {
                    _buckets.Add(new BucketViewModel(b, _resultBucket));
                }
            }
        }

        public string Name
        {
            get { return _resultBucket.Name; }
        }

        public List<BucketViewModel> Buckets
        {
            get { return _buckets; }
        }

        public override string ToString()
        {
            return $"{nameof(ResultBucketsViewModel)}: {nameof(Name)}='{Name.ToStringEx()}', {nameof(Buckets)}='{Buckets.ToStringEx()}'";
        }
    }

    /// <summary>
    /// One bucket of a field: its value, its hit count and a search parameter prepared for that
    /// value.
    /// </summary>
    public class BucketViewModel : ViewModelBase
    {
        private Bucket _bucket;
        private ResultBuckets _resultBucket;
        private SearchParam _searchParam;
        public BucketViewModel(Bucket bucket, ResultBuckets resultBucket)
        {
            _bucket = bucket;
            _resultBucket = resultBucket;

            ValueType valueType = ValueType.AnyOrNull;
            // If the name of the field type matches a ValueType member, that member is used;
            // otherwise TryParse leaves the default, so the explicit reset keeps AnyOrNull as the
            // fallback.
            if (!Enum.TryParse<ValueType>(resultBucket.FieldType.ToString(), out valueType))
            {
                valueType = ValueType.AnyOrNull;
            }

            // Built once per bucket: a Must clause requiring the field named by the parent
            // ResultBuckets to equal this bucket's raw value.
            _searchParam = new SearchParam()
            {
                CommonName = _resultBucket.Name,
                Values = _bucket.Value,
                Occurance = SearchOccurance.Must,
                Operator = SearchOperator.Equal,
                ValType = valueType
            };
        }

        public int Count
        {
            get { return (int)_bucket.Count; }
        }

        public string Value
        {
            get { return _bucket.Value.ToString(); }
        }

        public string Name
        {
            get { return _resultBucket.Name; }
        }

        public SearchParam SParam
        {
            get { return _searchParam; }
        }

        public override string ToString()
        {
            return $"{nameof(BucketViewModel)}: {nameof(Name)}='{Name.ToStringEx()}', {nameof(Value)}='{Value.ToStringEx()}', {nameof(Count)}='{Count}'";
        }
    }

    /// <summary>
    /// Interaction logic for ResultListContextorControl.xaml
    /// </summary>
    public partial class ResultListContextorControl
    {
        public ResultListContextorControl()
        {
            InitializeComponent();
        }
    }

    public class ResultListContextorViewModel : ViewModelBase, IResultCompleted, IDisposable
    {
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<ResultListContextorViewModel>();
        //-------------------------------------------------------------------------
        // Instance Fields
        //-------------------------------------------------------------------------
        private int _currentHierarchyId;
        /// <summary>
        /// Together with _currentHierarchyId, records which hierarchy and site
        /// _siteSettingsProvider was built for; GetAggregations rebuilds the provider when a query
        /// points elsewhere.
        /// </summary>
        private int _currentSiteId;
        private SettingsProvider _siteSettingsProvider;
        /// <summary>
        /// Clone of the last query sent for aggregation; null when nothing is cached, which forces
        /// the next valid query through a new search.
        /// </summary>
        private SearchQuery _currentSearchQuery;
        private bool _isLoading;
        
        /// <summary>
        /// One permit, so SearchOccured runs one pass at a time even though both events arrive on
        /// background threads; a later query waits until the earlier aggregation search finishes.
        /// </summary>
        private SemaphoreSlim semaphore = new SemaphoreSlim(1);

        private List<ResultBucketsViewModel> _buckets;

        /// <summary>
        /// Raised after a fresh aggregation pass and also when a repeated query is answered from
        /// the existing Buckets.
        /// </summary>
        public event EventHandler ResultCompleted;
        private void RaiseResultCompleted()
        {
            ResultCompleted?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        public List<ResultBucketsViewModel> Buckets
        {
            get { return _buckets; }
            set { SetProperty(ref _buckets, value); }
        }

        //-------------------------------------------------------------------------
        // Instance Constructors
        //-------------------------------------------------------------------------
        public ResultListContextorViewModel()
        {
            // Both events go to the same handler on a background thread, so a focus event carrying
            // an unchanged query is answered from the cached results by the equality check in
            // ShouldProcessSearchQuery.
            _eventAggregator.GetEvent<SearchSAYTRequestedEvent>().Subscribe(SearchOccured, ThreadOption.BackgroundThread);
            _eventAggregator.GetEvent<SearchBoxFocusReceivedEvent>().Subscribe(SearchOccured, ThreadOption.BackgroundThread);
        }

        //-------------------------------------------------------------------------
        // Instance Methods
        //-------------------------------------------------------------------------
        private async void SearchOccured(SearchQuery searchQuery)
        {
            // async void: exceptions cannot reach the event publisher, so failures are logged in
            // the catch block and the finally returns the semaphore permit.
            _log.Information("SearchOccured called searchQuery={SearchQuery}", searchQuery);
            try
            {
                // Waiting before the comparison means this query is checked against the query
                // stored by the previous pass, not one still being processed.
                await semaphore.WaitAsync();

                if (ShouldProcessSearchQuery(searchQuery))
                {
                    IsLoading = true;
                    //get the configured categories
                    List<string> aggregations = GetAggregations(searchQuery);
                    _log.Debug("aggregations={Aggregations}", aggregations);
                    List<NamedField> namedFields = new List<NamedField>();
                    // Each configured entry is split by ExtractNameAndType into a field name and a
                    // field type; settings are read a second time here, and for site scopes the
                    // provider cached by the earlier call is reused.
                    foreach (string aggregation in aggregations)
                    {
                        var tuple = aggregation.ExtractNameAndType();
                        namedFields.Add(new NamedField() { Name = tuple.Item1, FieldType = tuple.Item2 });
                    }

                    HierarchyProviderResult<List<ResultBuckets>> resultObject = await _hierarchyProvider.Search_TermsAggregationAsync(searchQuery, namedFields);

                    // A failed call and a null result both leave an empty list, so the view never
                    // keeps buckets from an older query.
                    if (resultObject.IsSuccess && resultObject.Result != null)
                    {
                        List<ResultBucketsViewModel> buckets = new List<ResultBucketsViewModel>(resultObject.Result.Count);
                        foreach (ResultBuckets rb in resultObject.Result)
                        {
                            buckets.Add(new ResultBucketsViewModel(rb));
                        }
                        // The whole list is replaced rather than edited, so bindings get one
                        // change notification for the new results.
                        Buckets = buckets;
                    }
                    else
                    {
                        // Implicitly catch fail, and no results as well. Reset buckets.
                        Buckets = new List<ResultBucketsViewModel>();
                    }
                    IsLoading = false;

                    _log.Debug("raising result completed");
                    // Raised only after Buckets is replaced and IsLoading cleared, so handlers see
                    // the new results.
                    RaiseResultCompleted();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error in SearchOccured()");
            }
            finally
            {
                semaphore.Release();
            }
        }

        private bool ShouldProcessSearchQuery(SearchQuery searchQuery)
        {
            if (searchQuery == null) return false;

            // PageSize is set on the incoming query before the comparison, so it and the cached
            // clone agree on it; 10 is the fallback passed for the MaximumResultsPopout setting.
            searchQuery.PageSize = _hierarchyProvider.HierarchySettingsProvider.Convert<int>(SettingsName.MaximumResultsPopout, 10);
            // Equal to the last processed query: the results are already in Buckets, so listeners
            // are notified and no new search runs.
            if (_currentSearchQuery != null && _currentSearchQuery.Equals(searchQuery))
            {
                //this means results are already there
                _log.Debug("raising resultcompleted");
                RaiseResultCompleted();
                return false;
            }

            List<string> aggregations = new List<string>();
            // Invalid search text leaves the list empty, which leads into the reset branch below.
            if (searchQuery != null && searchQuery.SearchText.IsValidSearchText())
            {
                //get the configured categories
                aggregations = GetAggregations(searchQuery);
            }

            // No categories or unusable text: forget the cached query so the next valid one is
            // searched again, and clear the shown buckets.
            if (aggregations == null || aggregations.Count == 0)
            {
                _currentSearchQuery = null;
                Buckets = new List<ResultBucketsViewModel>();
                return false;
            }

            // A clone is stored so later changes to the caller's instance cannot alter the cached
            // copy used in the equality check.
            _currentSearchQuery = searchQuery.Clone();

            return true;
        }

        /// <summary>
        /// Returns the configured category entries for the query's scope, splitting the
        /// comma-separated settings value into one entry per category.
        /// </summary>
        private List<string> GetAggregations(SearchQuery searchQuery)
        {
            List<string> aggregations = new List<string>();
            //Roll-up needs a combination of categories from CURRENT hierarchy and
            //ALL hierarchies.
            //No need to show categories beyond the hierakies asked.
            if (searchQuery.Scope == SearchScope.Roll_Up || searchQuery.Scope == SearchScope.Hierarchy)
            {
                //Get the categories from current hierarchy
                aggregations = _hierarchyProvider.HierarchySettingsProvider[SettingsName.Search_TermsAggregation_Categories].ExtractFromCommaSeparated();
            }
            else   // Site based scope. Hence get the categories from configured at site level
            {
                //we cache for the site settings as well. So hierarchy/site shouldnt change
                int requestedHierarchyID = searchQuery.CurrentItemUri.ToItemURIOrDefault().GetHierarchyIdOriginal();
                int requestedSiteID = searchQuery.CurrentItemUri.ToItemURIOrDefault().GetSiteIdOriginal();
                // Rebuilt only when no provider exists yet or the item URI names a different
                // hierarchy or site; for example, two queries from site 5 of hierarchy 2 share one
                // provider, and a following query from site 6 builds a new one.
                if (_siteSettingsProvider == null || requestedHierarchyID != _currentHierarchyId || requestedSiteID != _currentSiteId)
                {
                    // Site-level provider limited to the categories setting and tied to the
                    // requested hierarchy, site and item URI.
                    _siteSettingsProvider = new SettingsProvider(
                                                _hierarchyProvider,
                                                SettingsLevel.Site,
                                                new[]
                                                {
                                                    SettingsName.Search_TermsAggregation_Categories
                                                },
                                                requestedHierarchyID,
                                                requestedSiteID,
                                                0,
                                                searchQuery.CurrentItemUri);
                    _currentHierarchyId = requestedHierarchyID;
                    _currentSiteId = requestedSiteID;
                }
                aggregations = _siteSettingsProvider[SettingsName.Search_TermsAggregation_Categories].ExtractFromCommaSeparated();
            }
            return aggregations;
        }

        /// <summary>
        /// Disposes the cached site settings provider if one was created.
        /// </summary>
        public void Dispose()
        {
            _siteSettingsProvider?.Dispose();
        }
    }
}
