/*
 * A data grid built on the Infragistics XamDataPresenter that shows a document list taken from an
 * IDocListDataProvider for a Uri. Whenever Provider, Uri or FieldsRequested2 is replaced,
 * SetDataSource rebuilds the source in one of two modes. With VirtualizationEnabled it binds a
 * paging DataSource that loads pages on demand. Otherwise it queues the provider and Uri to a
 * background consumer, which fetches the whole list into a DataTable and binds its DefaultView on
 * the UI thread. IsLoading combines that background load flag with the grid's own async-pending
 * state, and when it falls to false any stored customization string is applied once. Mouse
 * handlers on record presenters change how clicks alter selection, and static helpers read item
 * URIs and statuses out of records.
 */
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using Infragistics.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.DataSources;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Internal;

namespace cyroRel.Forms.Controls.DocList;

/// <summary>
/// The grid works in two modes: a paging DataSource (_pagingDS) when virtualized, or a locally
/// built DataTable (_dataTable) otherwise; at most one of the two is kept at a time.
/// </summary>
public class DocList : XamDataPresenter
{
    /// <summary>
    /// Logger tagged with this type, shared by every instance.
    /// </summary>
    private static readonly ILogger _log = Log.ForContext<DocList>();

    /// <summary>
    /// Replacing the list rebuilds the source; changes made inside the same list instance are not
    /// detected.
    /// </summary>
    public List<string> FieldsRequested2
    {
        get => (List<string>)GetValue(FieldsRequested2Property);
        set => SetValue(FieldsRequested2Property, value);
    }

    public static readonly DependencyProperty FieldsRequested2Property = DependencyProperty.Register(
        nameof(FieldsRequested2), typeof(List<string>), typeof(DocList),
        new PropertyMetadata(null, (sender, e) => ((DocList)sender).OnFieldsRequested2Changed((List<string>)e.OldValue, (List<string>)e.NewValue)));

    public IDocListDataProvider Provider
    {
        get => (IDocListDataProvider)GetValue(ProviderProperty);
        set => SetValue(ProviderProperty, value);
    }

    public static readonly DependencyProperty ProviderProperty = DependencyProperty.Register(
        nameof(Provider), typeof(IDocListDataProvider), typeof(DocList),
        new PropertyMetadata(null, (sender, e) => ((DocList)sender).OnProviderChanged((IDocListDataProvider)e.OldValue, (IDocListDataProvider)e.NewValue)));

    public string Uri
    {
        get => GetValue(UriProperty) as string;
        set => SetValue(UriProperty, value);
    }

    public static readonly DependencyProperty UriProperty = DependencyProperty.Register(
        nameof(Uri), typeof(string), typeof(DocList),
        new PropertyMetadata(null, (sender, e) => ((DocList)sender).OnUriChanged(e.OldValue, e.NewValue)));

    public bool VirtualizationEnabled
    {
        get => (bool)GetValue(VirtualizationEnabledProperty);
        set => SetValue(VirtualizationEnabledProperty, value);
    }

    public static readonly DependencyProperty VirtualizationEnabledProperty = DependencyProperty.Register(
        nameof(VirtualizationEnabled), typeof(bool), typeof(DocList),
        new PropertyMetadata(false, (sender, e) => ((DocList)sender).OnVirtualizationEnabledPropertyChanged((bool)e.OldValue, (bool)e.NewValue)));

    public bool IsLoading
    {
        get => (bool)GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }

    public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register(
        nameof(IsLoading), typeof(bool), typeof(DocList),
        new PropertyMetadata(false, (sender, e) => ((DocList)sender).OnIsLoadingPropertyChanged((bool)e.OldValue, (bool)e.NewValue)));

    public bool FilteringVisible
    {
        get => (bool)GetValue(FilteringVisibleProperty);
        set => SetValue(FilteringVisibleProperty, value);
    }

    public static readonly DependencyProperty FilteringVisibleProperty = DependencyProperty.Register(
        nameof(FilteringVisible), typeof(bool), typeof(DocList),
        new PropertyMetadata(false, (sender, e) => ((DocList)sender).OnFilteringVisiblePropertyChanged((bool)e.OldValue, (bool)e.NewValue)));

    public bool GroupingVisible
    {
        get => (bool)GetValue(GroupingVisibleProperty);
        set => SetValue(GroupingVisibleProperty, value);
    }

    public static readonly DependencyProperty GroupingVisibleProperty = DependencyProperty.Register(
        nameof(GroupingVisible), typeof(bool), typeof(DocList),
        new PropertyMetadata(false, (sender, e) => ((DocList)sender).OnGroupingVisiblePropertyChanged((bool)e.OldValue, (bool)e.NewValue)));

