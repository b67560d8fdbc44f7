/*
 * Adapts an IDocListDataProvider and an address (Uri) into a virtual data source for an
 * Infragistics grid. It holds the query settings (provider, Uri, fields, page size, timeout, sort,
 * filter), builds a VDSourceDataProviderWorker from them and forwards page requests to it. Most
 * setting changes go through QueueAutoRefresh, which keeps one DoRefreshInternal pending on the
 * execution context; when that runs, the worker is shut down and rebuilt. While DeferAutoRefresh
 * is on, only a schema fetch runs, asking a new worker for page -1. Loaded pages return through
 * RaisePageLoaded, which records the total count, takes the schema from the first page and passes
 * real pages on to the grid's PageLoaded callback.
 */
using cyroRel.API.Plugins;
using Infragistics.Controls.DataSource;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace cyroRel.Forms.Controls.DocList
{
    /// <summary>
    /// The worker is never reconfigured: every settings change takes effect only when the old
    /// worker is shut down and a new one is built from the current settings.
    /// </summary>
    public class VDSourceDataProvider :
        IDataSourceVirtualDataProvider,
        ISupportsDataChangeNotifications, IDataSourceSupportsCount
    {
        private static readonly ILogger _log = Log.ForContext<VDSourceDataProvider>();

        /// <summary>
        /// Total row count from the most recently loaded page, exposed as ActualCount.
        /// </summary>
        private int _currentFullCount;
        /// <summary>
        /// Null until the first page arrives, and again after Provider, Uri or FieldsRequested2
        /// changes; RaisePageLoaded fills it and raises SchemaChanged.
        /// </summary>
        private IDataSourceSchema _currentSchema;
        private IDataSourceExecutionContext _executionContext;
        private bool _deferAutoRefresh;
        /// <summary>
        /// True while a DoSchemaFetchInternal is waiting on the execution context, so repeated
        /// QueueSchemaFetch calls enqueue it only once.
        /// </summary>
        internal bool _schemaFetchQueued = false;
        private DataSourcePageLoadedCallback _pageLoaded;
        /// <summary>
        /// Not passed to the worker. GetWorkerSettings uses _fieldsRequested2 instead, and the
        /// FieldsRequested2 setter also stores an array copy here.
        /// </summary>
        private string[] _propertiesRequested;
        /// <summary>
        /// True while a DoRefreshInternal is waiting on the execution context; DoRefreshInternal
        /// clears it.
        /// </summary>
        internal bool _autoRefreshQueued = false;
        private IDocListDataProvider _provider;
        private List<string> _fieldsRequested2;
        private string _uri;

        public event DataSourceDataProviderSchemaChangedHandler SchemaChanged;

        public VDSourceDataProvider()
        {
            // Both collection handlers reset IsCountZero before queueing a refresh. Otherwise
            // QueueAutoRefresh would see the zero-count latch and only tear the worker down.
            SortDescriptions = new SortDescriptionCollection();
            ((INotifyCollectionChanged)SortDescriptions).CollectionChanged += SortDescriptions_CollectionChanged;
            FilterExpressions = new FilterExpressionCollection();
            FilterExpressions.CollectionChanged += FilterExpressions_CollectionChanged;

            Requests = new LinkedList<int>();
            IsCountZero = false;
        }

        private void FilterExpressions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsCountZero = false;
            QueueAutoRefresh();
        }

        /// <summary>
        /// Any CollectionChanged raised by the clear goes through
        /// FilterExpressions_CollectionChanged, which resets the latch and queues a refresh.
        /// </summary>
        public void ClearFilter()
        {
            FilterExpressions.Clear();
        }

        private void SortDescriptions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsCountZero = false;
            QueueAutoRefresh();
        }

        public int ActualCount
        {
            get { return _currentFullCount; }
        }

        public IDataSourceSchema ActualSchema
        {
            get { return _currentSchema; }
        }

        public IDataSourceExecutionContext ExecutionContext
        {
            get { return _executionContext; }
            set
            {
                // QueueAutoRefresh enqueues nothing while the context is null, so setting the
                // context is what lets the first refresh be queued.
                _executionContext = value;
                QueueAutoRefresh();
            }
        }

        public bool DeferAutoRefresh
        {
            get { return _deferAutoRefresh; }
            set
            {
                _deferAutoRefresh = value;
                // Turning deferral off queues the normal refresh. Turning it on blocks refreshes
                // and page requests. If Provider and Uri are both set but no schema is known yet,
                // a schema-only fetch is queued in their place.
                if (!_deferAutoRefresh)
                {
                    QueueAutoRefresh();
                }
                if (_deferAutoRefresh)
                {
                    if (Valid() && _currentSchema == null)
                    {
                        QueueSchemaFetch();
                    }
                }
            }
        }

        public void QueueSchemaFetch()
        {
            if (_schemaFetchQueued)
                return;

            // Without an execution context nothing is queued, and the flag stays clear so a later
            // call can try again.
            if (ExecutionContext != null)
            {
                _schemaFetchQueued = true;
                ExecutionContext.EnqueueAction(DoSchemaFetchInternal);
            }
        }

        internal void DoSchemaFetchInternal()
        {
            try
            {
                // The flag is cleared before fetching so that a fetch can queue another one. A
                // call made when nothing is queued returns here.
                if (!_schemaFetchQueued)
                    return;

                _schemaFetchQueued = false;
                SchemaFetchInternal();
            }
            catch (Exception exc)
            {
                // Logged, then rethrown with the original stack trace.
                _log.Error(exc, "Error in DoSchemaFetchInternal()");
                throw;
            }
        }

        internal void SchemaFetchInternal()
        {
            SchemaFetchInternalOverride();
        }

        protected virtual void SchemaFetchInternalOverride()
        {
            // Does nothing if deferral was turned off between queueing and running; the normal
            // refresh path then owns the worker.
            if (!DeferAutoRefresh)
                return;

            RemoveAllPageRequests();
            KillWorker();
            CreateWorker();

            AddSchemaRequest();
        }

        private void AddSchemaRequest()
        {
            // Page index -1 asks the worker for the schema only. RaisePageLoaded takes the schema
            // and count from that page but does not pass it to PageLoaded.
            Worker.AddPageRequest(-1, DataSourcePageRequestPriority.High);
        }

        /// <summary>
        /// Outstanding page indexes in priority order: High requests are pushed to the front, all
        /// others to the back.
        /// </summary>
        private LinkedList<int> Requests { get; }

        /// <summary>
        /// Set when a loaded page reports a full count of 0; reset by the query-changing setters,
        /// the collection handlers and CreateWorker.
        /// </summary>
        private bool IsCountZero { get; set; }

        public FilterExpressionCollection FilterExpressions { get; }

        public bool IsFilteringSupported
        {
            get { return true; }
        }

        public bool IsItemIndexLookupSupported
        {
            get { return false; }
        }

        public bool IsKeyIndexLookupSupported
        {
            get { return false; }
        }

        public bool IsSortingSupported
        {
            get { return true; }
        }

        public bool NotifyUsingSourceIndexes
        {
            get { return true; }
        }

        public DataSourcePageLoadedCallback PageLoaded
        {
            get { return _pageLoaded; }
            set
            {
                _pageLoaded = value;
                QueueAutoRefresh();
            }
        }

        /// <summary>
        /// Rows per page handed to the worker; the default is 50.
        /// </summary>
        private int _pageSizeRequested = 50;
        public int PageSizeRequested
        {
            get { return _pageSizeRequested; }
            set
            {
                _pageSizeRequested = value;
                QueueAutoRefresh();
            }
        }

        public string[] PropertiesRequested
        {
            get { return _propertiesRequested; }
            set
            {
                _propertiesRequested = value;
                QueueAutoRefresh();
            }
        }

        public SortDescriptionCollection SortDescriptions { get; private set; }

        /// <summary>
        /// The Notify methods below forward to this notifier and drop the notice when it is null.
        /// </summary>
        public IDataSourceDataProviderUpdateNotifier UpdateNotifier { get; set; }

        /// <summary>
        /// Requests are recorded in Requests (high priority at the front) and forwarded to the
        /// worker. A zero count from the last load stops all paging until sort, filter, provider,
        /// address, fields or a new worker resets it.
        /// </summary>
        public void AddPageRequest(int pageIndex, DataSourcePageRequestPriority priority)
        {
            // Also shuts the worker down, so nothing more loads while the result is empty.
            if (IsCountZero)
            {
                RemoveAllPageRequests();
                KillWorker();
                return;
            }

            // While deferred, requests are dropped rather than held for later.
            if (DeferAutoRefresh)
                return;

            // A worker that has shut itself down cannot take requests, so it is discarded and a
            // new one is built below.
            if (Worker != null && Worker.IsShutdown)
            {
                Worker = null;
                Callback = null;
            }

            if (Worker == null)
            {
                CreateWorker();
                // CreateWorker leaves Worker null when Provider or Uri is null, and the request is
                // then dropped.
                if (Worker == null)
                    return;
            }

            if (priority == DataSourcePageRequestPriority.High)
            {
                Requests.AddFirst(pageIndex);
            }
            else
            {
                Requests.AddLast(pageIndex);
            }

            // If the worker refuses the request, it is discarded without Shutdown and the call
            // repeats, which builds a new worker from the current settings.
            if (!Worker.AddPageRequest(pageIndex, priority))
            {
                Worker = null;
                Callback = null;

                AddPageRequest(pageIndex, priority);
            }
        }

        /// <summary>
        /// Same steps as KillWorker. Requests is left as it is.
        /// </summary>
        public void Close()
        {
            if (Worker != null)
            {
                Worker.Shutdown();
                Worker = null;
                Callback = null;
            }
        }

        public List<DocListFilter> GetFilter()
        {
            // Null when there is no worker, for example before Provider and Uri are both set, or
            // after Close.
            return Worker?.Filter;
        }

        public List<DocListSort> GetSort()
        {
            return Worker?.Sort;
        }

        /// <summary>
        /// Runs a pending refresh now instead of waiting for the execution context.
        /// DoRefreshInternal does nothing if no refresh was queued. The still-queued action later
        /// finds the flag clear and returns.
        /// </summary>
        public void FlushAutoRefresh()
        {
            if (IsCountZero)
            {
                RemoveAllPageRequests();
                KillWorker();
                return;
            }
            DoRefreshInternal();
        }

        public object GetItemValue(object item, string valueName)
        {
            // Items are records keyed by field name. A field missing from the record yields null,
            // not an exception.
            var record = (IDictionary<string, object>)item;
            if (record.ContainsKey(valueName))
                return record[valueName];

            return null;
        }

        public int IndexOfItem(object item)
        {
            // Matches IsItemIndexLookupSupported being false.
            return -1;
        }

        public int IndexOfKey(object[] key)
        {
            return -1;
        }

        public void NotifyClearItems()
        {
            if (UpdateNotifier != null)
            {
                UpdateNotifier.NotifyClearItems();
            }
        }

        public void NotifyInsertItem(int index, object newItem)
        {
            if (UpdateNotifier != null)
            {
                UpdateNotifier.NotifyInsertItem(index, newItem);
            }
        }

        public void NotifyRemoveItem(int index, object oldItem)
        {
            if (UpdateNotifier != null)
            {
                UpdateNotifier.NotifyRemoveItem(index, oldItem);
            }
        }

        public void NotifySetItem(int index, object oldItem, object newItem)
        {
            if (UpdateNotifier != null)
            {
                UpdateNotifier.NotifySetItem(index, oldItem, newItem);
            }
        }

        public void QueueAutoRefresh()
        {
            try
            {
                // With a zero count latched, no refresh is queued and the worker is shut down
                // instead. Callers that change the query reset the latch first.
                if (IsCountZero)
                {
                    RemoveAllPageRequests();
                    KillWorker();
                    return;
                }

                if (DeferAutoRefresh)
                    return;

                // Coalesces changes: several settings changed before the context runs the action
                // lead to one rebuild.
                if (_autoRefreshQueued)
                    return;

                if (ExecutionContext != null)
                {
                    _autoRefreshQueued = true;
                    ExecutionContext.EnqueueAction(DoRefreshInternal);
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc, "Error in QueueAutoRefresh()");
                throw;
            }
        }

        internal void DoRefreshInternal()
        {
            try
            {
                // Clearing the flag here lets QueueAutoRefresh enqueue again once deferral ends.
                if (DeferAutoRefresh)
                {
                    _autoRefreshQueued = false;
                    return;
                }

                if (!_autoRefreshQueued)
                    return;

                _autoRefreshQueued = false;
                RefreshInternal();
            }
            catch (Exception exc)
            {
                _log.Error(exc, "Error in DoRefreshInternal()");
                throw;
            }
        }

        internal void RefreshInternal()
        {
            RefreshInternalOverride();
        }

        /// <summary>
        /// Rebuilds the worker but requests no page itself. Through CreateWorker it also resets
        /// IsCountZero.
        /// </summary>
        protected virtual void RefreshInternalOverride()
        {
            RemoveAllPageRequests();
            KillWorker();
            CreateWorker();
        }

        private void KillWorker()
        {
            if (Worker != null)
            {
                Worker.Shutdown();
                Worker = null;
                Callback = null;
            }
        }

        /// <summary>
        /// Rebuilds at once, skipping the queue and the deferral and zero-count checks, then asks
        /// for page 0. When Provider or Uri is null no worker is built, so no page is asked for.
        /// </summary>
        public void Refresh()
        {
            RefreshInternal();
            Worker?.AddPageRequest(0, DataSourcePageRequestPriority.Normal);
        }

        public void RemoveAllPageRequests()
        {
            Requests.Clear();

            if (Worker == null)
            {
                return;
            }

            Worker.RemoveAllPageRequests();
        }

        public void RemovePageRequest(int pageIndex)
        {
            // LinkedList.Remove drops only the first matching entry.
            Requests.Remove(pageIndex);
            if (Worker == null)
            {
                return;
            }

            Worker.RemovePageRequest(pageIndex);
        }

        private void CreateWorker()
        {
            // Without both Provider and Uri, Worker stays as it was: null after KillWorker.
            if (!Valid())
                return;
            // Must be set before GetWorkerSettings, which reads it as the worker's PageLoaded.
            Callback = RaisePageLoaded;

            var settings = GetWorkerSettings();
            IsCountZero = false;
            Worker = new VDSourceDataProviderWorker(settings);
        }

        private bool Valid()
        {
            return Provider != null && Uri != null;
        }

        private VDSourceDataProviderWorkerSettings GetWorkerSettings()
        {
            // The worker's PropertiesRequested comes from FieldsRequested2, not from the
            // PropertiesRequested property.
            return new VDSourceDataProviderWorkerSettings
            {
                Provider = _provider,
                Uri = _uri,
                PageSizeRequested = _pageSizeRequested,
                TimeoutMilliseconds = _timeoutMilliseconds,
                PageLoaded = Callback,
                ExecutionContext = _executionContext,
                SortDescriptions = SortDescriptions,
                FilterExpressions = FilterExpressions,
                PropertiesRequested = _fieldsRequested2
            };
        }

        public int TimeoutMilliseconds {   
            get { return _timeoutMilliseconds; }
            set
            {
                _timeoutMilliseconds = value;
                QueueAutoRefresh();
            }
        }

        private DataSourcePageLoadedCallback Callback { get; set; }

        private VDSourceDataProviderWorker Worker { get; set; }

        /// <summary>
        /// Default of 10000 ms, that is 10 seconds, handed to the worker.
        /// </summary>
        private int _timeoutMilliseconds = 10000;
        public IDocListDataProvider Provider { 
            get
            { return _provider; }
            set
            {
                var old = _provider;
                _provider = value;
                // Compared by reference, so assigning the same instance changes nothing.
                // IsCountZero is reset before QueueAutoRefresh so the latch does not stop the
                // refresh. The schema is cleared so the next loaded page supplies a new one.
                if (old != _provider)
                {
                    IsCountZero = false;
                    _currentSchema = null;
                    QueueAutoRefresh();
                    // While deferred, QueueAutoRefresh does nothing, so a schema fetch is queued
                    // instead.
                    if (Valid() && DeferAutoRefresh)
                    {
                        QueueSchemaFetch();
                    }
                }
            }
        }

        public List<string> FieldsRequested2
        {
            get { return _fieldsRequested2; }
            set
            {
                var old = _fieldsRequested2;
                _fieldsRequested2 = value;
                // ToArray makes a separate array. Edits made later to the list are not seen here,
                // and they trigger no refresh, because the check below compares list references.
                _propertiesRequested = (_fieldsRequested2 == null) ? null : _fieldsRequested2.ToArray();
                if (old != _fieldsRequested2)
                {
                    IsCountZero = false;
                    _currentSchema = null;
                    QueueAutoRefresh();
                    if (Valid() && DeferAutoRefresh)
                    {
                        QueueSchemaFetch();
                    }
                }

            }
        }

        public string Uri { 
            get
            {
                return _uri;
            }
            set
            {
                var old = _uri;
                _uri = value;
                // Strings compare by value, so assigning an equal address does not rebuild.
                if (old != _uri)
                {
                    IsCountZero = false;
                    _currentSchema = null;
                    QueueAutoRefresh();
                    if (Valid() && DeferAutoRefresh)
                    {
                        QueueSchemaFetch();
                    }
                }
            }
        }

        public bool IsGroupingSupported
        {
            get
            {
                return false;
            }
        }

        public SortDescriptionCollection GroupDescriptions
        {
            get
            {
                // A new empty collection is returned on every get, so anything added to it is
                // lost.
                return new SortDescriptionCollection();
            }
        }

        public DataSourceBatchCompletedCallback BatchCompleted
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {

            }
        }

        public SummaryDescriptionCollection SummaryDescriptions
        {
            get { return null; }
        }

        public DataSourceSummaryScope SummaryScope
        {
            get
            {
                // The setter ignores its value, so the scope always reads None.
                return DataSourceSummaryScope.None;
            }

            set
            {

            }
        }
        private void RaisePageLoaded(IDataSourcePage page, int fullCount, int actualPageSize)
        {
            // When no PageLoaded callback is set, nothing is recorded: count, schema and latch
            // stay as they were.
            if (_pageLoaded != null)
            {
                // A fullCount of 0 latches IsCountZero, which blocks further page requests and
                // refreshes until sort, filter, provider, address, fields or a new worker clears it.
                if (fullCount == 0)
                {
                    IsCountZero = true;
                }

                _currentFullCount = fullCount;

                // The schema is taken from the first loaded page after construction or after the
                // provider, address or fields change.
                if (_currentSchema == null)
                {
                    IDataSourceSchema newSchema = null;
                    if (page != null)
                    {
                        // With a null page the schema becomes null and stays unset until a later
                        // page supplies one.
                        newSchema = page.Schema();
                    }

                    _currentSchema = newSchema;

                    if (SchemaChanged != null)
                    {
                        SchemaChanged(this, new DataSourceDataProviderSchemaChangedEventArgs(_currentSchema, _currentFullCount));
                    }
                }

                // Page -1 is the answer to AddSchemaRequest. It serves only the schema and count
                // and is never shown as rows.
                if (page.PageIndex() != -1)
                {
                    _pageLoaded(page, fullCount, actualPageSize);
                }
            }
        }

        public DataSourceSchemaPropertyType ResolveSchemaPropertyType(string propertyPath)
        {
            throw new NotImplementedException();
        }

        public void CreateBatchRequest(Infragistics.Controls.DataSource.Transactions.TransactionState[] changes)
        {
            throw new NotImplementedException();
        }

        public void SetItemValue(object item, string valueName, object value)
        {
            throw new NotImplementedException();
        }

        public void RemoveItem(object item)
        {
            throw new NotImplementedException();
        }

        public void AddItem(object item)
        {
            throw new NotImplementedException();
        }
    }
}
