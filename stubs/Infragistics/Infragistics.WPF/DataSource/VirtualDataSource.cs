// Stand-in for the Infragistics virtual data source family (Infragistics.Controls.DataSource), not served by any registry.
// Only the members the product (003 DocList) and the repo's fragment 058 use; the worker runs its page requests for real.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Infragistics.WPF.DataPresenter")]

namespace Infragistics.Controls.DataSource
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    public enum DataSourceSchemaPropertyType
    {
        StringValue, IntValue, ShortValue, LongValue, FloatValue, DoubleValue, DecimalValue, DateTimeValue,
        DateTimeOffsetValue, BooleanValue, ObjectValue, SingleValue, ByteValue,
    }

    public enum DataSourcePageRequestPriority { Normal, High }

    public enum DataSourceSummaryScope { Root, Groups, Both, None }

    public interface IDataSourceSchema
    {
        string[] PropertyNames { get; }
        DataSourceSchemaPropertyType[] PropertyTypes { get; }
        string[] PrimaryKey { get; }
        string[][] PropertyDataIntents { get; }
        IDataSourceSchema[] SubSchemas { get; }
    }

    public interface ISectionInformation { }

    public interface ISummaryResult { }

    public interface IDataSourcePage
    {
        int Count();
        object GetItemAtIndex(int index);
        object GetItemValueAtIndex(int index, string valueName);
        int PageIndex();
        IDataSourceSchema Schema();
        ISectionInformation[] GetGroupInformation();
        ISummaryResult[] GetSummaryInformation();
    }

    public interface IDataSourceExecutionContext
    {
        void Execute(Action action);
        void EnqueueAction(Action action);
    }

    public interface IDataSourceDataProviderUpdateNotifier
    {
        void NotifySetItem(int index, object oldItem, object newItem);
        void NotifyClearItems();
        void NotifyInsertItem(int index, object newItem);
        void NotifyRemoveItem(int index, object oldItem);
    }

    /// <summary>An update notifier that is also told when a range of items has been loaded.</summary>
    public interface IDataSourceUpdateNotifier : IDataSourceDataProviderUpdateNotifier
    {
        void RangeActualized(int startIndex, int endIndex);
    }

    public interface IDataSourceSupportsCount
    {
        int ActualCount { get; }
    }

    public interface ISupportsDataChangeNotifications
    {
        void NotifySetItem(int index, object oldItem, object newItem);
        void NotifyClearItems();
        void NotifyInsertItem(int index, object newItem);
        void NotifyRemoveItem(int index, object oldItem);
    }

    public delegate void DataSourcePageLoadedCallback(IDataSourcePage page, int currentFullCount, int actualPageSize);

    public delegate void DataSourceBatchCompletedCallback(bool success, bool requiresRefresh, Transactions.TransactionState[] changes);

    public class DataSourceDataProviderSchemaChangedEventArgs : EventArgs
    {
        public DataSourceDataProviderSchemaChangedEventArgs(IDataSourceSchema schema, int count)
        {
            this.Schema = schema;
            this.Count = count;
        }

        public IDataSourceSchema Schema { get; }
        public int Count { get; }
    }

    public delegate void DataSourceDataProviderSchemaChangedHandler(object sender, DataSourceDataProviderSchemaChangedEventArgs args);

    public class DataSourceSchemaChangedEventArgs : EventArgs
    {
        public DataSourceSchemaChangedEventArgs(IDataSourceSchema schema, int count)
        {
            this.Schema = schema;
            this.Count = count;
        }

        public IDataSourceSchema Schema { get; }
        public int Count { get; }
    }

    public delegate void DataSourceSchemaChangedHandler(object sender, DataSourceSchemaChangedEventArgs args);

    public class DataSourceChangedEventArgs : EventArgs { }

    public delegate void DataSourceChangedEventHandler(object sender, DataSourceChangedEventArgs args);

    public class SummaryDescriptionCollection : ObservableCollection<object> { }

    /// <summary>The sort list of a VirtualDataSource (the product's code uses System.ComponentModel's collection of the same name).</summary>
    internal class SortDescriptionCollection : ObservableCollection<System.ComponentModel.SortDescription> { }

    /// <summary>The provider a VirtualDataSource fetches its pages through.</summary>
    public interface IDataSourceVirtualDataProvider
    {
        event DataSourceDataProviderSchemaChangedHandler SchemaChanged;
        int ActualCount { get; }
        IDataSourceSchema ActualSchema { get; }
        IDataSourceExecutionContext ExecutionContext { get; set; }
        bool DeferAutoRefresh { get; set; }
        FilterExpressionCollection FilterExpressions { get; }
        System.ComponentModel.SortDescriptionCollection SortDescriptions { get; }
        System.ComponentModel.SortDescriptionCollection GroupDescriptions { get; }
        SummaryDescriptionCollection SummaryDescriptions { get; }
        DataSourceSummaryScope SummaryScope { get; set; }
        bool IsFilteringSupported { get; }
        bool IsSortingSupported { get; }
        bool IsGroupingSupported { get; }
        bool IsItemIndexLookupSupported { get; }
        bool IsKeyIndexLookupSupported { get; }
        bool NotifyUsingSourceIndexes { get; }
        DataSourcePageLoadedCallback PageLoaded { get; set; }
        DataSourceBatchCompletedCallback BatchCompleted { get; set; }
        int PageSizeRequested { get; set; }
        string[] PropertiesRequested { get; set; }
        IDataSourceDataProviderUpdateNotifier UpdateNotifier { get; set; }
        void AddPageRequest(int pageIndex, DataSourcePageRequestPriority priority);
        void RemovePageRequest(int pageIndex);
        void RemoveAllPageRequests();
        void Close();
        void FlushAutoRefresh();
        void QueueAutoRefresh();
        void Refresh();
        object GetItemValue(object item, string valueName);
        int IndexOfItem(object item);
        int IndexOfKey(object[] key);
        DataSourceSchemaPropertyType ResolveSchemaPropertyType(string propertyPath);
        void CreateBatchRequest(Transactions.TransactionState[] changes);
        void SetItemValue(object item, string valueName, object value);
        void RemoveItem(object item);
        void AddItem(object item);
    }

    /// <summary>
    /// A data source that loads its items page by page from an <see cref="IDataSourceVirtualDataProvider"/>
    /// and caches them (pages beyond <see cref="MaxCachedPages"/> are dropped, oldest first).
    /// </summary>
    public class VirtualDataSource : DependencyObject, IDataSourceDataProviderUpdateNotifier
    {
        public static readonly DependencyProperty ActualCountProperty =
            DependencyProperty.Register(nameof(ActualCount), typeof(int), typeof(VirtualDataSource), new PropertyMetadata(0));

        private readonly Dictionary<int, IDataSourcePage> pages = new Dictionary<int, IDataSourcePage>();
        private readonly LinkedList<int> pageOrder = new LinkedList<int>();
        private IDataSourceVirtualDataProvider actualDataProvider;
        private IDataSourceSchema actualSchema;
        private bool deferAutoRefresh;
        private bool refreshQueued;
        private int actualPageSize;

        public VirtualDataSource()
        {
            this.SortDescriptions.CollectionChanged += (s, e) => this.QueueAutoRefresh();
        }

        public event DataSourceSchemaChangedHandler SchemaChanged;

        public IDataSourceVirtualDataProvider ActualDataProvider
        {
            get
            {
                if (this.actualDataProvider == null)
                {
                    this.actualDataProvider = this.ResolveDataProviderOverride();
                    if (this.actualDataProvider != null)
                    {
                        this.actualDataProvider.SchemaChanged += this.OnProviderSchemaChanged;
                        this.actualDataProvider.PageLoaded = this.OnPageLoaded;
                        this.actualDataProvider.UpdateNotifier = this;
                        this.actualDataProvider.PageSizeRequested = this.PageSizeRequested;
                        this.actualDataProvider.PropertiesRequested = this.PropertiesRequested;
                        this.actualDataProvider.ExecutionContext ??= new DispatcherExecutionContext(this.Dispatcher);
                    }
                }

                return this.actualDataProvider;
            }
        }

        public IDataSourceSchema ActualSchema => this.actualSchema;

        public int ActualCount
        {
            get => (int)this.GetValue(ActualCountProperty);
            private set => this.SetValue(ActualCountProperty, value);
        }

        public int MaxCachedPages { get; set; } = 200;

        private int pageSizeRequested = 50;

        public int PageSizeRequested
        {
            get => this.pageSizeRequested;
            set
            {
                this.pageSizeRequested = value;
                if (this.actualDataProvider != null)
                    this.actualDataProvider.PageSizeRequested = value;
                this.QueueAutoRefresh();
            }
        }

        private string[] propertiesRequested;

        public string[] PropertiesRequested
        {
            get => this.propertiesRequested;
            set
            {
                this.propertiesRequested = value;
                if (this.actualDataProvider != null)
                    this.actualDataProvider.PropertiesRequested = value;
                this.QueueAutoRefresh();
            }
        }

        internal SortDescriptionCollection SortDescriptions { get; } = new SortDescriptionCollection();

        public FilterExpressionCollection FilterExpressions => this.ActualDataProvider?.FilterExpressions;

        public IDataSourceDataProviderUpdateNotifier UpdateNotifier { get; set; }

        public bool DeferAutoRefresh
        {
            get => this.deferAutoRefresh;
            set
            {
                this.deferAutoRefresh = value;
                if (!value && this.refreshQueued)
                    this.QueueAutoRefresh();
            }
        }

        protected virtual IDataSourceVirtualDataProvider ResolveDataProviderOverride() => null;

        /// <summary>Drops the cached pages and asks the provider again (now, or when auto refresh is no longer deferred).</summary>
        public void QueueAutoRefresh()
        {
            this.refreshQueued = true;
            if (this.deferAutoRefresh)
                return;
            var provider = this.ActualDataProvider;
            if (provider == null)
                return;
            this.refreshQueued = false;
            lock (this.pages)
            {
                this.pages.Clear();
                this.pageOrder.Clear();
            }

            var sorts = provider.SortDescriptions;
            if (sorts != null)
            {
                sorts.Clear();
                foreach (var sd in this.SortDescriptions)
                    sorts.Add(sd);
            }

            provider.QueueAutoRefresh();
        }

        /// <summary>The cached item at <paramref name="index"/>; null (and a page request) when its page is not loaded yet.</summary>
        public object GetItemAtIndex(int index)
        {
            int pageSize = this.actualPageSize > 0 ? this.actualPageSize : Math.Max(1, this.PageSizeRequested);
            int pageIndex = index / pageSize;
            lock (this.pages)
            {
                if (this.pages.TryGetValue(pageIndex, out var page))
                {
                    int offset = index - pageIndex * pageSize;
                    return offset < page.Count() ? page.GetItemAtIndex(offset) : null;
                }
            }

            this.ActualDataProvider?.AddPageRequest(pageIndex, DataSourcePageRequestPriority.Normal);
            return null;
        }

        private void OnProviderSchemaChanged(object sender, DataSourceDataProviderSchemaChangedEventArgs args)
        {
            this.actualSchema = args.Schema;
            this.ActualCount = args.Count;
            this.SchemaChanged?.Invoke(this, new DataSourceSchemaChangedEventArgs(args.Schema, args.Count));
        }

        private void OnPageLoaded(IDataSourcePage page, int currentFullCount, int actualPageSize)
        {
            this.actualPageSize = actualPageSize;
            if (page.Schema() != null && this.actualSchema == null)
            {
                this.actualSchema = page.Schema();
                this.SchemaChanged?.Invoke(this, new DataSourceSchemaChangedEventArgs(this.actualSchema, currentFullCount));
            }

            if (page.PageIndex() >= 0)
            {
                lock (this.pages)
                {
                    this.pages[page.PageIndex()] = page;
                    this.pageOrder.Remove(page.PageIndex());
                    this.pageOrder.AddLast(page.PageIndex());
                    while (this.MaxCachedPages > 0 && this.pageOrder.Count > this.MaxCachedPages)
                    {
                        this.pages.Remove(this.pageOrder.First.Value);
                        this.pageOrder.RemoveFirst();
                    }
                }
            }

            this.ActualCount = Math.Max(0, currentFullCount);
            if (page.PageIndex() >= 0 && page.Count() > 0 && this.UpdateNotifier is IDataSourceUpdateNotifier notifier)
                notifier.RangeActualized(page.PageIndex() * actualPageSize, page.PageIndex() * actualPageSize + page.Count() - 1);
        }

        /// <summary>The first index the consumer shows; with <see cref="LastVisibleIndexRequested"/> it decides which pages are requested.</summary>
        public int FirstVisibleIndexRequested
        {
            get => this.firstVisible;
            set
            {
                this.firstVisible = value;
                this.RequestVisiblePages();
            }
        }

        public int LastVisibleIndexRequested
        {
            get => this.lastVisible;
            set
            {
                this.lastVisible = value;
                this.RequestVisiblePages();
            }
        }

        private int firstVisible = -1;
        private int lastVisible = -1;

        private void RequestVisiblePages()
        {
            if (this.firstVisible < 0 || this.lastVisible < this.firstVisible || this.ActualDataProvider == null)
                return;
            int pageSize = this.actualPageSize > 0 ? this.actualPageSize : Math.Max(1, this.PageSizeRequested);
            for (int p = this.firstVisible / pageSize; p <= this.lastVisible / pageSize; p++)
            {
                bool loaded;
                lock (this.pages)
                    loaded = this.pages.ContainsKey(p);
                if (!loaded)
                    this.ActualDataProvider.AddPageRequest(p, DataSourcePageRequestPriority.High);
            }
        }

        void IDataSourceDataProviderUpdateNotifier.NotifySetItem(int index, object oldItem, object newItem) => this.UpdateNotifier?.NotifySetItem(index, oldItem, newItem);

        void IDataSourceDataProviderUpdateNotifier.NotifyClearItems()
        {
            lock (this.pages)
            {
                this.pages.Clear();
                this.pageOrder.Clear();
            }

            this.UpdateNotifier?.NotifyClearItems();
        }

        void IDataSourceDataProviderUpdateNotifier.NotifyInsertItem(int index, object newItem) => this.UpdateNotifier?.NotifyInsertItem(index, newItem);

        void IDataSourceDataProviderUpdateNotifier.NotifyRemoveItem(int index, object oldItem) => this.UpdateNotifier?.NotifyRemoveItem(index, oldItem);

        private sealed class DispatcherExecutionContext : IDataSourceExecutionContext
        {
            private readonly System.Windows.Threading.Dispatcher dispatcher;

            public DispatcherExecutionContext(System.Windows.Threading.Dispatcher dispatcher) => this.dispatcher = dispatcher;

            public void Execute(Action action) => this.dispatcher.Invoke(action);

            public void EnqueueAction(Action action) => this.dispatcher.BeginInvoke(action);
        }
    }

    /// <summary>Settings handed to an <see cref="AsyncVirtualDataSourceProviderWorker"/>.</summary>
    public class AsyncVirtualDataSourceDataProviderWorkerSettings
    {
        public int PageSizeRequested { get; set; }
        public int TimeoutMilliseconds { get; set; } = 10000;
        public DataSourcePageLoadedCallback PageLoaded { get; set; }
        public IDataSourceExecutionContext ExecutionContext { get; set; }
    }

    public class AsyncDataSourcePageTaskHolder
    {
        public Task Task { get; set; }
    }

    public class AsyncDataSourcePageRequest
    {
        public AsyncDataSourcePageRequest(int index, DataSourcePageRequestPriority priority)
        {
            this.Index = index;
            this.Priority = priority;
        }

        public int Index { get; }
        public DataSourcePageRequestPriority Priority { get; set; }
        public bool IsDone { get; set; }
        public AsyncDataSourcePageTaskHolder TaskHolder { get; set; }
    }

    public class AsyncVirtualDataSourceProviderTaskDataHolder
    {
        public int PageIndex { get; set; }
        public int ActualPageSize { get; set; }
        public int ActualCount { get; set; }
    }

    /// <summary>
    /// Works off page requests on a background loop: each request gets a task from <see cref="MakeTaskForRequest"/>,
    /// and each finished task goes to <see cref="ProcessCompletedTask"/>. Failed pages are retried by <see cref="RetryIndex"/>.
    /// </summary>
    public abstract class AsyncVirtualDataSourceProviderWorker
    {
        private readonly List<AsyncDataSourcePageRequest> requests = new List<AsyncDataSourcePageRequest>();
        private readonly AutoResetEvent wake = new AutoResetEvent(false);
        private readonly int timeoutMilliseconds;
        private bool isShutdown;

        protected AsyncVirtualDataSourceProviderWorker(AsyncVirtualDataSourceDataProviderWorkerSettings settings)
        {
            this.ActualPageSize = settings.PageSizeRequested;
            this.PageLoaded = settings.PageLoaded;
            this.ExecutionContext = settings.ExecutionContext;
            this.timeoutMilliseconds = settings.TimeoutMilliseconds;
            this.Initialize();
        }

        protected object SyncLock { get; } = new object();

        /// <summary>Requests whose task is running.</summary>
        protected List<AsyncDataSourcePageRequest> Tasks { get; } = new List<AsyncDataSourcePageRequest>();

        protected int ActualPageSize { get; set; }
        protected int ActualCount { get; set; }
        protected IDataSourceSchema ActualSchema { get; set; }
        protected bool PopulatedActualPageSize { get; set; }
        protected IDataSourceExecutionContext ExecutionContext { get; }
        protected DataSourcePageLoadedCallback PageLoaded { get; }

        public bool IsShutdown
        {
            get { lock (this.SyncLock) return this.isShutdown; }
        }

        protected virtual void Initialize()
        {
        }

        protected abstract void MakeTaskForRequest(AsyncDataSourcePageRequest request, int retryDelay);

        protected abstract void ProcessCompletedTask(AsyncDataSourcePageTaskHolder completedTask, int currentDelay, int pageIndex, AsyncVirtualDataSourceProviderTaskDataHolder taskDataHolder);

        public bool AddPageRequest(int index, DataSourcePageRequestPriority priority)
        {
            lock (this.SyncLock)
            {
                if (this.isShutdown)
                    return false;
                var existing = this.requests.FirstOrDefault(r => r.Index == index);
                if (existing == null)
                    this.requests.Add(new AsyncDataSourcePageRequest(index, priority));
                else if (priority == DataSourcePageRequestPriority.High)
                    existing.Priority = priority;
            }

            this.wake.Set();
            return true;
        }

        public void RemovePageRequest(int index)
        {
            lock (this.SyncLock)
                this.requests.RemoveAll(r => r.Index == index);
        }

        public void RemoveAllPageRequests()
        {
            lock (this.SyncLock)
                this.requests.Clear();
        }

        public void Shutdown()
        {
            lock (this.SyncLock)
            {
                this.isShutdown = true;
                this.requests.Clear();
            }

            this.wake.Set();
        }

        protected bool IsLastPage(int pageIndex)
        {
            return this.ActualPageSize > 0 && this.ActualCount >= 0 && (pageIndex + 1) * this.ActualPageSize >= this.ActualCount;
        }

        /// <summary>Queues the page again after a growing delay.</summary>
        protected void RetryIndex(int pageIndex, int currentDelay)
        {
            int delay = Math.Min(Math.Max(currentDelay, 100) * 2, 10000);
            Task.Delay(delay).ContinueWith(_ => this.AddPageRequest(pageIndex, DataSourcePageRequestPriority.Normal));
        }

        /// <summary>The worker loop: runs until <see cref="Shutdown"/>.</summary>
        protected void DoWork()
        {
            while (true)
            {
                AsyncDataSourcePageRequest next = null;
                List<AsyncDataSourcePageRequest> finished;
                lock (this.SyncLock)
                {
                    if (this.isShutdown)
                        return;
                    next = this.requests.OrderByDescending(r => r.Priority).FirstOrDefault();
                    if (next != null)
                        this.requests.Remove(next);
                    finished = this.Tasks.Where(t => t.TaskHolder?.Task == null || t.TaskHolder.Task.IsCompleted).ToList();
                    foreach (var f in finished)
                        this.Tasks.Remove(f);
                }

                if (next != null)
                    this.MakeTaskForRequest(next, 0);

                foreach (var f in finished)
                {
                    f.IsDone = true;
                    this.ProcessCompletedTask(f.TaskHolder, 0, f.Index, new AsyncVirtualDataSourceProviderTaskDataHolder { PageIndex = f.Index, ActualPageSize = this.ActualPageSize, ActualCount = this.ActualCount });
                }

                if (next == null && finished.Count == 0)
                {
                    Task[] running;
                    lock (this.SyncLock)
                        running = this.Tasks.Select(t => t.TaskHolder?.Task).Where(t => t != null).ToArray();
                    if (running.Length > 0)
                        Task.WaitAny(running, Math.Max(50, Math.Min(this.timeoutMilliseconds, 500)));
                    else
                        this.wake.WaitOne(500);
                }
            }
        }
    }
}

namespace Infragistics.Controls.DataSource.Transactions
{
    public class TransactionState
    {
        public object Item { get; set; }
        public string PropertyName { get; set; }
        public object Value { get; set; }
    }
}