    /// <summary>
    /// Win32 call that returns the system double-click interval in milliseconds, used to tell a
    /// second click from a new one.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern uint GetDoubleClickTime();

    /// <summary>
    ///     Event raised when the IsLoading property changes.
    /// </summary>
    public event IsLoadingChangedEventHandler IsLoadingChanged;

    /// <summary>
    ///     Delegate for the <see cref="IsLoadingChanged" /> event.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event arguments.</param>
    public delegate void IsLoadingChangedEventHandler(object sender, IsLoadingEventArgs e);

    /// <summary>
    /// Raised by a right-click on a record that is already selected, in place of changing the
    /// selection.
    /// </summary>
    public event RefreshSelectedItemsEventHandler RefreshSelectedItems;

    public delegate void RefreshSelectedItemsEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Passed to each new paging DataSource as its filter and sort switches.
    /// </summary>
    private bool _canFilter;
    private bool _canSort;
    private bool _isDataSourceSet;
    /// <summary>
    /// Page size and page-cache limit handed to each paging DataSource.
    /// </summary>
    private int _pageSizeRequested;
    private int _maxCachedPages;
    /// <summary>
    /// Record under the most recent left-button press; set to null when that press is neither part
    /// of a double-click nor on a selected record.
    /// </summary>
    private DataRecord record; //http://www.infragistics.com/community/forums/f/infragisticswpf/19778/detecting-doubleclick-of-a-record-cell---sample
    /// <summary>
    /// Record under the most recent left-button release, compared with the pressed record.
    /// </summary>
    private DataRecord recordN; //http://www.infragistics.com/community/forums/f/infragisticswpf/19778/detecting-doubleclick-of-a-record-cell---sample
    /// <summary>
    /// Time of the last left-button press, used to measure the gap to the next one.
    /// </summary>
    private DateTime _firstClickedRecordTime; //http://www.infragistics.com/community/forums/f/infragisticswpf/19778/detecting-doubleclick-of-a-record-cell---sample
    private readonly int _doubleClickTimeInMilliSec; //http://www.infragistics.com/community/forums/f/infragisticswpf/19778/detecting-doubleclick-of-a-record-cell---sample
    private DataSource _pagingDS;
    private DataTable _dataTable;
    public DocListSchema DataTableSchema { get; private set; }
    /// <summary>
    /// Pending (provider, uri) requests for non-virtualized loads; the consumer task builds only
    /// the newest waiting request and skips older ones.
    /// </summary>
    private BlockingCollection<Tuple<IDocListDataProvider, string>> _notVirtualizedProcessingQueue;
    /// <summary>
    /// Customization string set through SetCustomizations, held until loading ends and then applied
    /// and cleared.
    /// </summary>
    private string _customization;


    [SuppressMessage("", "S1168:Empty arrays and collections should be returned instead of null", Justification = "Legacy")]
    public DocList()
    {
        _doubleClickTimeInMilliSec = (int)GetDoubleClickTime(); //http://www.infragistics.com/community/forums/f/infragisticswpf/19778/detecting-doubleclick-of-a-record-cell---sample
        _firstClickedRecordTime = DateTime.Now;
        _canFilter = true;
        _canSort = true;
        // 110 rows per page and up to 50 cached pages are the values given to every virtualized
        // source.
        _pageSizeRequested = 110;
        _maxCachedPages = 50;

        _notVirtualizedProcessingQueue = new BlockingCollection<Tuple<IDocListDataProvider, string>>();

        // The group-by area stays hidden until GroupingVisible turns on.
        GroupByAreaLocation = GroupByAreaLocation.None; //http://www.infragistics.com/community/forums/t/85170.aspx?PageIndex=3#346999

        // Style for DataRecordPresenter that wires the three mouse handlers below; it only takes
        // effect where this style is applied to record presenters.
        Style drpStyle = new(typeof(DataRecordPresenter))
        {
            Setters =
            {
                new EventSetter
                {
                    Event = MouseRightButtonDownEvent,
                    Handler = new MouseButtonEventHandler(DataRecordPresenter_MouseRightButtonDown),
                },
                new EventSetter
                {
                    Event = PreviewMouseLeftButtonDownEvent,
                    Handler = new MouseButtonEventHandler(DataRecordPresenter_PreviewMouseLeftButtonDown),
                },
                new EventSetter
                {
                    Event = PreviewMouseLeftButtonUpEvent,
                    Handler = new MouseButtonEventHandler(DataRecordPresenter_PreviewMouseLeftButtonUp),
                },
            },
        };
        // Stored in the control's own resources so it can be looked up by that key.
        Resources["DocListDRPStyle"] = drpStyle;

        // Fire and forget
        _ = Task.Run(NotVirtualizedProcessingQueueThread);
        // A weak reference keeps the dispatcher's shutdown event from holding this control in
        // memory; if the control is already collected the handler does nothing.
        WeakReference weakSelf = new(this);
        // At shutdown, completing the queue ends the consumer loop so its task can finish.
        Dispatcher.ShutdownStarted += (s, e) => { Dispatcher_Shutdown(weakSelf); };
        Loaded += DocList_Loaded;
        Unloaded += DocList_Unloaded;
    }

