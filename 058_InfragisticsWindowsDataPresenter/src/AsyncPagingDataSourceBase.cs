/*
 * Presents a paged, asynchronously loaded VirtualDataSource to a WPF data presenter as a
 * collection view made of DynamicDataItem slots. The slots start as placeholders and are filled or
 * updated each time a range of rows is actualized, with a Replace notification for each row. The
 * constructor creates the underlying source with auto refresh deferred, and the first
 * SchemaChanged event narrows the requested properties and releases that deferral. VerifySchema
 * then builds the shared item context and moves the status to Ready. Every change of the
 * underlying ActualCount, delivered through a one-way binding, discards the cached slots. Sort,
 * filter and cache-reset work requested inside a DeferRefresh block is flagged and replayed once
 * the outermost block is disposed, and filter changes are also throttled by a timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Infragistics.Windows.Controls;

using Infragistics.Windows.Data;
using Infragistics.Windows.DataSources;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using Infragistics.Controls.DataSource;
using Infragistics.Windows.Internal;
using System.Windows.Data;
using DataSourceChangedEventHandler = Infragistics.Controls.DataSource.DataSourceChangedEventHandler;
using System.Windows.Threading;

namespace Infragistics.Windows.DataPresenter.DataSources
{
    #region AsyncPagingDataSourceBase


    /// <summary>
    /// Only one consumer can be attached at a time, held by a weak reference. The view is
    /// read-only: every IEditableCollectionView edit operation throws NotSupportedException.
    /// Freezing throws, and cloning through Freezable yields no new instance.
    /// </summary>
    public abstract class AsyncPagingDataSourceBase
        : System.Windows.Freezable, 
            System.Collections.IEnumerable,
            System.ComponentModel.ICollectionView, 
            System.Collections.Specialized.INotifyCollectionChanged,
            System.ComponentModel.IEditableCollectionView, 
            System.ComponentModel.ITypedList,
            IAsyncPagingDataSource
    {
        #region Private Variables

        /// <summary>
        /// Created once in the constructor by CreateUnderlyingDataSource and never replaced.
        /// Paging, sorting, filtering, counts and row values all come from this source.
        /// </summary>
        private Infragistics.Controls.DataSource.VirtualDataSource _underlyingVirtualDataSource;
        /// <summary>
        /// Built from the current schema plus the underlying PropertiesRequested, and shared by
        /// every placeholder and filled item. It is dropped and rebuilt only when a schema arrives
        /// that is not logically equivalent to the previous one.
        /// </summary>
        private DynamicDataItemContext _dynamicDataItemContext;
        /// <summary>
        /// The last schema seen by VerifySchema, compared by reference with the underlying
        /// ActualSchema to detect a change.
        /// </summary>
        private IDataSourceSchema _currentSchema;
        /// <summary>
        /// Starts as Loading and becomes Ready once a schema has been recorded. IndexOf returns -1
        /// and GetItemProperties throws until it is Ready.
        /// </summary>
        private AsyncPagingDataSourceStatus _currentStatus;
        /// <summary>
        /// A null reference means no consumer is registered; a non-null reference whose target has
        /// been collected counts as unregistered for IsConsumerRegistered.
        /// </summary>
        private WeakReference _currentConsumer;
        /// <summary>
        /// -1 means the current position is before the first item; Count means it is after the last
        /// item.
        /// </summary>
        private int    _currentPosition;
        /// <summary>
        /// Always read through the DataItems property, which creates the array lazily.
        /// ClearDataItemsSparseArray sets this field to null, so the next access starts from an
        /// empty array.
        /// </summary>
        private AsyncPagingDataSourceSparseArray _dataItems;
        private System.ComponentModel.SortDescriptionCollection _sortDescriptions;
        /// <summary>
        /// Nesting depth of open DeferRefresh blocks; while it is above zero, the currency getters
        /// throw and sort, filter and cache-reset work is postponed.
        /// </summary>
        private int _collectionViewRefreshDeferCount = 0;
        /// <summary>
        /// These flags record which kinds of work arrived during a deferral, so RefreshPrivate runs
        /// each kind at most once, however many changes came in.
        /// </summary>
        private bool _sortDescriptionsChangedWhileDeferred = false;
        private bool _resetCachedDataReceivedWhileDeferred = false;
        private bool _needsRefresh = false;
        private bool _isCurrentBeforeFirst = false;
        private bool _isCurrentAfterLast = false;
        private object  _currentItem;
        private System.Globalization.CultureInfo _culture;

        /// <summary>
        /// Guards CurrentChanged against re-entrant raising while a handler is still running.
        /// </summary>
        private EventMonitor    _currentChangedMonitor;
        private Predicate<object> _currentFilterPredicate;

        private bool _filterCriteriaChangedWhileDeferred = false;
        /// <summary>
        /// One tuple per filtered field, holding its name, its type and its condition group. The
        /// value stays null until the first criteria change.
        /// </summary>
        private IEnumerable<Tuple<string, Type, ConditionGroup>> _filterCriteria = null;
        private LogicalOperator _filterCriteriaOverallLogicalOperator = LogicalOperator.And;
        /// <summary>
        /// Makes the next actualized range discard every cached slot before filling, so rows
        /// fetched under the old filter are not reused.
        /// </summary>
        private bool _filterCriteriaChangedSinceLastRangeActualized = false;
        /// <summary>
        /// TickCount of the last throttled filter change. Zero means no throttle window is open, so
        /// the next change starts one.
        /// </summary>
        private int _lastFilterCriteriaChangedTickCount = 0;
        private DispatcherTimer _filterProcessDelayTimer = null;
        /// <summary>
        /// Both values are in milliseconds: the quiet period required before criteria are applied,
        /// and the timer period used to check for it.
        /// </summary>
        private const double FILTER_PROCESS_DELAY = 500;
        private const double FILTER_TIMER_INTERVAL = 500;

        #endregion  //Private Variables

        #region Constructor

        /// <summary>
        /// The constructor sets the field defaults that the rest of the class relies on: Loading
        /// status, a deferred underlying source, the bridge and bindings, and a position before the
        /// first item.
        /// </summary>
        public AsyncPagingDataSourceBase()
        {
            _currentStatus = AsyncPagingDataSourceStatus.Loading;

            _underlyingVirtualDataSource = this.CreateUnderlyingDataSource();

            // Auto refresh stays deferred until OnUnderlyingDataSource_SchemaChanged has set
            // PropertiesRequested. That handler turns it off again, so the first fetch already
            // uses the narrowed property list.
            _underlyingVirtualDataSource.DeferAutoRefresh = true;
            _underlyingVirtualDataSource.SchemaChanged += new DataSourceSchemaChangedHandler(OnUnderlyingDataSource_SchemaChanged);
            // The bridge routes the underlying source's item notifications to the internal
            // OnUnderlyingDataSource_* methods of this instance.
            _underlyingVirtualDataSource.UpdateNotifier = new DataSourceNotificationBridge(this);

            // If a schema is already available, SchemaChanged may not be raised for it, so the
            // ready handling runs at once. This builds the item context and syncs the count.
            if (_underlyingVirtualDataSource.ActualSchema != null)
                this.OnUnderlyingDataSource_Ready();

            // A private dependency property is bound to ActualCount so that its change callback
            // fires on every count change. The callback then resets the cached slots.
            System.Windows.Data.BindingOperations.SetBinding(this, 
                AsyncPagingDataSourceBase.UnderlyingDataSourceActualCountProperty,
                new Binding()
                {
                    Source = _underlyingVirtualDataSource,
                    Path = new PropertyPath("ActualCount"),
                    Mode = BindingMode.OneWay
                });

            _currentChangedMonitor = new EventMonitor();

            // The position starts as -1, before the first item, matching the state that
            // ClearDataItemsSparseArray restores.
            _currentPosition = -1;
            _isCurrentBeforeFirst = true;
        }

        protected override System.Windows.Freezable CreateInstanceCore()
        {
            //This object cannot be shared across DataPresenters - must be unique
            return null;
        }

        protected override bool FreezeCore(bool isChecking)
        {
            //This object cannot be frozen.
            //
            throw new NotSupportedException("AsyncPagingDataSourceBase cannot be frozen!");
        }

        #endregion  //Constructor

        #region Dependency Properties

        #region FieldsRequested

        /// <summary>
        /// Lists the field names to fetch, in the order wanted.
        /// OnUnderlyingDataSource_SchemaChanged reads it, and null or empty means every schema
        /// property is used. Because the change callback does nothing, a new value only takes
        /// effect at the next schema change.
        /// </summary>
        public String[] FieldsRequested
        {
            get
            {
                return (String[])this.GetValue(FieldsRequestedProperty);
            }
            set
            {
                this.SetValue(FieldsRequestedProperty, value);
            }
        }

        public static readonly DependencyProperty FieldsRequestedProperty = DependencyProperty.Register(
            "FieldsRequested",
            typeof(String[]),
            typeof(AsyncPagingDataSourceBase),
            new PropertyMetadata(null, (DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
            {
                AsyncPagingDataSourceBase instance = (AsyncPagingDataSourceBase)sender;
                instance.OnFieldsRequestedChanged((String[])e.OldValue, (String[])e.NewValue);
            }));

        private void OnFieldsRequestedChanged(String[] oldValue, String[] newValue)
        {
            //Not doing anything here as the schema will update this property later, if required.
        }

        #endregion  //FieldsRequested

        #region MaxCachedPages

        /// <summary>
        /// The value is forwarded to the underlying source on every change. It defaults to 200.
        /// </summary>
        public int MaxCachedPages
        {
            get
            {
                return (int)this.GetValue(MaxCachedPagesProperty);
            }
            set
            {
                this.SetValue(MaxCachedPagesProperty, value);
            }
        }

        public static readonly DependencyProperty MaxCachedPagesProperty = DependencyProperty.Register(
            "MaxCachedPages",
            typeof(int),
            typeof(AsyncPagingDataSourceBase),
            new PropertyMetadata(200, (DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
            {
                AsyncPagingDataSourceBase instance = (AsyncPagingDataSourceBase)sender;
                instance.OnMaxCachedPagesChanged(Convert.ToInt32(e.OldValue), Convert.ToInt32(e.NewValue));
            }),
            (o) =>
            {
                int i = Convert.ToInt32(o);
                // Only 6 to 999 pass validation: 5 and 1000 are rejected, and WPF then throws an
                // ArgumentException from SetValue.
                return i > 5 && i < 1000;
            });

        private void OnMaxCachedPagesChanged(int oldValue, int newValue)
        {
            this.UnderlyingVirtualDataSource.MaxCachedPages = newValue;
        }

        #endregion //MaxCachedPages

        #region PageSizeRequested

        /// <summary>
        /// Uses the same 6 to 999 validation as MaxCachedPages. The value is forwarded only while
        /// the underlying source has an ActualDataProvider; otherwise it is stored here and the
        /// underlying source keeps its own value.
        /// </summary>
        public int PageSizeRequested
        {
            get
            {
                return (int)this.GetValue(PageSizeRequestedProperty);
            }
            set
            {
                this.SetValue(PageSizeRequestedProperty, value);
            }
        }

        public static readonly DependencyProperty PageSizeRequestedProperty = DependencyProperty.Register(
            "PageSizeRequested",
            typeof(int),
            typeof(AsyncPagingDataSourceBase),
            new PropertyMetadata(200, (DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
            {
                AsyncPagingDataSourceBase instance = (AsyncPagingDataSourceBase)sender;
                instance.OnPageSizeRequestedChanged(Convert.ToInt32(e.OldValue), Convert.ToInt32(e.NewValue));
            }),
            (o) =>
            {
                int i = Convert.ToInt32(o);
                return i > 5 && i < 1000;
            });

        private void OnPageSizeRequestedChanged(int oldValue, int newValue)
        {
            if (this.UnderlyingVirtualDataSource.ActualDataProvider != null)
            {
                this.UnderlyingVirtualDataSource.PageSizeRequested = newValue;
            }
        }

        #endregion //PageSizeRequested

        #region RecordCount

        /// <summary>
        /// Identifies the read-only <see cref="RecordCount"/> dependency property.
        /// </summary>
        private static readonly DependencyPropertyKey RecordCountPropertyKey = DependencyProperty.RegisterReadOnly(
            "RecordCount",
            typeof(int),
            typeof(AsyncPagingDataSourceBase),
            new FrameworkPropertyMetadata(0));

        /// <summary>
        /// Updated only by SyncDataItemsCount, to the slot count after growth, so it changes
        /// whenever Count, GetItemAt or a range fill triggers a sync.
        /// </summary>
        [Browsable(false)]
        [Bindable(true)]
        public int RecordCount
        {
            get
            {
                return (int)this.GetValue(AsyncPagingDataSourceBase.RecordCountProperty);
            }
            internal set
            {
                this.SetValue(RecordCountPropertyKey, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="RecordCount"/> dependency property
        /// </summary>
        public static readonly DependencyProperty RecordCountProperty = RecordCountPropertyKey.DependencyProperty;        

        #endregion //RecordCount

        #region UnderlyingDataSourceActualCount

        /// <summary>
        /// Exists only to observe ActualCount through the binding set up in the constructor.
        /// Nothing writes to it directly.
        /// </summary>
        private static readonly DependencyProperty UnderlyingDataSourceActualCountProperty = DependencyProperty.Register(
            "UnderlyingDataSourceActualCount",
            typeof(int),
            typeof(AsyncPagingDataSourceBase),
            new PropertyMetadata(0, (DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
            {
                AsyncPagingDataSourceBase instance = (AsyncPagingDataSourceBase)sender;
                instance.OnUnderlyingDataSourceActualCountChanged(Convert.ToInt32(e.OldValue), Convert.ToInt32(e.NewValue));
            }));        

        /// <summary>
        /// Any count change, including plain growth, discards every cached slot and raises Reset.
        /// If a DeferRefresh block is open, this is postponed to RefreshPrivate.
        /// </summary>
        private void OnUnderlyingDataSourceActualCountChanged(int oldValue, int newValue)
        {
            this.ResetCachedData();
        }

        private int UnderlyingDataSourceActualCount
        {
            get
            {
                return (int)this.GetValue(UnderlyingDataSourceActualCountProperty);
            }
        }

        #endregion //UnderlyingDataSourceActualCount

        #endregion //Dependency Properties

        #region Protected Properties

        /// <summary>
        /// True only while a reference is held and its target is still alive.
        /// </summary>
        protected bool IsConsumerRegistered
        {
            get { return _currentConsumer != null && _currentConsumer.Target != null && _currentConsumer.IsAlive; }
        }
        protected bool IsCollectionViewRefreshDeferred
        {
            get { return _collectionViewRefreshDeferCount > 0; }
        }

        #region CanFilter

        /// <summary>
        /// Derived classes override these capability flags. The ICollectionView members report them
        /// unchanged.
        /// </summary>
        protected virtual bool CanFilter
        {
            get { return false; }
        }

        #endregion //CanFilter

        #region CanGroup

        protected virtual bool CanGroup
        {
            get { return false; }
        }

        #endregion //CanGroup

        #region CanSort

        protected virtual bool CanSort
        {
            get { return false; }
        }

        #endregion //CanSort

        #region IsDistinctValuesSupported

        protected virtual bool IsDistinctValuesSupported
        {
            get { return false; }
        }

        #endregion //IsDistinctValuesSupported

        #region CurrentConsumer
        
        /// <summary>
        /// Returns null when no consumer is registered or when it has been garbage collected.
        /// </summary>
        private IAsyncPagingDataSourceConsumer CurrentConsumer
        {
            get
            {
                return this.IsConsumerRegistered == false ? null : CoreUtilities.GetWeakReferenceTargetSafe(_currentConsumer) as IAsyncPagingDataSourceConsumer; 
            }
        }

        #endregion //CurrentConsumer

        #region CurrentPosition

        /// <summary>
        /// Throws InvalidOperationException while a DeferRefresh block is open, so every internal
        /// move that reads it is blocked during deferral as well.
        /// </summary>
        private int CurrentPosition
        {
            get
            {
                VerifyRefreshNotDeferred();
                return _currentPosition;
            }
        }

        #endregion //CurrentPosition

        #region DataItems
        
        /// <summary>
        /// Each new array gets OnCreatePlaceholder as its callback, so slots that have not been
        /// filled yet are placeholders built on the current item context.
        /// </summary>
        private AsyncPagingDataSourceSparseArray DataItems
        {
            get
            {
                if (_dataItems == null)
                {
                    _dataItems = new AsyncPagingDataSourceSparseArray();
                    _dataItems.CreatePlaceholderCallback = OnCreatePlaceholder;
                }

                return _dataItems;
            }
        }

        #endregion //DataItems

        #region FilterProcessDelayTimer
        
        /// <summary>
        /// Created on first use. It ticks every 500 ms at Render priority, and each tick runs
        /// ProcessFilterCriteria.
        /// </summary>
        private DispatcherTimer FilterProcessDelayTimer
        {
            get
            {
                if (_filterProcessDelayTimer == null)
                {
                    _filterProcessDelayTimer = new DispatcherTimer(DispatcherPriority.Render);
                    _filterProcessDelayTimer.Interval = TimeSpan.FromMilliseconds(FILTER_TIMER_INTERVAL);
                    _filterProcessDelayTimer.Tick += OnFilterProcessDelayTimer_Tick;
                }

                return _filterProcessDelayTimer;
            }
        }

        #endregion //FilterProcessDelayTimer

        #region IsCurrentInSync
        
        /// <summary>
        /// Compares by reference the item at the current position with the stored current item.
        /// Reading GetItemAt also updates the requested visible range as a side effect.
        /// </summary>
        private bool IsCurrentInSync
        {
            get
            {
                if (this.IsCurrentInView)
                    return (this.GetItemAt(this.CurrentPosition) == ((ICollectionView)this).CurrentItem);

                return ((ICollectionView)this).CurrentItem == null;
            }
        }

        #endregion //IsCurrentInSync

        #region IsCurrentInView
        
        /// <summary>
        /// Reading Count syncs the slot array. For example, with 10 items a position of 10 or -1 is
        /// out of view.
        /// </summary>
        private bool IsCurrentInView
        {
            get
            {
                this.VerifyRefreshNotDeferred();

                return (0 <= this.CurrentPosition && this.CurrentPosition < this.Count);
            }
        }

        #endregion //IsCurrentInView

        protected Infragistics.Controls.DataSource.VirtualDataSource UnderlyingVirtualDataSource 
        { 
            get{ return _underlyingVirtualDataSource; } 
        }

        #endregion //Protected Properties

        #region Protected/Internal Methods

        /// <summary>
        /// Called from the base constructor, before any derived constructor body runs, so an
        /// override can use only state that exists before its own constructor body.
        /// </summary>
        protected virtual Infragistics.Controls.DataSource.VirtualDataSource CreateUnderlyingDataSource()
        {
            return new Infragistics.Controls.DataSource.VirtualDataSource();
        }

        /// <summary>
        /// Runs once, after the outermost DeferRefresh block is disposed and the deferred sort,
        /// reset and filter work has been replayed.
        /// </summary>
        protected virtual void OnEndDeferCollectionViewRefresh()
        {
        }

        #endregion //Protected/Internal Methods

        #region Private Methods

        #region AreSchemasLogicallyEquivalent

        /// <summary>
        /// Two schemas are equivalent only when names and types match position by position. For
        /// example, names A,B and B,A are not equivalent. A null on either side returns false, so
        /// the first schema always counts as a change.
        /// </summary>
        private bool AreSchemasLogicallyEquivalent(IDataSourceSchema schema1, IDataSourceSchema schema2)
        {
            if (schema1 == null || schema2 == null)
                return false;

            if (schema1.PropertyNames.Length != schema2.PropertyNames.Length)
                return false;

            if (schema1.PropertyTypes.Length != schema2.PropertyTypes.Length)
                return false;

            int propertyCount = schema1.PropertyNames.Length;
            String[] pn1 = schema1.PropertyNames;
            String[] pn2 = schema2.PropertyNames;
            DataSourceSchemaPropertyType[] pt1 = schema1.PropertyTypes;
            DataSourceSchemaPropertyType[] pt2 = schema2.PropertyTypes;
            
            for (int i = 0; i < propertyCount; i++)
            {
                if (pn1[i] != pn2[i])
                    return false;

                if (pt1[i] != pt2[i])
                    return false;
            }

            return true;
        }

        #endregion //AreSchemasLogicallyEquivalent

        #region ClearDataItemsSparseArray
        /// <summary>
        /// Throws while deferred. When an array exists, it drops it, resets currency to
        /// before-first and returns true; with nothing to clear it returns false and raises
        /// nothing. Reset is raised only when canSendReset is true.
        /// </summary>
        private bool ClearDataItemsSparseArray(bool canSendReset = true)
        {
            this.VerifyRefreshNotDeferred();

            if (this._dataItems != null)
            {
                // The placeholder callback is unhooked before clearing, so the discarded array no
                // longer refers to this instance's factory.
                this._dataItems.CreatePlaceholderCallback = null;
                this._dataItems.Clear();
                this._dataItems = null;

                _currentItem = null;
                _currentPosition = -1;
                _isCurrentAfterLast = false;
                _isCurrentBeforeFirst = true;

                if (canSendReset)
                    this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

                return true;
            }

            return false;
        }
        #endregion //ClearDataItemsSparseArray

        #region ClearDynamicDataItemContext

        private void ClearDynamicDataItemContext()
        {
            _dynamicDataItemContext = null;
        }

        #endregion //ClearDynamicDataItemContext

        #region CreateDynamicDataItemContext

        private void CreateDynamicDataItemContext(IDataSourceSchema forSchema)
        {
            // PropertiesRequested can be updated indirectly within the underlying data source schema event. We
            // should always use or pass PropertiesRequested from UnderlyingVirtualDataSource.
            //
            _dynamicDataItemContext = new DynamicDataItemContext(forSchema, this.UnderlyingVirtualDataSource.PropertiesRequested);
        }

        #endregion //CreateDynamicDataItemContext

        #region EndDeferCollectionViewRefresh

        /// <summary>
        /// Only the outermost release replays work. For example, with two nested DeferRefresh
        /// blocks, the first dispose leaves the count at 1 and does nothing, and the second brings
        /// it to 0 and replays. The count is clamped to 0 so extra decrements cannot make it
        /// negative.
        /// </summary>
        private void EndDeferCollectionViewRefresh()
        {
            _collectionViewRefreshDeferCount--;
            if (_collectionViewRefreshDeferCount < 1)
            {
                _collectionViewRefreshDeferCount = 0;
                this.RefreshPrivate();

                this.OnEndDeferCollectionViewRefresh();
            }
        }

        #endregion //EndDeferCollectionViewRefresh

        #region EnsureDataItemsPopulatedUpToIndex

        private void EnsureDataItemsPopulatedUpToIndex(int index)
        {
            if (index < 1)
                return;

            int currentDataItemCount = this.DataItems.Count;
            if (currentDataItemCount >= index)
                return;

            for (int i = currentDataItemCount; i < index; i++)
            {
                this.DataItems.Insert(i, new DynamicDataItem(_dynamicDataItemContext, null));
            }
        }

        #endregion //EnsureDataItemsPopulatedUpToIndex

        #region GetIsOkToChangeCurrent

        /// <summary>
        /// Raises CurrentChanging with cancellable arguments. A handler that sets Cancel blocks the
        /// move, and with no handlers the move is always allowed.
        /// </summary>
        private bool GetIsOkToChangeCurrent()
        {
            if (this.CurrentChanging != null)
            {
                System.ComponentModel.CurrentChangingEventArgs args = new System.ComponentModel.CurrentChangingEventArgs();
                this.CurrentChanging(this, args);

                return !args.Cancel;
            }

            return true;
        }

        #endregion //GetIsOkToChangeCurrent

        #region GetResolvedCount

        /// <summary>
        /// Syncs first, so the slot array and RecordCount have grown to ActualCount before the
        /// count is returned to Count and GetItemAt.
        /// </summary>
        private int GetResolvedCount()
        {
            this.SyncDataItemsCount();

            return _underlyingVirtualDataSource.ActualCount;
        }

        #endregion //GetResolvedCount

        #region MoveCurrentToPositionPrivate

        /// <summary>
        /// A negative position gives before-first at -1. A position at or past Count gives
        /// after-last at Count. For example, with 10 items, position 10 gives no current item,
        /// position 10, after-last true and before-first false.
        /// </summary>
        private void MoveCurrentToPositionPrivate(int position)
        {
            if (position < 0)
            {
                _isCurrentBeforeFirst = true;
                this.SetCurrent(null, -1);
            }
            else if (position >= this.Count)
            {
                _isCurrentAfterLast = true;
                this.SetCurrent(null, this.Count);
            }
            else
            {
                _isCurrentBeforeFirst = false;
                _isCurrentAfterLast = false;
                this.SetCurrent(this.DataItems[position], position);
            }
        }

        #endregion //MoveCurrentToPositionPrivate

        #region OnConsumerRegistered

        private void OnConsumerRegistered()
        {
            //Can be used to process requests pending while there was no consumer
        }

        #endregion //OnConsumerRegistered

        #region OnConsumerUnregistered

        private void OnConsumerUnregistered()
        {
            //Can be used to clean up / wind down processing
        }

        #endregion //OnConsumerUnregistered

        #region OnCreatePlaceholder

        /// <summary>
        /// Every placeholder has no data yet but shares the item context that is current when it is
        /// created.
        /// </summary>
        private DynamicDataItem OnCreatePlaceholder()
        {
            return new DynamicDataItem(_dynamicDataItemContext, null);
        }

        #endregion //OnCreatePlaceholder

        #region OnCurrentChanged

        /// <summary>
        /// If a handler moves currency again, Enter returns false and the nested CurrentChanged is
        /// not raised. The using block resets the monitor even when a handler throws.
        /// </summary>
        private void OnCurrentChanged()
        {
            if (this.CurrentChanged != null && _currentChangedMonitor.Enter())
            {
                using (_currentChangedMonitor)
                {
                    this.CurrentChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion //OnCurrentChanged

        #region OnFilterCriteriaChanged

        /// <summary>
        /// The criteria are stored and the range flag is set even during deferral, so the next
        /// actualized range still drops stale rows. Only the processing itself waits for
        /// RefreshPrivate.
        /// </summary>
        private void OnFilterCriteriaChanged(IEnumerable<Tuple<String, Type, ConditionGroup>> filterCriteria, LogicalOperator overallLogicalOperator)
        {
            _filterCriteria = filterCriteria;
            _filterCriteriaOverallLogicalOperator = overallLogicalOperator;
            _filterCriteriaChangedSinceLastRangeActualized = true;

            if (this.IsCollectionViewRefreshDeferred)
            {
                _filterCriteriaChangedWhileDeferred = true;
                return;
            }

            ProcessFilterCriteria();
        }

        #endregion //OnFilterCriteriaChanged

        #region OnFilterProcessDelayTimer_Tick

        /// <summary>
        /// The timer is stopped before processing, so ProcessFilterCriteria can restart it when
        /// changes are still arriving.
        /// </summary>
        private void OnFilterProcessDelayTimer_Tick(object sender, EventArgs e)
        {
            this.FilterProcessDelayTimer.Stop();
            this.ProcessFilterCriteria();
        }

        #endregion //OnFilterProcessDelayTimer_Tick

        #region OnSchemaChanged

        /// <summary>
        /// For a first schema, nothing is cleared, a context is built, the status becomes Ready and
        /// one Reset is raised. For an equivalent schema, only the Reset is raised. For a different
        /// schema, slots are cleared without their own Reset, a new context is built, the status is
        /// re-notified and a single Reset follows. ClearDataItemsSparseArray throws while a
        /// DeferRefresh block is open.
        /// </summary>
        private void OnSchemaChanged(IDataSourceSchema oldSchema, IDataSourceSchema newSchema)
        {
            bool schemasLogicallyEquivalent = this.AreSchemasLogicallyEquivalent(oldSchema, newSchema);

            bool dataItemsChanged = false;
            if (schemasLogicallyEquivalent == false && oldSchema != null)
            {
                this.ClearDynamicDataItemContext();

                // We'll raise our own reset if we need to raise one below.
                //
                dataItemsChanged = this.ClearDataItemsSparseArray(false);
            }

            if (newSchema != null && schemasLogicallyEquivalent == false)
            {
                this.CreateDynamicDataItemContext(newSchema);
            }

            // Forces a status notification even though the status stays Ready, so the consumer
            // learns that the field types have changed.
            bool isTypeChange = _currentSchema != null && oldSchema != null && schemasLogicallyEquivalent == false;
            this.UpdateStatus(_currentSchema == null ? AsyncPagingDataSourceStatus.Loading : AsyncPagingDataSourceStatus.Ready, isTypeChange);

            if (dataItemsChanged || (_currentStatus == AsyncPagingDataSourceStatus.Ready && newSchema != null))
            {
                this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        #endregion //OnSchemaChanged

        #region OnSortDescriptionsCollectionChanged

        /// <summary>
        /// Sort changes made inside DeferRefresh are copied only once, when the deferral ends.
        /// </summary>
        private void OnSortDescriptionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.IsCollectionViewRefreshDeferred)
            {
                _sortDescriptionsChangedWhileDeferred = true;
                return;
            }

            ProcessSortDescriptionsCollectionChanged();
        }

        #endregion //OnSortDescriptionsCollectionChanged

        #region ProcessFilterCriteria

        /// <summary>
        /// Criteria are applied only after a quiet period of at least 500 ms. For example, with
        /// changes at 0 and 300 ms, the tick at 500 sees a 200 ms gap, records 500 and restarts the
        /// timer. The tick at 1000 sees 500 ms and applies the criteria, resetting the count to 0.
        /// Without a registered consumer, the window closes but nothing is sent.
        /// </summary>
        private void ProcessFilterCriteria()
        {
            int timeOfCurrentChange = System.Environment.TickCount;

            if (_lastFilterCriteriaChangedTickCount == 0 ||
                (timeOfCurrentChange - _lastFilterCriteriaChangedTickCount < FILTER_PROCESS_DELAY))
            {
                _lastFilterCriteriaChangedTickCount = System.Environment.TickCount;

                if (this.FilterProcessDelayTimer.IsEnabled == false)//Start the timer if it's not already running
                {
                    this.FilterProcessDelayTimer.Start();
                }

                return;
            }

            _lastFilterCriteriaChangedTickCount = 0;//Reset the timer

            if (this.IsConsumerRegistered)
            {
                FilterCriteriaHelper.ProcessFilterCriteria(this, this.UnderlyingVirtualDataSource, _filterCriteria, _filterCriteriaOverallLogicalOperator);
            }
        }

        #endregion //ProcessFilterCriteria

        #region ProcessSortDescriptionsCollectionChanged

        /// <summary>
        /// The whole underlying sort list is replaced on every change, with auto refresh deferred,
        /// so the cleared state and each added entry are made as one batch.
        /// </summary>
        private void ProcessSortDescriptionsCollectionChanged()
        {
            _underlyingVirtualDataSource.DeferAutoRefresh = true;
            Infragistics.Controls.DataSource.SortDescriptionCollection sortDescriptions = _underlyingVirtualDataSource.SortDescriptions;
            sortDescriptions.Clear();

            foreach (System.ComponentModel.SortDescription sd in ((System.ComponentModel.ICollectionView)this).SortDescriptions)
            {
                sortDescriptions.Add(new System.ComponentModel.SortDescription(sd.PropertyName, sd.Direction));
            }

            _underlyingVirtualDataSource.DeferAutoRefresh = false;
        }

        #endregion //ProcessSortDescriptionsCollectionChanged

        #region RaiseCollectionChanged

        /// <summary>
        /// Raised synchronously on the caller's thread, and only when there are subscribers.
        /// </summary>
        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, args);
            }
        }

        #endregion //RaiseCollectionChanged

        #region RefreshPrivate

        /// <summary>
        /// Does nothing while deferred. Otherwise it replays sort first, then the cache reset, then
        /// filter, each only if flagged, and clears each flag before running so the work cannot
        /// repeat.
        /// </summary>
        private void RefreshPrivate()
        {
            if (this.IsCollectionViewRefreshDeferred)
            {
                _needsRefresh = true;
                return;
            }

            if (_sortDescriptionsChangedWhileDeferred)
            {
                _sortDescriptionsChangedWhileDeferred = false;
                ProcessSortDescriptionsCollectionChanged();
            }

            if (_resetCachedDataReceivedWhileDeferred)
            {
                _resetCachedDataReceivedWhileDeferred = false;
                ResetCachedData();
            }

            if (_filterCriteriaChangedWhileDeferred)
            {
                _filterCriteriaChangedWhileDeferred = false;
                ProcessFilterCriteria();
            }
        }

        #endregion //RefreshPrivate

        #region ResetCachedData

        /// <summary>
        /// During deferral only the flag is set. Otherwise the slots are cleared and Reset is
        /// raised.
        /// </summary>
        private void ResetCachedData()
        {
            if (this.IsCollectionViewRefreshDeferred)
            {
                _resetCachedDataReceivedWhileDeferred = true;
                return;
            }

            ClearDataItemsSparseArray();
        }

        #endregion //ResetCachedData

        #region SetCurrent

        /// <summary>
        /// The count matters only when there is no item. For example, with 10 items,
        /// SetCurrent(null, 10) passes a count of 10 and sets after-last. On an empty view the
        /// count is 0, so both flags become true and the position becomes -1.
        /// </summary>
        private void SetCurrent(object newItem, int newPosition)
        {
            int count = newItem != null ? 0 : ((System.ComponentModel.ICollectionView)this).IsEmpty ? 0 : this.Count;
            this.SetCurrent(newItem, newPosition, count);
        }

        private void SetCurrent(object newItem, int newPosition, int count)
        {
            if (newItem != null)
            {
                _isCurrentBeforeFirst = false;
                _isCurrentAfterLast = false;
            }
            else if (count == 0)
            {
                _isCurrentBeforeFirst = true;
                _isCurrentAfterLast = true;
                newPosition = -1;
            }
            else
            {
                _isCurrentBeforeFirst = newPosition < 0;
                _isCurrentAfterLast = newPosition >= count;
            }

            _currentItem = newItem;
            _currentPosition = newPosition;
        }

        #endregion //SetCurrent

        #region SyncDataItemsCount

        /// <summary>
        /// Clears everything when there is no schema, and otherwise only grows the slot array to
        /// ActualCount. Shrinking happens through the count-change reset. RecordCount is then set
        /// from the slot count.
        /// </summary>
        private void SyncDataItemsCount()
        {
            if (this._underlyingVirtualDataSource.ActualSchema == null)
            {
                this.ClearDataItemsSparseArray();
            }
            else if (this._underlyingVirtualDataSource.ActualCount > this.DataItems.Count)
            {
                this.DataItems.Expand(this._underlyingVirtualDataSource.ActualCount);
            }
            this.RecordCount = this.DataItems.Count;
        }

        #endregion //SyncDataItemsCount

        #region UpdateStatus

        /// <summary>
        /// Notifies the consumer only when the status changes or notification is forced. When there
        /// is no consumer, only the field is updated.
        /// </summary>
        private void UpdateStatus(AsyncPagingDataSourceStatus newStatus, bool forceNotify)
        {
            if (newStatus != _currentStatus || forceNotify)
            {
                _currentStatus = newStatus;
                IAsyncPagingDataSourceConsumer consumer = this.CurrentConsumer;
                if (consumer != null)
                    consumer.OnDataSourceStatusChanged(_currentStatus);
            }
        }

        #endregion //UpdateStatus

        #region VerifyRefreshNotDeferred

        /// <summary>
        /// Guards the currency getters and Contains, which read state that may be stale until the
        /// deferral ends.
        /// </summary>
        private void VerifyRefreshNotDeferred()
        {
            if (this.IsCollectionViewRefreshDeferred)
                throw new InvalidOperationException("Operation not allowed while refresh is deferred!");
        }

        #endregion //VerifyRefreshNotDeferred

        #region VerifySchema

        /// <summary>
        /// Stores the new schema before calling OnSchemaChanged, because UpdateStatus decides
        /// between Loading and Ready from the stored schema.
        /// </summary>
        private void VerifySchema()
        {
            if (_currentSchema != _underlyingVirtualDataSource.ActualSchema)
            {
                IDataSourceSchema oldSchema = _currentSchema;
                IDataSourceSchema newSchema = _underlyingVirtualDataSource.ActualSchema;
                _currentSchema = newSchema;

                this.OnSchemaChanged(oldSchema, newSchema);
            }
        }

        #endregion //VerifySchema

        #endregion //Private Methods

        #region Inner Classes

        /// <summary>
        /// A single-entry flag: Enter returns false while it is held, and Dispose releases it.
        /// </summary>
        private class EventMonitor : IDisposable
        {
            private bool _entered;

            internal EventMonitor()
            {
            }

            internal bool Busy
            {
                get { return _entered; }
            }

            internal bool Enter()
            {
                if (this._entered)
                    return false;

                this._entered = true;
                return true;
            }

            void IDisposable.Dispose()
            {
                _entered = false;

                System.GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Ends its deferral at most once. The first Dispose drops the reference, so later Dispose
        /// calls cannot decrement the counter again.
        /// </summary>
        private class DeferCollectionViewRefreshHelper : IDisposable
        {
            private AsyncPagingDataSourceBase _asyncPagingDataSourceBase;

            internal DeferCollectionViewRefreshHelper(AsyncPagingDataSourceBase asyncPagingDataSourceBase)
            {
                _asyncPagingDataSourceBase = asyncPagingDataSourceBase;
            }

            public void Dispose()
            {
                if (_asyncPagingDataSourceBase != null)
                {
                    _asyncPagingDataSourceBase.EndDeferCollectionViewRefresh();
                    _asyncPagingDataSourceBase = null;
                }
            }
        }

        #endregion // Inner Classes

        #region Protected/internal methods

        #region Underlying DataSource Events

        /// <summary>
        /// Runs from the constructor when a schema already exists, and at the end of the schema
        /// handler. Derived classes may override it.
        /// </summary>
        internal virtual void OnUnderlyingDataSource_Ready()
        {
            // We need to verify the schema before using our own dynamic data item context.
            //
            this.VerifySchema();
            this.SyncDataItemsCount();
        }

        /// <summary>
        /// Fills the inclusive range from startIndex to endIndex. A row whose underlying value is
        /// not a string-keyed dictionary is skipped, and nothing is filled until a schema is
        /// recorded. First data initializes a slot's original values, and later data updates them.
        /// The Replace event passes the same item as old and new so that bound rows re-read it.
        /// </summary>
        internal virtual void OnUnderlyingDataSource_RangeActualized(int startIndex, int endIndex)
        {
            if (_filterCriteriaChangedSinceLastRangeActualized)
            {
                ResetCachedData();
                _filterCriteriaChangedSinceLastRangeActualized = false;
            }

            this.VerifySchema();

            // We now need to handle scenario where consumer is not set and we can lazily create our data items 
            // from the underlying data source.
            //
            this.SyncDataItemsCount();
            if(this._currentSchema == null)
                return;

            for (int i = startIndex; i <= endIndex; i++)
            {
                IDictionary<String, object> cachedValues = _underlyingVirtualDataSource.GetItemAtIndex(i) as IDictionary<String, object>;
                if (cachedValues != null)
                {
                    DynamicDataItem item = this.DataItems.GetItem(i, this.DataItems) as DynamicDataItem;
                    if (!item.IsDataAvailable)
                    {
                        item.InitializeOriginalPropertyValues(cachedValues);
                    }
                    else
                        item.UpdatePropertyValues(cachedValues);

                    this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, item, i));
                }
            }
        }

        /// <summary>
        /// PropertiesRequested is derived from FieldsRequested and the consumer's requested fields,
        /// and auto refresh is then released.
        /// </summary>
        private void OnUnderlyingDataSource_SchemaChanged(object sender, DataSourceSchemaChangedEventArgs args)
        {
            // Initialize this to null before the schema event below so it can be updated by the derived data source implementation.
            //
            this.UnderlyingVirtualDataSource.PropertiesRequested = null;

            var schema = args.Schema;

            //Whenever schema is changed, synchronize FieldsRequested with properties in the schema
            List<String> propertyNames = new List<String>();
            // For example, FieldsRequested Name, Missing, Id against schema Id, Name, Price gives
            // Name and Id in that order, because fields absent from the schema are dropped.
            List<Type> propertyTypes = new List<Type>();

            if (this.FieldsRequested == null || this.FieldsRequested.Length == 0)
            {
                propertyNames.AddRange(schema.PropertyNames);
                propertyTypes.AddRange(schema.PropertyTypes.Select(t => DataSourceSchemaPropertyTypeMapper.MapToFrameworkType(t)));
            }
            else
            {
                for (int i = 0; i < this.FieldsRequested.Length; i++)
                {
                    String field = this.FieldsRequested[i];

                    for (int j = 0; j < schema.PropertyNames.Length; j++)
                    {
                        if (schema.PropertyNames[j] == field)
                        {
                            propertyNames.Add(field);
                            propertyTypes.Add(DataSourceSchemaPropertyTypeMapper.MapToFrameworkType(schema.PropertyTypes[j]));
                            break;
                        }
                    }
                }
            }

            List<String> actualFieldsRequested = new List<String>();

            IAsyncPagingDataSourceConsumer consumer = this.CurrentConsumer;
            var requestedFieldsAndTypes = consumer != null ? consumer.GetRequestedFieldNamesAndTypes() : null;
            // Consumer requests must match both name and mapped type. If none match,
            // PropertiesRequested stays null and every property is fetched.
            if (requestedFieldsAndTypes != null && requestedFieldsAndTypes.Count > 0)
            {
                for (int i = 0; i < requestedFieldsAndTypes.Count; i++)
                {
                    Tuple<String, Type> requested = requestedFieldsAndTypes[i];

                    for (int j = 0; j < propertyNames.Count; j++)
                    {
                        String name = propertyNames[j];
                        if (name == requested.Item1 && propertyTypes[j] == requested.Item2)
                        {
                            actualFieldsRequested.Add(name);
                            break;
                        }
                    }
                }

                if (actualFieldsRequested.Count > 0)
                    this.UnderlyingVirtualDataSource.PropertiesRequested = actualFieldsRequested.ToArray();
            }
            else
            {
                // Without consumer requests, the list is restricted only when FieldsRequested
                // removed something. In the example, two of three fields are kept; with empty
                // FieldsRequested the lengths are equal and PropertiesRequested stays null.
                if (propertyNames.Count < args.Schema.PropertyNames.Length)
                {
                    this.UnderlyingVirtualDataSource.PropertiesRequested = propertyNames.ToArray();
                }
            }

            // This releases the deferral set in the constructor, and also the one left by sort
            // processing.
            _underlyingVirtualDataSource.DeferAutoRefresh = false;

            this.OnUnderlyingDataSource_Ready();
        }

        /// <summary>
        /// Single and batch item notifications other than clearing are ignored here; derived
        /// classes can override them.
        /// </summary>
        internal virtual void OnUnderlyingDataSource_SetItem(int index, object oldItem, object newItem)
        {
        }

        /// <summary>
        /// A clear from the underlying source discards every cached slot, or is postponed when
        /// deferred.
        /// </summary>
        internal virtual void OnUnderlyingDataSource_ClearItems()
        {
            this.ResetCachedData();
        }

        internal virtual void OnUnderlyingDataSource_InsertItem(int index, object newItem)
        {
        }

        internal virtual void OnUnderlyingDataSource_RemoveItem(int index, object oldItem)
        {
        }

        internal virtual void OnUnderlyingDataSource_SetItems(int startingIndex, IList oldItems, IList newItems)
        {
        }

        internal virtual void OnUnderlyingDataSource_InsertItems(int startingIndex, IList newItems)
        {
        }

        internal virtual void OnUnderlyingDataSource_RemoveItems(int startingIndex, IList oldItems)
        {
        }

        #endregion //Underlying DataSource Events

        #endregion //Protected/internal methods

        #region ICollectionView Members

        bool ICollectionView.CanFilter
        {
            get { return this.CanFilter; }
        }

        bool ICollectionView.CanGroup
        {
            get { return this.CanGroup; }
        }

        bool ICollectionView.CanSort
        {
            get { return this.CanSort; }
        }

        System.Globalization.CultureInfo ICollectionView.Culture
        {
            get
            {
                return _culture;
            }
            set
            {
                _culture = value;
            }
        }

        /// <summary>
        /// Both currency getters throw InvalidOperationException while a DeferRefresh block is
        /// open.
        /// </summary>
        object ICollectionView.CurrentItem
        {
            get { this.VerifyRefreshNotDeferred(); return _currentItem; }
        }

        int ICollectionView.CurrentPosition
        {
            get { this.VerifyRefreshNotDeferred(); return _currentPosition; }
        }

        System.Predicate<object> ICollectionView.Filter
        {
            get { return _currentFilterPredicate; }
            set
            { 
                _currentFilterPredicate = value;
            }
        }

        /// <summary>
        /// Grouping is not available through this view: both group members throw
        /// NotSupportedException.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<System.ComponentModel.GroupDescription> ICollectionView.GroupDescriptions
        {
            get { throw new NotSupportedException(); }
        }

        System.Collections.ObjectModel.ReadOnlyObservableCollection<object> ICollectionView.Groups
        {
            get { throw new NotSupportedException(); }
        }

        bool ICollectionView.IsCurrentAfterLast
        {
            get { this.VerifyRefreshNotDeferred(); return _isCurrentAfterLast; }
        }

        bool ICollectionView.IsCurrentBeforeFirst
        {
            get { 
                this.VerifyRefreshNotDeferred(); 
                return _isCurrentBeforeFirst; 
            }
        }

        /// <summary>
        /// Reads the slot count directly, without the sync that Count performs, so it reflects only
        /// the slots created so far.
        /// </summary>
        bool ICollectionView.IsEmpty
        {
            get { return this.DataItems.Count < 1; }
        }

        /// <summary>
        /// Created on first access and hooked so that every change is forwarded to the underlying
        /// sort list, or postponed during deferral.
        /// </summary>
        System.ComponentModel.SortDescriptionCollection ICollectionView.SortDescriptions
        {
            get 
            {
                if (_sortDescriptions == null)
                {
                    _sortDescriptions = new System.ComponentModel.SortDescriptionCollection();
                    ((INotifyCollectionChanged)_sortDescriptions).CollectionChanged += new NotifyCollectionChangedEventHandler(OnSortDescriptionsCollectionChanged);
                }
                return _sortDescriptions;
            }
        }
        System.Collections.IEnumerable ICollectionView.SourceCollection
        {
            get { return this; }
        }

        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        public event EventHandler CurrentChanged;
        public event System.ComponentModel.CurrentChangingEventHandler CurrentChanging;
        
        /// <summary>
        /// Searches only the locally cached slots and throws while deferred.
        /// </summary>
        bool ICollectionView.Contains(object item)
        {
            this.VerifyRefreshNotDeferred();
            return this.DataItems.IndexOf(item) >= 0;
        }

        /// <summary>
        /// Each call must be matched by exactly one dispose of the returned helper. Until all
        /// helpers are disposed, the deferred work stays queued and the currency getters throw.
        /// </summary>
        IDisposable ICollectionView.DeferRefresh()
        {
            _collectionViewRefreshDeferCount++;
            return new DeferCollectionViewRefreshHelper(this);
        }

        bool ICollectionView.MoveCurrentTo(object item)
        {
            _currentPosition = -1;
            if (this.DataItems.Contains(item))
            {
                if (CurrentChanging != null)
                    this.CurrentChanging(this, new System.ComponentModel.CurrentChangingEventArgs());

                _currentPosition = this.DataItems.IndexOf(item);

                if (this.CurrentChanged != null)
                    this.CurrentChanged(this, new System.EventArgs());

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// On an empty view, position 0 equals Count, so the move goes after-last. SetCurrent then
        /// resets the position to -1, and the method returns false.
        /// </summary>
        bool ICollectionView.MoveCurrentToFirst()
        {
            this.VerifyRefreshNotDeferred();

            int firstPosition = 0;
            var ieView = this as IEditableCollectionView;
            if (ieView != null && ieView.NewItemPlaceholderPosition == NewItemPlaceholderPosition.AtBeginning)
                firstPosition = 1;

            return ((ICollectionView)this).MoveCurrentToPosition(firstPosition);
        }

        /// <summary>
        /// On an empty view the target is -1, which moves to before-first and returns false.
        /// </summary>
        bool ICollectionView.MoveCurrentToLast()
        {
            this.VerifyRefreshNotDeferred();

            int lastPosition = (this.Count - 1);
            var ieView = this as IEditableCollectionView;
            if (ieView != null && ieView.NewItemPlaceholderPosition == NewItemPlaceholderPosition.AtEnd)
                lastPosition--;

            return ((ICollectionView)this).MoveCurrentToPosition(lastPosition);
        }

        /// <summary>
        /// From the last item the target equals Count, so the move goes after-last and returns
        /// false. From after-last the target is Count plus 1 and the method returns false without
        /// moving.
        /// </summary>
        bool ICollectionView.MoveCurrentToNext()
        {
            this.VerifyRefreshNotDeferred();

            int nextPosition = this.CurrentPosition + 1;
            int count = this.Count;

            var ieView = this as IEditableCollectionView;
            
            if (ieView != null && nextPosition == 0 && ieView.NewItemPlaceholderPosition == NewItemPlaceholderPosition.AtBeginning)
                nextPosition = 1;
            
            if (ieView != null && nextPosition == count - 1 && ieView.NewItemPlaceholderPosition == NewItemPlaceholderPosition.AtEnd)
                nextPosition = count;
            
            if (nextPosition > count)
                return false;

            return ((ICollectionView)this).MoveCurrentToPosition(nextPosition);
        }

        /// <summary>
        /// Accepts -1 through Count and throws ArgumentOutOfRangeException outside that range. The
        /// move happens when the position differs or the stored item is out of sync, and can be
        /// cancelled through CurrentChanging. The result tells whether the position is on a real
        /// item.
        /// </summary>
        bool ICollectionView.MoveCurrentToPosition(int position)
        {
            this.VerifyRefreshNotDeferred();

            if (position < -1 || position > this.Count)
                throw new ArgumentOutOfRangeException("position");

            IEditableCollectionView ieView = this as IEditableCollectionView;

            if (ieView != null &&
                ((position == 0 && ieView.NewItemPlaceholderPosition == NewItemPlaceholderPosition.AtBeginning) ||
                 (position == this.Count - 1 && ieView.NewItemPlaceholderPosition == NewItemPlaceholderPosition.AtEnd)))
            {
                return IsCurrentInView;
            }

            if (position != this.CurrentPosition || this.IsCurrentInSync == false)
            {
                if (this.GetIsOkToChangeCurrent())
                {
                    bool wasEmpty = ((ICollectionView)this).IsCurrentAfterLast;
                    bool wasBefore = ((ICollectionView)this).IsCurrentBeforeFirst;

                    this.MoveCurrentToPositionPrivate(position);
                    this.OnCurrentChanged();
                }
            }

            return IsCurrentInView;
        }

        /// <summary>
        /// From position 0 the target is -1, which moves to before-first. From before-first the
        /// target is -2 and the method returns false without moving.
        /// </summary>
        bool ICollectionView.MoveCurrentToPrevious()
        {
            this.VerifyRefreshNotDeferred();

            int previousPosition = this.CurrentPosition - 1;

            int count = this.Count;
            IEditableCollectionView ieView = this as IEditableCollectionView;
            if (ieView != null &&
                previousPosition == count - 1 &&
                ieView.NewItemPlaceholderPosition == NewItemPlaceholderPosition.AtEnd)
            {
                previousPosition = (count - 2);
            }

            if (ieView != null &&
                previousPosition == 0 &&
                ieView.NewItemPlaceholderPosition == NewItemPlaceholderPosition.AtBeginning)
            {
                previousPosition = -1;
            }

            if (previousPosition < -1)
                return false;

            return ((ICollectionView)this).MoveCurrentToPosition(previousPosition);
        }

        /// <summary>
        /// Only replays work queued during deferral. When nothing is queued, the data stays
        /// unchanged.
        /// </summary>
        void ICollectionView.Refresh()
        {
            this.RefreshPrivate();
        }

        #endregion //ICollectionView Members

        #region IEditableCollectionView Members

        /// <summary>
        /// Adding, editing and removing are all reported as unavailable, and the related calls
        /// throw.
        /// </summary>
        bool IEditableCollectionView.CanAddNew
        {
            get { return false; }
        }

        bool IEditableCollectionView.CanCancelEdit
        {
            get { return false; }
        }

        bool IEditableCollectionView.CanRemove
        {
            get { return false; }
        }

        object IEditableCollectionView.CurrentAddItem
        {
            get { return null; }
        }

        object IEditableCollectionView.CurrentEditItem
        {
            get { return null; }
        }

        bool IEditableCollectionView.IsAddingNew
        {
            get { return false; }
        }

        bool IEditableCollectionView.IsEditingItem
        {
            get { return false; }
        }

        NewItemPlaceholderPosition IEditableCollectionView.NewItemPlaceholderPosition
        {
            get { return NewItemPlaceholderPosition.None; }
            set { throw new NotSupportedException(); }
        }

        object IEditableCollectionView.AddNew()
        {
            throw new NotSupportedException();
        }

        void IEditableCollectionView.CancelEdit()
        {
            throw new NotSupportedException();
        }

        void IEditableCollectionView.CancelNew()
        {
            throw new NotSupportedException();
        }

        void IEditableCollectionView.CommitEdit()
        {
            throw new NotSupportedException();
        }

        void IEditableCollectionView.CommitNew()
        {
            throw new NotSupportedException();
        }

        void IEditableCollectionView.EditItem(object item)
        {
            throw new NotSupportedException();
        }

        void IEditableCollectionView.Remove(object item)
        {
            throw new NotSupportedException();
        }

        void IEditableCollectionView.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        #endregion //IEditableCollectionView Members

        #region IList

        /// <summary>
        /// Every read syncs the slot array and RecordCount with the underlying ActualCount.
        /// </summary>
        public int Count
        {
            get
            {
                return this.GetResolvedCount();
            }
        }

        /// <summary>
        /// An index at or past the count throws InvalidOperationException. As a side effect, the
        /// underlying requested visible range is set from the consumer's first visible index to 30
        /// rows past the index, capped at the last row. For example, index 100 of 1000 requests up
        /// to 130, and index 990 requests up to 999.
        /// </summary>
        public object GetItemAt(int index)
        {
            if (index >= this.GetResolvedCount())
                throw new InvalidOperationException("Index out of bounds");

            DynamicDataItem item = this.DataItems.GetItem(index, this.DataItems) as DynamicDataItem;

            if (item != null)
            {
                var firstVisibleIndex = _currentConsumer == null ? 0 : ((IAsyncPagingDataSourceConsumer)_currentConsumer.Target).GetFirstVisibleIndex();
                var lastVisibleIndex = Math.Min(Count - 1, index+30);
                // We need to use the underlying data source.
                //
                var dataSource = this._underlyingVirtualDataSource as VirtualDataSource;
                dataSource.FirstVisibleIndexRequested = firstVisibleIndex;
                dataSource.LastVisibleIndexRequested = lastVisibleIndex;

                return item;
            }

            return null;
        }

        /// <summary>
        /// Returns -1 until the status is Ready, and otherwise searches only the cached slots.
        /// </summary>
        public int IndexOf(object item)
        {
            if (_currentStatus != AsyncPagingDataSourceStatus.Ready)
                return -1;

            return this.DataItems.IndexOf(item);
        }

        #endregion //IList

        #region IEnumerable members

        /// <summary>
        /// Enumerates the slot array, which includes placeholders for rows that have not been
        /// filled yet.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.DataItems.GetEnumerator(this.DataItems);
        }

        #endregion //IEnumerable members

        // Implementation of System.Collections.ITypedList interface        
        //This is required to allow XamDataGrid2 to do its own enumeration of property descriptors separately from the underlying data component.
        //
        #region ITypedList members

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            //Multiple lists are not supported.
            return null;
        }

        /// <summary>
        /// Descriptors come from the shared item context, so they match the properties that were
        /// actually requested. Before Ready this throws.
        /// </summary>
        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            if (_currentStatus == AsyncPagingDataSourceStatus.Ready)
            {
                return _dynamicDataItemContext.PropertyDescriptors;
            }
            else
            {
                throw new InvalidOperationException("Cannot supply PropertyDescriptors until datasource is ready!");
            }
        }

        #endregion //ITypedList members

        // Implementation of Infragistics.Windows.DataSources.IAsyncPagingDataSource interface
        #region IAsyncPagingDataSource Members

        AsyncPagingDataSourceStatus IAsyncPagingDataSource.Status
        {
            get { return _currentStatus; }            
        }

        /// <summary>
        /// Succeeds only while no consumer reference is held. Otherwise it throws, so the current
        /// consumer must unregister before another can register.
        /// </summary>
        bool IAsyncPagingDataSource.RegisterConsumer(IAsyncPagingDataSourceConsumer consumerToRegister)
        {
            if (_currentConsumer == null)
            {
                _currentConsumer = new WeakReference(consumerToRegister);
                this.OnConsumerRegistered();
                return true;
            }
            else
            {
                throw new InvalidOperationException("There is already a DataPresenter registered as a consumer. "+
                        "This data source cannot be used simultaneously by multiple DataPresenters.");
            }
        }

        /// <summary>
        /// Returns false, without changing anything, when no consumer is held or a different one is
        /// registered.
        /// </summary>
        bool IAsyncPagingDataSource.UnregisterConsumer(IAsyncPagingDataSourceConsumer consumerToUnregister)
        {
            CoreUtilities.ValidateNotNull(consumerToUnregister, "consumerToUnregister");

            if (_currentConsumer == null )
                return false;
            if (_currentConsumer.Target != consumerToUnregister)
                return false;

            _currentConsumer = null;
            this.OnConsumerUnregistered();

            return true;
        }

        void IAsyncPagingDataSource.OnFilterCriteriaChanged(IEnumerable<Tuple<String, Type, ConditionGroup>> filterCriteria, LogicalOperator overallLogicalOperator)
        {
            this.OnFilterCriteriaChanged(filterCriteria, overallLogicalOperator);
        }

        /// <summary>
        /// Only relative-date, month and quarter operands are reported as supported.
        /// </summary>
        bool IAsyncPagingDataSource.GetIsSpecialFilterOperandSupported(SpecialFilterOperandBase specialFilterOperand)
        {
            if (specialFilterOperand is SpecialFilterOperandFactory.RelativeDateOperand ||
                specialFilterOperand is SpecialFilterOperandFactory.MonthOperand ||
                specialFilterOperand is SpecialFilterOperandFactory.QuarterOperand)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The operator set is fixed. As an explicit interface implementation it cannot be
        /// overridden by derived classes.
        /// </summary>
        ComparisonOperatorFlags IAsyncPagingDataSource.GetSupportedComparisonOperators()
        {
            return ComparisonOperatorFlags.Equals | //Equals
                    ComparisonOperatorFlags.NotEquals | //Not equals
                    ComparisonOperatorFlags.GreaterThan | //Greater than
                    ComparisonOperatorFlags.GreaterThanOrEquals | //Greater than or equals
                    ComparisonOperatorFlags.LessThan | //Less than
                    ComparisonOperatorFlags.LessThanOrEquals | //Less than or equals
                    ComparisonOperatorFlags.NotStartsWith | //Not starts with
                    ComparisonOperatorFlags.StartsWith | //Starts with
                    ComparisonOperatorFlags.EndsWith | //Ends with
                    ComparisonOperatorFlags.NotEndsWith | //Not ends with
                    ComparisonOperatorFlags.Is | //Is
                    ComparisonOperatorFlags.IsNot | //Is Not
                    ComparisonOperatorFlags.NotContains | //Not contains
                    ComparisonOperatorFlags.NotIn;  //Not In
        }

        /// <summary>
        /// Reports the protected virtual flag, which is false unless a derived class overrides it.
        /// </summary>
        bool IAsyncPagingDataSource.IsDistinctValuesSupported
        {
            get { return this.IsDistinctValuesSupported; }
        }

        #endregion //IAsyncPagingDataSource Members
    }
    #endregion //AsyncPagingDataSourceBase
}