    /// <summary>
    /// Runs on a thread-pool thread while the control is loaded and builds the non-virtualized
    /// table off the UI thread. Any exception ends the loop until the control is unloaded and loaded
    /// again; until then non-virtualized requests are queued but never processed.
    /// </summary>
    private async Task NotVirtualizedProcessingQueueThread()
    {
        // The consumer runs on a pool thread, so it blocks in GetConsumingEnumerable without
        // holding up the UI; the loop ends once CompleteAdding is called and the queue is drained.
        _log.Debug("NotVirtualizedProcessingQueueThread: Looping..");
        try
        {
            foreach (var data in _notVirtualizedProcessingQueue.GetConsumingEnumerable())
            {
                // Only builds a request when nothing newer is waiting. Example: A is taken and
                // loads while B and C are added; next B is taken with Count 1 and skipped, then C
                // is taken with Count 0 and loaded.
                if (_notVirtualizedProcessingQueue.Count == 0)
                {
                    // Awaited inside the loop, so only one table build runs at a time.
                    await UpdateDataSource(data.Item1, data.Item2);
                }
            }
            _log.Debug("NotVirtualizedProcessingQueueThread: Finished!");
        }
        catch (Exception e)
        {
            _log.Error(e, "NotVirtualizedProcessingQueueThread: Failed!");
        }
    }

    /// <summary>
    /// Static so the shutdown lambda captures only the weak reference and not the control.
    /// </summary>
    private static void Dispatcher_Shutdown(WeakReference weak)
    {
        if (weak.IsAlive)
        {
            (weak.Target as DocList)?._notVirtualizedProcessingQueue.CompleteAdding();
        }
    }

    /// <summary>
    /// Set when Unloaded has stopped the consumer, so that the next Loaded starts a new one.
    /// </summary>
    private bool _notVirtualizedProcessingQueueIdle;

    private void DocList_Unloaded(object sender, RoutedEventArgs e)
    {
        // Completing the old queue ends the running consumer loop; a fresh queue is created so
        // that requests made after reloading have somewhere to go.
        if (!_notVirtualizedProcessingQueue.IsAddingCompleted)
        {
            _notVirtualizedProcessingQueue.CompleteAdding();
            _notVirtualizedProcessingQueue = new BlockingCollection<Tuple<IDocListDataProvider, string>>();
            _notVirtualizedProcessingQueueIdle = true;
        }
    }

    private void DocList_Loaded(object sender, RoutedEventArgs e)
    {
        // The constructor already starts a consumer, so the first Loaded finds the flag false and
        // does not start a second one.
        if (_notVirtualizedProcessingQueueIdle && !_notVirtualizedProcessingQueue.IsAddingCompleted)
        {
            _notVirtualizedProcessingQueueIdle = false;
            _ = Task.Run(NotVirtualizedProcessingQueueThread);
        }
    }

    ~DocList()
    {
        // Ends the consumer loop of whichever queue is current when the control is finalized.
        _notVirtualizedProcessingQueue.CompleteAdding();
    }

    /// <summary>
    /// Runs on the consumer's pool thread: it fetches the schema and all rows, builds a typed
    /// DataTable and binds it on the UI thread. A null schema or null data clears the grid; any
    /// exception shows a failure box and is logged. IsLoadingDataSource brackets the whole call, so
    /// IsLoading stays true while it runs.
    /// </summary>
    private async Task UpdateDataSource(IDocListDataProvider provider, string uri)
    {
        IsLoadingDataSource = true;
        _log.Debug("process uri={Uri}", uri);
        try
        {
            var tmp = await provider.GetDocListSchema(uri, null);
            // Stored before the null check, so a null schema also clears DataTableSchema.
            DataTableSchema = tmp;
            if (tmp != null)
            {
                // Asks for the whole list in one unpaged request, with no filter or sort.
                DocListPageRequest pageRequest = new() { DesiredProperties = null, Filter = null, Paging = false, Sort = null, Uri = uri };
                var data = await provider.GetDocListPageWithLinks(pageRequest);
                if (data != null)
                {
                    DataTable dataTable = new();
                    // Column i takes its name from PropertyNames and its type from PropertyTypes
                    // at the same position, so the two lists are read in parallel.
                    for (int i = 0; i < tmp.PropertyNames.Count; i++)
                    {
                        // A property type that no case matches falls back to object.
                        Type type = typeof(object);
                        switch (tmp.PropertyTypes.ElementAt(i))
                        {
                            case DocListPropertyType.StringValue: type = typeof(string); break;
                            case DocListPropertyType.IntValue: type = typeof(int); break;
                            case DocListPropertyType.BooleanValue: type = typeof(bool); break;
                            case DocListPropertyType.LongValue: type = typeof(long); break;
                            case DocListPropertyType.ShortValue: type = typeof(short); break;
                            case DocListPropertyType.DoubleValue: type = typeof(double); break;
                            case DocListPropertyType.DecimalValue: type = typeof(decimal); break;
                            case DocListPropertyType.SingleValue: type = typeof(float); break;
                            case DocListPropertyType.DateTimeValue: type = typeof(DateTime); break;
                            case DocListPropertyType.DateTimeOffsetValue: type = typeof(DateTimeOffset); break;
                            case DocListPropertyType.ByteValue: type = typeof(byte); break;
                            case DocListPropertyType.ObjectValue: type = typeof(object); break;
                        }
                        var name = tmp.PropertyNames.ElementAt(i);
                        dataTable.Columns.Add(name, type);
                    }

                    foreach (var row in data)
                    {
                        var dataRow = dataTable.NewRow();
                        int i = 0;
                        foreach (var propertyName in tmp.PropertyNames)
                        {
                            // A property missing from a row leaves value null, which is stored as
                            // DBNull. Example: schema [ITEMURI:string, Size:long] and row
                            // {ITEMURI:"a"} give a row of ("a", DBNull).
                            row.TryGetValue(propertyName, out var value);
                            // Cells are written by column index, which matches PropertyNames order
                            // because the columns were added in that order.
                            dataRow[i] = value ?? DBNull.Value;
                            i++;
                        }

                        dataTable.Rows.Add(dataRow);
                    }

                    _dataTable = dataTable;
                    // DataSource belongs to the UI thread, while this method runs on a pool
                    // thread.
                    await Helper.CurrentDispatcher.InvokeAsync(() => {
                        DataSource = _dataTable.DefaultView;
                    });
                    _isDataSourceSet = true;
                }
                else
                {
                    SetDataSourceNull(true);
                }
            }
            else
            {
                SetDataSourceNull(true);
            }
            _log.Debug("finished processing uri={Uri}", uri);
        }
        catch (Exception exception)
        {
            // Shown to the user on any failure in fetching or building; the exception itself only
            // goes to the log.
            CommonService.MessageBoxHelper.ShowFailure(Localization.UnhandledExceptionMessage);
            _log.Error(exception, "process uri={Uri} failed.", uri);
        }
        finally
        {
            // Resetting the flag triggers RefreshIsLoading, which may also apply a pending
            // customization.
            IsLoadingDataSource = false;
        }
    }

    /// <summary>
    /// Position of the last left-button press, relative to the window root because GetPosition is
    /// given null.
    /// </summary>
    public Point StartPoint { get; private set; }

    /// <summary>
    /// On release over the same record that was pressed and that is still selected, a plain click
    /// collapses the selection to that record, and a click with Ctrl held deselects it.
    /// </summary>
    private void DataRecordPresenter_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        DataRecordPresenter drp = sender as DataRecordPresenter;
        recordN = drp.DataRecord;

        // record is null when the press cleared it, so this branch only runs for a release that
        // matches a kept press.
        if (recordN.IsSelected && recordN == record)
        {
            if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
            {
                SelectedItems.Records.Clear();
                recordN.IsSelected = true;
                recordN.IsActive = true;
                ActiveRecord = recordN;
            }
            else
            {
                recordN.IsSelected = false;
            }
        }
        return;
    }

    /// <summary>
    /// Works with the release handler: a new click (not part of a double-click) on a selected
    /// record is marked handled, so the grid keeps the current multi-selection on press and the
    /// release handler decides what happens to it.
    /// </summary>
    private void DataRecordPresenter_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        StartPoint = e.GetPosition(null);
        DataRecordPresenter drp = sender as DataRecordPresenter;
        record = drp.DataRecord;

        if (e.OriginalSource is DependencyObject dependencyObject)
        {
            // Clicks inside the ExtensionIcon or IconItemStatus columns only restart the
            // double-click timer and leave the grid's own handling untouched.
            CellValuePresenter cellValuePresenter = Utilities.GetAncestorFromType(dependencyObject, typeof(CellValuePresenter), true) as CellValuePresenter;
            if (cellValuePresenter != null && cellValuePresenter.Field != null && !string.IsNullOrEmpty(cellValuePresenter.Field.Name))
            {
                if (cellValuePresenter.Field.Name.Equals("ExtensionIcon") || cellValuePresenter.Field.Name.Equals("IconItemStatus"))
                {
                    _firstClickedRecordTime = DateTime.Now;
                    return;
                }
            }
        }

        // Milliseconds since the previous press. Example: with a 500 ms system setting, a press
        // 300 ms after the last one counts as part of a double-click and passes through unchanged;
        // one 800 ms later is treated as a new click.
        TimeSpan span = new(DateTime.Now.Ticks - _firstClickedRecordTime.Ticks);
        if (span.TotalMilliseconds > _doubleClickTimeInMilliSec)
        {
            if (record.IsSelected)
            {
                // Stops the grid from resetting the selection on press.
                e.Handled = true;
            }
            else
            {
                // An unselected record is left to normal selection, and the release handler then
                // skips it because record no longer matches.
                record = null;
            }
        }
        // Updated on every press outside the icon columns, so each gap is measured from the press
        // just before it.
        _firstClickedRecordTime = DateTime.Now; //http://www.infragistics.com/community/forums/f/infragisticswpf/26008/double-click-event-for-each-row-not-for-entire-grid-ie-selecteditem
    }

    /// <summary>
    /// Right-clicking an unselected record makes it the only selected and active record;
    /// right-clicking one that is already selected keeps the selection and raises
    /// RefreshSelectedItems.
    /// </summary>
    private void DataRecordPresenter_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
        DataRecord drp = (sender as DataRecordPresenter).DataRecord;
        if (!drp.IsSelected)
        {
            if (SelectedItems.Records.Count > 0)
            {
                SelectedItems.Records.Clear();
            }
            drp.IsSelected = true;
            drp.IsActive = true;
            ActiveRecord = drp;
        }
        else
        {
            RefreshSelectedItems?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// True only when the group-by area is not shown above the data and a virtualized paging source
    /// exists.
    /// </summary>
    public bool ForDocShouldBeItemUriReload()
    {
        if (GroupByAreaLocation == GroupByAreaLocation.AboveDataArea || _pagingDS == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// URIs of every record in order: with filtering allowed it takes the filtered-in records,
    /// otherwise it flattens group-by rows recursively. Records without a URI are skipped.
    /// </summary>
    public List<string> GetItemUrisAll()
    {
        List<string> list = [];
        if (FieldSettings.AllowRecordFiltering.HasValue && FieldSettings.AllowRecordFiltering.Value)
        {
            foreach (DataRecord filteredInDataRecord in RecordManager.GetFilteredInDataRecords())
            {
                string itemUri = GetItemUri(filteredInDataRecord);
                if (!string.IsNullOrEmpty(itemUri))
                {
                    list.Add(itemUri);
                }
            }
        }
        else
        {
            // Starting at the top-level records, GroupByRecord children are expanded at every
            // depth.
            foreach (DataRecord dataRecordWhenGroupByIsEnabled in GetDataRecordWhenGroupByIsEnabled(RecordManager.Current))
            {
                string itemUri2 = GetItemUri(dataRecordWhenGroupByIsEnabled);
                if (!string.IsNullOrEmpty(itemUri2))
                {
                    list.Add(itemUri2);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Maps the index of each data record now in view to its URI; group rows and records without a
    /// URI are left out, and an empty view gives an empty dictionary.
    /// </summary>
    public Dictionary<int, string> GetItemUrisCurrentView()
    {
        Dictionary<int, string> dictionary = [];
        Record[] recordsInView = GetRecordsInView(false);
        if (recordsInView != null && recordsInView.Count() > 0)
        {
            Record[] array = recordsInView;
            foreach (Record record in array)
            {
                if (record is DataRecord dataRecord)
                {
                    string itemUri = GetItemUri(dataRecord);
                    if (!string.IsNullOrEmpty(itemUri))
                    {
                        dictionary.Add(dataRecord.Index, itemUri);
                    }
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Returns the record just after index and its URI. Example: with 5 records, index 3 reads
    /// Records[4], and index 4 returns default (key 0, null value). The same default is returned
    /// for a group row, a missing URI or an exception.
    /// </summary>
    public KeyValuePair<int, string> GetNextItemUriByStartIndex(int index)
    {
        if (Records != null && Records.Count > index + 1)
        {
            try
            {
                if (Records[index + 1] is DataRecord dataRecord && GetItemUri(dataRecord) is { } text && !string.IsNullOrEmpty(text))
                {
                    return new KeyValuePair<int, string>(dataRecord.Index, text);
                }
            }
            catch (Exception e)
            {
                _log.Error(e, "Error in GetNextItemUriByStartIndex({Index})", index);
            }
        }
        return default;
    }

    public KeyValuePair<int, string> GetPreviousItemUriByStartIndex(int index)
    {
        // index must be at least 1, so index 0 returns default; otherwise Records[index - 1] is
        // read, with the same fallback as the next-item lookup.
        if (Records != null && index > 0 && Records.Count > index - 1)
        {
            try
            {
                if (Records[index - 1] is DataRecord dataRecord && GetItemUri(dataRecord) is { } text && !string.IsNullOrEmpty(text))
                {
                    return new KeyValuePair<int, string>(dataRecord.Index, text);
                }
            }
            catch (Exception e)
            {
                _log.Error(e, "Error in GetPreviousItemUriByStartIndex({Index})", index);
            }
        }
        return default;
    }

    /// <summary>
    /// A DBNull cell value becomes null through the as cast.
    /// </summary>
    public static string GetItemUri(DataRecord dRecord)
    {
        return GetCellValue(dRecord, "ITEMURI") as string;
    }

    public static ItemStatuses? GetItemStatus(DataRecord dRecord)
    {
        var x = GetCellValue(dRecord, "IconItemStatus");
        // Null and DBNull both give null; any other value is converted to int and cast to
        // ItemStatuses.
        return x == null || x is DBNull ? null : (ItemStatuses)Convert.ToInt32(x);
    }

    /// <summary>
    /// Reads a named value from either kind of row: a DynamicDataItem from the paging source, which
    /// is read only once its data has loaded, or a DataRowView from the local table, which is read
    /// only if the column exists. Any other case returns null. A DataRowView can return DBNull.
    /// </summary>
    public static object GetCellValue(DataRecord dRecord, string name)
    {
        if (dRecord != null && dRecord.DataItem != null && dRecord.Cells != null)
        {
            if (dRecord.DataItem is DynamicDataItem dynamicDataItem)
            {
                if (dynamicDataItem.IsDataAvailable)
                {
                    // Field names are compared exactly and case-sensitively; the first cell with
                    // that name is used.
                    var c = dRecord.Cells.FirstOrDefault(c => c.Field.Name.Equals(name));
                    if (c != null && c.Value != null)
                    {
                        return c.Value;
                    }
                }
            }
            else if (dRecord.DataItem is DataRowView dataRowView && dataRowView.Row != null && dataRowView.Row.Table != null && dataRowView.Row.Table.Columns != null && dataRowView.Row.Table.Columns.Contains(name))
            {
                return dataRowView.Row[name];
            }
        }
        return null;
    }

    /// <summary>
    /// Compares exact runtime types, so subclasses of GroupByRecord or DataRecord are neither
    /// expanded nor added.
    /// </summary>
    private List<DataRecord> GetDataRecordWhenGroupByIsEnabled(RecordCollectionBase collection)
    {
        List<DataRecord> list = [];
        foreach (Record record in collection)
        {
            if (record.GetType() == typeof(GroupByRecord))
            {
                list.AddRange(GetDataRecordWhenGroupByIsEnabled((record as GroupByRecord).ChildRecords));
            }
            else if (record.GetType() == typeof(DataRecord))
            {
                list.Add(record as DataRecord);
            }
        }
        return list;
    }

    /// <summary>
    /// Provider, FieldsRequested2 and Uri changes all rebuild the source the same way; the
    /// comparison is by reference.
    /// </summary>
    private void OnProviderChanged(IDocListDataProvider oldValue, IDocListDataProvider newValue)
    {
        if (oldValue != newValue)
        {
            SetDataSource();
        }
    }

    private void OnFieldsRequested2Changed(List<string> oldValue, List<string> newValue)
    {
        if (oldValue != newValue)
        {
            SetDataSource();
        }
    }

    private void OnUriChanged(object oldValue, object newValue)
    {
        if (oldValue != newValue)
        {
            SetDataSource();
        }
    }

    /// <summary>
    /// Only switches the grid's filter and grouping settings; the data source is not rebuilt here,
    /// so the new mode applies from the next SetDataSource.
    /// </summary>
    private void OnVirtualizationEnabledPropertyChanged(bool oldValue, bool newValue)
    {
        if (oldValue == newValue)
        {
            return;
        }
        if (newValue)
        {
            _canFilter = true;
            _canSort = true;
            // Grouping is turned off and filtering goes through the collection view while rows
            // come from the paging source.
            FieldSettings.AllowGroupBy = false;
            FieldLayoutSettings.FilterEvaluationMode = FilterEvaluationMode.UseCollectionView;
            return;
        }
        _canFilter = true;
        _canSort = true;
        // In non-virtualized mode grouping comes back only if GroupingVisible asks for it.
        if (GroupingVisible)
        {
            FieldSettings.AllowGroupBy = true;
        }
        FieldLayoutSettings.FilterEvaluationMode = FilterEvaluationMode.Default;
    }

    /// <summary>
    /// Passes every IsLoading change on to IsLoadingChanged subscribers.
    /// </summary>
    private void OnIsLoadingPropertyChanged(bool oldValue, bool newValue)
    {
        IsLoadingChanged?.Invoke(this, new IsLoadingEventArgs(oldValue, newValue));
    }

    /// <summary>
    /// Runs synchronously on the UI thread, because callers include the background consumer and
    /// IsLoading is a dependency property.
    /// </summary>
    private void RefreshIsLoading()
    {
        Helper.CurrentDispatcher.Invoke(() =>
        {
            // Async-pending counts only in virtualized mode; in table mode only the background
            // build counts.
            var isLoading = this._isLoadingDataSource || (this._isAsyncDataPending && this.VirtualizationEnabled);
            this.IsLoading = isLoading;
            // A stored customization is applied once loading ends, so it acts on the loaded
            // fields; LoadCustomizations then clears it.
            if (!isLoading && !String.IsNullOrEmpty(this._customization))
            {
                this.LoadCustomizations();
            }
        });
    }

    /// <summary>
    /// Hiding filtering also removes saved record filters from the grid and from the paging source;
    /// a failure while clearing the grid's filters is ignored.
    /// </summary>
    private void OnFilteringVisiblePropertyChanged(bool oldValue, bool newValue)
    {
        if (oldValue == newValue)
        {
            return;
        }
        FieldSettings.AllowRecordFiltering = newValue;
        if (!newValue)
        {
            try
            {
                ClearCustomizations(CustomizationType.RecordFilters);
            }
            catch
            {
                // ignored
            }
            _pagingDS?.ClearFilter();
        }
    }

    /// <summary>
    /// Showing grouping opens the group-by area expanded above the data; hiding it also clears
    /// grouping and sorting customizations.
    /// </summary>
    private void OnGroupingVisiblePropertyChanged(bool oldValue, bool newValue)
    {
        if (oldValue == newValue)
        {
            return;
        }
        if (newValue)
        {
            GroupByAreaLocation = GroupByAreaLocation.AboveDataArea;
            GroupByArea.IsExpanded = true;
        }
        else
        {
            GroupByAreaLocation = GroupByAreaLocation.None;
        }
        if (!newValue)
        {
            ClearCustomizations(CustomizationType.GroupingAndSorting);
        }
    }

    /// <summary>
    /// Reloads data for the current Uri without changing mode; nothing happens while Provider or
    /// Uri is null.
    /// </summary>
    public void RefreshUri()
    {
        if (Provider == null || Uri == null)
        {
            return;
        }
        if (VirtualizationEnabled)
        {
            if (_pagingDS == null)
            {
                SetDataSource();
                return;
            }
            // Clears the provider's cache before the paging source reloads, so the pages come back
            // fresh.
            Provider?.ResetCache();
            _pagingDS.RefreshUri();
            return;
        }
        // When no local table has been built yet, the full load goes through the background queue.
        if (DataTableSchema == null || _dataTable == null)
        {
            SetDataSource();
        }
        else
        {
            // Refills the existing table in place, keeping its columns; the schema is not fetched
            // again.
            DocListPageRequest pageRequest = new() { DesiredProperties = null, Filter = null, Paging = false, Sort = null, Uri = Uri };
            var data = Provider.GetDocListPageWithLinks(pageRequest);
            // Reading Result waits synchronously for the provider on the calling thread.
            if (data.Result != null)
            {
                // Old rows are removed only once the new data is not null, and the new rows are
                // written in DataTableSchema.PropertyNames order.
                _dataTable.Rows.Clear();
                foreach (var row in data.Result)
                {
                    var dataRow = _dataTable.NewRow();
                    int i = 0;
                    foreach (var propertyName in DataTableSchema.PropertyNames)
                    {
                        row.TryGetValue(propertyName, out var value);
                        dataRow[i] = value ?? DBNull.Value;
                        i++;
                    }

                    _dataTable.Rows.Add(dataRow);
                }
            }
            else
            {
                // A null result clears the grid and all cached state, and marks the source as set.
                DataSource = null;
                DataTableSchema = null;
                _dataTable = null;
                _pagingDS = null;
                _isDataSourceSet = true;
            }
        }
        // Re-applies the current sort to the records after the reload.
        Records?.RefreshSort();
    }

    public void RefreshAll()
    {
        SetDataSource();
    }

    /// <summary>
    /// Both return null in non-virtualized mode, where no paging source exists.
    /// </summary>
    public List<DocListFilter> GetFilter()
    {
        return _pagingDS?.GetFilter();
    }

    public List<DocListSort> GetSort()
    {
        return _pagingDS?.GetSort();
    }

    /// <summary>
    /// Saves the grid's customizations on the UI thread and returns the string.
    /// </summary>
    internal string GetCustomizations()
    {
        return Helper.CurrentDispatcher.Invoke(() => this.SaveCustomizations(false));
    }

    /// <summary>
    /// Only stores the string; RefreshIsLoading applies it when loading next ends.
    /// </summary>
    internal void SetCustomizations(string customization)
    {
        this._customization = customization;
    }

    /// <summary>
    /// An error text from the grid's loader is logged but not thrown. The stored string is cleared
    /// whether or not loading succeeded, so it is applied at most once.
    /// </summary>
    internal void LoadCustomizations()
    {
        try
        {
            this.LoadCustomizations(_customization, out var text, CustomizationType.All);
            if (!string.IsNullOrEmpty(text))
            {
                _log.Error("Error when calling LoadCustomizations, error={Error}", text);
            }
        }
        catch (Exception ex)
        {
            _log.Error(ex, "Error in LoadCustomizations()");
        }
        this._customization = null;
    }

    private bool _isLoadingDataSource;

    /// <summary>
    /// The setter calls RefreshIsLoading only on a real change.
    /// </summary>
    private bool IsLoadingDataSource
    {
        get
        {
            return _isLoadingDataSource;
        }
        set
        {
            if (_isLoadingDataSource != value)
            {
                _isLoadingDataSource = value;
                this.RefreshIsLoading();
            }
        }
    }

    //ko uri ni null, imam pa nekaj drugega kar ni null-->izračunaj uri in sezname
    private void SetDataSource()
    {
        // Both Provider and Uri must be set; otherwise the grid is cleared with _isDataSourceSet
        // false.
        if (Provider != null && Uri != null)
        {
            // Clearing field layouts lets the grid generate columns again from the new source.
            FieldLayouts.Clear();
            if (_pagingDS != null)
            {
                // The old paging source is closed on the UI thread; an error while closing is
                // logged and the rebuild goes on.
                Helper.CurrentDispatcher.Invoke(() =>
                {
                    try
                    {
                        _pagingDS.Close();
                        _pagingDS = null;
                    }
                    catch (Exception e)
                    {
                        _log.Error(e, "Error closing DS");
                    }
                });
            }

            if (VirtualizationEnabled)
            {
                try
                {
                    // Each rebuild creates a new paging source from the current settings;
                    // FieldsRequested2 is also given as an array, which is null when the list is
                    // null.
                    _pagingDS = new DataSource(_canFilter, _canSort)
                    {
                        Provider = this.Provider,
                        FieldsRequested2 = FieldsRequested2,
                        FieldsRequested = FieldsRequested2?.ToArray(),
                        PageSizeRequested = _pageSizeRequested,
                        MaxCachedPages = _maxCachedPages,
                        Uri = this.Uri
                    };
                    // The old local table is dropped since the paging source now feeds the grid.
                    DataSource = _pagingDS;
                    _dataTable = null;
                    _isDataSourceSet = true;
                }
                catch (Exception e)
                {
                    CommonService.MessageBoxHelper.ShowFailure(Localization.UnhandledExceptionMessage);
                    _log.Error(e, "Uri={Uri}", Uri);
                }
            }
            else
            {
                // The table is built by the background consumer; here the request is only queued,
                // so the grid keeps its old content until that build finishes.
                if (!_notVirtualizedProcessingQueue.IsAddingCompleted)
                {
                    _notVirtualizedProcessingQueue.Add(new Tuple<IDocListDataProvider, string>(Provider, Uri));
                }
                else
                {
                    // A completed queue (after shutdown or finalization) accepts no requests, so
                    // the call ends without changing anything.
                    return;
                }
            }
        }
        else
        {
            SetDataSourceNull(false);
        }
    }

    /// <summary>
    /// Closes any paging source and clears the grid on the UI thread. The flag tells a load that
    /// returned no schema or data (true) apart from missing inputs (false).
    /// </summary>
    private void SetDataSourceNull(bool isDataSourceSet)
    {
        Helper.CurrentDispatcher.Invoke(() =>
        {
            if (_pagingDS != null)
            {
                _pagingDS.Close();
                _pagingDS = null;
            }
            DataSource = null;
        });
        DataTableSchema = null;
        _dataTable = null;
        _isDataSourceSet = isDataSourceSet;
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        DependencyProperty property = e.Property;
        // Mirrors the grid's IsAsyncDataPending into a field so RefreshIsLoading can combine it
        // with the table-load flag.
        if (property == DataPresenterBase.IsAsyncDataPendingProperty)
        {
            if ((bool)e.NewValue != (bool)e.OldValue)
            {
                this._isAsyncDataPending = (bool)e.NewValue;
                this.RefreshIsLoading();
            }
        }
        else if (property == DataPresenterBase.SelectedDataItemsProperty)
        {
            _ = base.SelectedDataItems;
        }
    }
    private bool _isAsyncDataPending;
}
