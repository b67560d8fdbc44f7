/*
 * Shows the rows of one extra attribute in a DataGrid, which can be editable or read-only, and
 * keeps paging, change tracking and validation in step with that grid. LoadData hands LoadDataWork
 * to a background worker. The worker resolves a data provider, gets one page of rows (through a
 * rows provider, or from Attribute.Value), merges pending edits into it and refills the grid's
 * ItemsSource on the UI thread. For server-side data, each add, delete and edit is recorded in
 * AuditLog by sequence id, and a row header mark shows it when the row loads. Other handlers swap
 * in a placeholder template for adding rows, export to an Excel workbook, add dropped .msg
 * contacts and report errors through IDataErrorInfo.
 */
#region namespaces

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Classification.ExtraAttributes;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.WPF.WpfHelpers;
using Infragistics.Controls.Interactions;
using static Nornenia.Match.OutlookStorage;
using Nornenia.API;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.DDE;
using DataObjectEx = cyroRel.Plugins.WPF.WpfHelpers.DataObjectEx;
using Infragistics.Documents.Excel;
using Infragistics.Windows;
using Microsoft.Win32;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

#endregion namespaces

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes
{
    public partial class EmbeddedGrid : UserControl, IDataErrorInfo, INotifyPropertyChanged
    {
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<EmbeddedGrid>();
        /// <summary>
        /// Set by the Config setter when at least one column has a ContactField. grid_DragEnter,
        /// grid_DragOver and grid_Drop accept nothing while it is false.
        /// </summary>
        protected bool allowOutlookContacts = false;
        /// <summary>
        /// Names of the columns whose string values Button_Email_Execute collects. While the list
        /// is empty, AnyEmailColumns is Collapsed and the e-mail command cannot execute.
        /// </summary>
        public List<string> EmailColumns = new List<string>();
        /// <summary>
        /// Gives LoadDataWork the current configuration and the plugin manager, and gives CanModify
        /// the hierarchy provider used for rights checks.
        /// </summary>
        private IExtraAttributesScope Scope { get; }
        /// <summary>
        /// Receives the addresses gathered by Button_Email_Execute. It is called with Invoke and
        /// not with ?., so it must be set before the e-mail command runs.
        /// </summary>
        public Action<List<string>> EmailAction { get; set; }

        /// <summary>
        /// Its DataSourceName selects the provider source in LoadDataWork, and after a fetch the
        /// rows are read back from its Value.
        /// </summary>
        public ExtraAttributeDefinition Attribute { get; set; }
        public List<ExtraAttributeDefinition> Attributes { get; }
        public HierarchyItem HierarchyItem { get; }
        /// <summary>
        /// Holds NewRows, UpdatedRows and DeletedIds keyed by sequence id. The methods that write
        /// it act only on server-side data. The one exception is a delete, which records an id only
        /// when that id is not negative, and getSeqId never runs for client-side data there.
        /// </summary>
        public IExtraAttributeDataAuditLog AuditLog { get; set; }
        public bool IsReadonly { get; }

        /// <summary>
        /// False while no provider has been resolved: null AutoGet compared with false gives false,
        /// and the is-test fails on null. It becomes true for a provider with AutoGet off or for
        /// any rows provider.
        /// </summary>
        protected bool serverSideData
        {
            get { return dataProvider?.AutoGet == false || dataProvider is IExtraAttributeDataRowsProvider; }
        }

        /// <summary>
        /// Set while the grid is refilled or sorted, so that ItemsSource_CollectionChanged ignores
        /// those bulk changes and does not log them as user edits.
        /// </summary>
        public bool SuspendCollectionChanged = false;
        /// <summary>
        /// When set, the IDataErrorInfo indexer reports an empty grid as an error.
        /// </summary>
        public bool IsRequired = false;
        public string GridCommonName;

        /// <summary>
        /// Both templates are captured lazily in grid_LoadingRow. The default one comes from the
        /// first row loaded while the grid is editable and not sorting. The new-row one comes from
        /// the "NewRow_ControlTemplate" resource.
        /// </summary>
        private ControlTemplate _defaultRowControlTemplate;
        private ControlTemplate _newRowControlTemplate;

        public EmbeddedGrid(IExtraAttributesScope scope, bool isReadonly, List<ExtraAttributeDefinition> attributes, HierarchyItem hierarchyItem)
        {
            InitializeComponent();
            Scope = scope;
            // If the grid has no rule collection, an empty one is used and the loop does nothing.
            // Each RowDataInfoValidationRule gets the scope's current configuration before any row
            // is validated.
            foreach (var rule in grid.RowValidationRules ?? new ObservableCollection<ValidationRule>())
            {
                if (rule is RowDataInfoValidationRule rowRule)
                {
                    rowRule.CurrentConfig = scope.CurrentConfig;
                }
            }
            IsReadonly = isReadonly;
            Attributes = attributes;
            HierarchyItem = hierarchyItem;
            // Both commands are stored in properties, so the Delete key binding below uses the
            // same Button_Delete instance as the toolbar.
            Button_Delete = new DelegateCommand(new Action(Button_Delete_Execute), new Func<bool>(Button_Delete_CanExecute));
            Button_Email = new DelegateCommand(new Action(Button_Email_Execute), new Func<bool>(Button_Email_CanExecute));
            // A read-only grid keeps whatever IsReadOnly and CanUserAddRows settings it already
            // has. Only the editable case turns on row adding, the validity check and the Delete
            // key.
            if (!isReadonly)
            {
                grid.IsReadOnly = false;
                grid.CanUserAddRows = true;
                // Every change of the current cell recomputes IsValidLocal for the selected row.
                // Row_MouseLeftButtonDown reads that value before it allows a new row.
                grid.CurrentCellChanged += (s, e) =>
                {
                    CheckValidCells(grid.SelectedValue as CaseInsensitiveExpando);
                };
                grid.InputBindings.Add(new KeyBinding(Button_Delete, new KeyGesture(Key.Delete)));
            }
        }

        /// <summary>
        /// Counts a row as valid when its container is not realized or when it is the new-item
        /// placeholder. Only a realized data row can set IsValidLocal to false.
        /// </summary>
        private void CheckValidCells(CaseInsensitiveExpando gridRow)
        {
            bool hasError = false;
            var row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromItem(gridRow);
            if (row != null && row.DataContext != CollectionView.NewItemPlaceholder)
            {
                hasError = Validation.GetHasError(row);
            }
            IsValidLocal = !hasError;
        }

        #region properties

        /// <summary>
        /// Starts true, so the control reports busy until the first load finishes.
        /// </summary>
        private bool _isBusy = true;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                SetProperty(ref _isBusy, value);
            }
        }

        private GridEditorControlConfig _config;

        /// <summary>
        /// The setter reads value.Columns straight away, so a null config throws. Assigning a
        /// config also decides whether contact drops are allowed.
        /// </summary>
        public GridEditorControlConfig Config
        {
            get { return _config; }
            set
            {
                _config = value;
                allowOutlookContacts = _config.Columns.Any(c => !string.IsNullOrEmpty(c.ContactField));
                RaisePropertyChanged(nameof(Config));
            }
        }

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        /// <summary>
        /// Registered as two-way by default, with false as its default value.
        /// </summary>
        public static readonly DependencyProperty IsValidProperty = DependencyProperty.Register("IsValid", typeof(bool), typeof(EmbeddedGrid), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Opaque red, used by setErrors as ErrorBorderBrush whenever an error message is set.
        /// </summary>
        private static readonly Brush _validationErrorBrush = new SolidColorBrush(Color.FromArgb(255, 222, 24, 35));

        /// <summary>
        /// Row_MouseLeftButtonDown adds a row only while this is true, and it recomputes the value
        /// with CheckValidCells just before it checks.
        /// </summary>
        private bool _isValidLocal = false;

        public bool IsValidLocal
        {
            get { return _isValidLocal; }
            set
            {
                SetProperty(ref _isValidLocal, value);
            }
        }

        /// <summary>
        /// A configured height of -1 becomes NaN, which WPF lays out as automatic size. Any other
        /// value, for example 300, is used as it is.
        /// </summary>
        public double GridHeight
        {
            get { return Config.Height == -1 ? double.NaN : Config.Height; }
        }

        private int _pageNum = 1;

        /// <summary>
        /// PageNum counts from 1. The setter reloads only when the value really changes, so setting
        /// the current page again does nothing. grid_Sorting works around this.
        /// </summary>
        public int PageNum
        {
            get
            {
                return _pageNum;
            }
            set
            {
                if (SetProperty(ref _pageNum, value))
                {
                    LoadData();
                }
            }
        }

        /// <summary>
        /// Each read returns a new command that only increments PageNum. It has no upper bound, and
        /// Button_NextVisible decides whether it is offered.
        /// </summary>
        public DelegateCommand Button_Next
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    PageNum++;
                });
            }
        }

        private bool _button_NextVisible = false;

        /// <summary>
        /// LoadDataWork sets this to true only when paging is on and the last page came back full.
        /// </summary>
        public bool Button_NextVisible
        {
            get
            {
                return _button_NextVisible;
            }
            set
            {
                SetProperty(ref _button_NextVisible, value);
            }
        }

        /// <summary>
        /// Has no lower bound of its own. BuildLookupOptions treats a page number of 0 or less as
        /// page 1.
        /// </summary>
        public DelegateCommand Button_Prev
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    PageNum--;
                });
            }
        }

        private bool _button_PrevVisible = false;

        public bool Button_PrevVisible
        {
            get
            {
                return _button_PrevVisible;
            }
            set
            {
                SetProperty(ref _button_PrevVisible, value);
            }
        }

        private bool _showFilter;

        /// <summary>
        /// Copied from the rows provider's configuration on each load and set to false for a rows
        /// provider without such a configuration.
        /// </summary>
        public bool ShowFilter
        {
            get
            {
                return _showFilter;
            }
            set
            {
                SetProperty(ref _showFilter, value);
            }
        }

        /// <summary>
        /// Both are resolved on the first LoadDataWork and then reused. If either one is still
        /// null, both are looked up again and the provider is initialized again.
        /// </summary>
        private ExtraAttributeDataProviderSource dataProviderParams;
        private IExtraAttributeDataProvider dataProvider;

        /// <summary>
        /// IsBusy is raised on the calling thread before the worker starts. Any exception thrown in
        /// DoWork is logged and rethrown, and BackgroundWorker catches it on the worker instead of
        /// letting it reach the UI thread.
        /// </summary>
        public void LoadData()
        {
            BackgroundWorker worker = new BackgroundWorker();

            worker.DoWork += (o, ea) =>
            {
                try
                {
                    LoadDataWork();
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "LoadData failed in background process");
                    throw;
                }
            };
            IsBusy = true;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread, so every change to the grid goes through Dispatcher.Invoke.
        /// The UI steps have this order: detach the change handler, merge and sort, refill, set the
        /// paging buttons, then reattach the handler and clear IsBusy in the finally block.
        /// </summary>
        public void LoadDataWork()
        {
            if (dataProviderParams == null || dataProvider == null)
            {
                // Matches the attribute's DataSourceName against SourceName, ignoring case, and
                // takes the first match.
                dataProviderParams = Scope.CurrentConfig.DataProviderSources.FirstOrDefault(p => p.SourceName.Equals(Attribute.DataSourceName, StringComparison.InvariantCultureIgnoreCase));
                dataProvider = Scope.UiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins.GetPluginByName(dataProviderParams.DataProviderName);
                dataProvider?.Initialize(Scope);
            }
            if (dataProvider != null)
            {
                // A page size of 0 means no paging, so both Next and Prev stay hidden.
                int pageSize = 0;
                ObservableCollection<object> data = null;
                if (dataProvider is IExtraAttributeDataRowsProvider dataProviderWithLookup)
                {
                    // A rows provider is only accepted by a read-only grid. An editable grid shows
                    // an error and stops loading.
                    if (!IsReadonly)
                    {
                        WpfHelpers.WpfStuff.Error($"Grid {GridCommonName} using dataSource {dataProviderParams.SourceName} must be set as READONLY!");
                        return;
                    }
                    var lookupOptions = BuildLookupOptions(this.PageNum, this.Config, this.FilterString);
                    // Blocks this worker thread until the async fetch completes. Rows are read
                    // from Attribute.Value only when the fetch returns true.
                    if (cyroRel.Utils.AsyncHelpers.RunSync(()=>dataProviderWithLookup.GetDataAsync(dataProviderParams, HierarchyItem, Attributes, lookupOptions)))
                    {
                        data = Attribute.Value as ObservableCollection<object>;
                    }
                    if (dataProviderParams.Config is IExtraAttributeDataRowsProviderConfig withPageSize)
                    {
                        // A negative configured page size is clamped to 0, which turns paging off.
                        pageSize = Math.Max(withPageSize.PageSize, 0);
                        ShowFilter = withPageSize.ShowFilter;
                    }
                    else
                    {
                        ShowFilter = false;
                    }
                }
                else 
                { 
                    // A provider that is not a rows provider must have AutoGet on, because its
                    // rows are expected to be in Attribute.Value already.
                    if (!dataProvider.AutoGet)
                    {
                        WpfHelpers.WpfStuff.Error($"Something went wrong; Grid {GridCommonName} uses dataSource {dataProviderParams.SourceName} without AutoGet ???");
                        return;
                    }
                    data = Attribute.Value as ObservableCollection<object>;
                }
                // A missing value, or one that is not an ObservableCollection<object>, becomes an
                // empty collection, so the later steps never see null.
                if (data == null) data = new ObservableCollection<object>();

                // An empty page past page 1 while a filter is active means the filter has no more
                // matches. For example, Next moves page 2 to page 3, and page 3 returns 0 rows.
                // The field, not the setter, goes back to 2, so no reload starts and the grid
                // keeps the rows of page 2, with Next hidden.
                if (data.Count == 0 && PageNum > 1 && !string.IsNullOrEmpty(FilterString))
                {
                    if (PageNum > 1) _pageNum--; // step back, can't find more data with this filter right now
                    Dispatcher.Invoke(() =>
                    {
                        this.Button_NextVisible = false;
                        RaisePropertyChanged("Button_PrevVisible");
                    });
                } 
                else try
                {
                    // The handler is removed before the refill and added again in finally. The
                    // refill is therefore not logged as edits, and there is exactly one
                    // subscription after every load. Removing a handler that was never attached
                    // does nothing.
                    if (!string.IsNullOrEmpty(Config.SeqIdColumn))
                    {
                        Dispatcher.Invoke(() => grid.ItemsSource.AsObservable().CollectionChanged -= new NotifyCollectionChangedEventHandler(ItemsSource_CollectionChanged));
                    }
                    Dispatcher.Invoke(() =>
                    {
                        // Runs on the UI thread. Pending edits from AuditLog replace the rows
                        // fetched from the server before the grid sees them.
                        this.NormalizeAndMergeGridData(data);
                        try
                        {
                            this.SuspendCollectionChanged = true;
                            //sort first to keep DELETED and UPDATED marks 
                            if (Config.SortColumnIndex != -1)//default option generated by SFMT2 classificationUI property editor
                                SortDataGrid(Config.SortColumnIndex, Config.SortDirection);
                            this.SuspendCollectionChanged = true;
                            // Refills the existing bound collection in place, so the grid keeps
                            // its binding to the same ItemsSource.
                            grid.ItemsSource.AsObservable().Refill(data);
                        }
                        finally
                        {
                            this.SuspendCollectionChanged = false;
                        }
                        // With a page size of 50, a page of 50 rows shows Next and a page of 37
                        // hides it. Prev is shown on any page after the first.
                        this.Button_NextVisible = pageSize > 0 && data.Count == pageSize;
                        this.Button_PrevVisible = pageSize > 0 && PageNum > 1;
                        // Every load starts with the view scrolled to the top-left corner.
                        var scroll = WpfStuff.FindVisualChild<ScrollViewer>(grid);
                        if (scroll != null) { scroll.ScrollToTop(); scroll.ScrollToLeftEnd(); }
                    });
                }
                finally
                {
                    if (!string.IsNullOrEmpty(Config.SeqIdColumn))
                    {
                        Dispatcher.Invoke(() => grid.ItemsSource.AsObservable().CollectionChanged += new NotifyCollectionChangedEventHandler(ItemsSource_CollectionChanged));
                    }
                    cyroRel.Utils.DispatcherHelper.InvokeUi(() => IsBusy = false);
                }
            }
            // Also reached when no provider is found, in which case the grid stays as it was.
            IsBusy = false;
        }

        /// <summary>
        /// The page number is clamped to at least 1. When no SortColumn is configured, the sort
        /// falls back to SeqIdColumn. For example, page 0 with an empty SortColumn and SeqIdColumn
        /// "SEQID" asks for page 1 sorted on SEQID in the configured direction.
        /// </summary>
        internal static LookupOptions BuildLookupOptions(int pageNum, GridEditorControlConfig config, string filterString)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));

            var actualPageNum = pageNum <= 0 ? 1 : pageNum;
            var columnName = string.IsNullOrEmpty(config.SortColumn) ? config.SeqIdColumn : config.SortColumn;

            var sort = cyroRel.API.LookupOptionsHelper.CreateSortOptions(config.SortDirection, columnName);
            var search = cyroRel.API.LookupOptionsHelper.CreateSearchOptions(actualPageNum, new List<SortOptions>() { sort });
            var lookupOptions = cyroRel.API.LookupOptionsHelper.CreateLookupOptions(filterString, search);
            return lookupOptions;
        }

        /// <summary>
        /// Indexes grid.Columns directly, so an index outside the grid's columns throws. Clearing
        /// every column's SortDirection first leaves the sort arrow on the chosen column only.
        /// </summary>
        private void SortDataGrid(int columnIndex = 0, ListSortDirection sortDirection = ListSortDirection.Ascending)
        {
            var column = grid.Columns[columnIndex];

            grid.Items.SortDescriptions.Clear();
            grid.Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, sortDirection));

            foreach (var col in grid.Columns)
            {
                col.SortDirection = null;
            }
            column.SortDirection = (sortDirection);
        }

        /// <summary>
        /// Changes the fetched rows in place before they reach the grid. Each configured column is
        /// looked up as an attribute, and every column without a match is reported with an error
        /// message.
        /// </summary>
        private void NormalizeAndMergeGridData(ObservableCollection<object> sourceData)
        {
            var gridAttrs = new Dictionary<string, ExtraAttributeDefinition>();
            foreach (var column in Config.Columns)
            {
                var gridAttr = Attributes.GetByName(column.CommonName);
                if (gridAttr == null)
                {
                    WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_CannotFindAttribute, column.CommonName));
                    continue;
                }
                gridAttrs[column.CommonName] = gridAttr;
            }
            for (int i = 0; i < sourceData.Count; i++)
            {
                var row = sourceData[i] as IDictionary<string, object>;
                // For server-side rows, a locally edited row stored in AuditLog.UpdatedRows under
                // the same sequence id replaces the fetched row. Unsaved edits therefore survive
                // paging and reloads.
                if (this.serverSideData)
                {
                    var seqid = this.getSeqId(row);
                    if (AuditLog.UpdatedRows.TryGetValue(seqid, out var newrow))
                    {
                        sourceData[i] = newrow;
                        continue;
                    }
                }
                foreach (var column in Config.Columns)
                {
                    var gridAttr = gridAttrs[column.CommonName];
                    // A missing column is filled with the attribute's current Value. Every row
                    // then has a key for each configured column, and the grid and the Excel export
                    // can read it.
                    if (!row.ContainsKey(column.CommonName))
                    {
                        row.Add(column.CommonName, gridAttr.Value);
                    }
                    // Columns with the Computation or ExtraComputation format never hold null: a
                    // null value becomes 0.
                    if (gridAttr.Format == "Computation"
                        || gridAttr.Format == "ExtraComputation")
                    {
                        if (row[column.CommonName] == null)
                            row[column.CommonName] = 0;
                    }
                }                
            }
        }

        private string _filterString;

        /// <summary>
        /// A changed filter resets PageNum to 1, and that reload happens only if the page was not
        /// already 1. For server-side data a load is also started here. For client-side data,
        /// nothing reloads here.
        /// </summary>
        public string FilterString
        {
            get { return _filterString; }
            set
            {
                if (SetProperty(ref _filterString, value))
                {
                    PageNum = 1;
                    if (this.serverSideData)
                    {
                        LoadData();
                    }
                }
            }
        }

        /// <summary>
        /// Hides the caret, then moves it to the end of the trimmed text and shows it again. This
        /// runs at Background priority, after the focus work already queued at higher priority. For
        /// text "123   " the caret lands at 3.
        /// </summary>
        private void XamMaskedInput_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var input = Infragistics.Windows.Utilities.GetDescendantFromType(sender as DependencyObject, typeof(Infragistics.Controls.Editors.Primitives.MaskedInputTextBox), true) as Infragistics.Controls.Editors.Primitives.MaskedInputTextBox;
            input.CaretBrush = Brushes.Transparent;
            input.Dispatcher.BeginInvoke(new Action(() =>
            {
                input.CaretIndex = input.Text.Trim().Length;
                input.CaretBrush = Brushes.Black;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Lets the click place the caret, then pulls it back to the end of the trimmed text only
        /// if it went past it. For text "ab   " a click at index 5 ends at 2.
        /// </summary>
        private void XamMaskedInput_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var input = Infragistics.Windows.Utilities.GetDescendantFromType(sender as DependencyObject, typeof(Infragistics.Controls.Editors.Primitives.MaskedInputTextBox), true) as Infragistics.Controls.Editors.Primitives.MaskedInputTextBox;
            input.CaretBrush = Brushes.Transparent;
            input.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (input.CaretIndex > input.Text.Trim().Length)
                    input.CaretIndex = input.Text.Trim().Length;
                input.CaretBrush = Brushes.Black;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        //for modifications only
        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only user changes are tracked: bulk refills and client-side sorts set the suspend
            // flag, and client-side data is never logged.
            if (SuspendCollectionChanged) return;
            _log.Debug("CollectionChanged: {Action}", e.Action);
            if (!this.serverSideData)
                return;
            // Taken from the first old item only, so an Add gives -1 here. Changes with several
            // items are tracked by their first item.
            var seqid = this.getSeqId(e.OldItems?[0] as IDictionary<string, object>);
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var newrow = e.NewItems[0] as IDictionary<string, object>;
                    // A row that already carries a sequence id is left out of NewRows.
                    if (!newrow.ContainsKey(Config.SeqIdColumn) || newrow[Config.SeqIdColumn] == null)
                    {
                        // A row added without a sequence id is new and gets a negative one, so it
                        // can never collide with a server id; it is one below the lowest pending
                        // new-row id, so with -1 and -2 in AuditLog.NewRows the next row gets -3.
                        // The Remove and Replace branches tell new rows from stored rows by the sign.
                        seqid = AuditLog.NewRows.Select(r => Convert.ToInt32(r[Config.SeqIdColumn])).DefaultIfEmpty(0).Min() - 1;
                        newrow[Config.SeqIdColumn] = seqid;

                        _log.Debug("adding new SEQID {SeqId}", seqid);

                        AuditLog.NewRows.Add(newrow);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    _log.Debug("removed SEQID {SeqId}", seqid);
                    // Rows stored on the server have positive ids and are marked for deletion. A
                    // new row with a negative id is simply dropped from NewRows, because it was
                    // never stored.
                    if (seqid > 0)
                        AuditLog.DeletedIds.Add(seqid);
                    else
                    {
                        var newindex = AuditLog.NewRows.FindIndex(r => Convert.ToInt32(r[Config.SeqIdColumn]) == seqid);
                        if (newindex != -1)
                            AuditLog.NewRows.RemoveAt(newindex);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    _log.Debug("updated SEQID {SeqId}", seqid);
                    var updatedrow = e.NewItems[0] as IDictionary<string, object>;
                    // A stored row's latest version is kept in UpdatedRows, where
                    // NormalizeAndMergeGridData finds it after a reload. A pending new row is
                    // replaced in NewRows instead.
                    if (seqid > 0)
                        AuditLog.UpdatedRows[seqid] = updatedrow;
                    else
                    {
                        var newindex = AuditLog.NewRows.FindIndex(r => Convert.ToInt32(r[Config.SeqIdColumn]) == seqid);
                        if (newindex != -1)
                            AuditLog.NewRows[newindex] = updatedrow;
                    }
                    break;
            }
            // Refreshing reruns grid_LoadingRow, so the header marks follow the audit log right
            // away. Move and Reset actions change nothing but still refresh.
            this.grid.Items.Refresh();
        }

        /// <summary>
        /// Returns -1 for a null row, a missing column or a null value. Any other non-int value is
        /// parsed from its text, so "42" gives 42 and text that is not a number throws
        /// FormatException.
        /// </summary>
        private int getSeqId(IDictionary<string, object> fullrow)
        {
            if (fullrow == null || !fullrow.TryGetValue(Config.SeqIdColumn, out var obj) || obj == null)
                return -1;
            return (int)(obj is int ? obj : int.Parse(obj.ToString()));
        }

        #endregion properties

        #region grid handlers

        /// <summary>
        /// Focuses and selects the clicked cell on the first click: the cell alone, or its whole
        /// row when the selection unit is FullRow. Cells that are editing or read-only are left
        /// alone.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsReadonly)
                return;

            DataGridCell cell = sender as DataGridCell;

            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }

                DataGrid dataGrid = WpfStuff.FindVisualParent<DataGrid>(cell);

                if (dataGrid != null)
                {
                    if (dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
                    {
                        if (!cell.IsSelected)
                            cell.IsSelected = true;
                    }
                    else
                    {
                        DataGridRow row = WpfStuff.FindVisualParent<DataGridRow>(cell);

                        if (row != null && !row.IsSelected)
                        {
                            row.IsSelected = true;
                        }
                    }
                }
            }
        }

        private void grid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Only server-side data is marked. A seq id of 0 or less, including a missing one,
            // gives "+". After that, deleted wins over updated. Unmarked rows only get their
            // header cleared here, and grid_UnloadingRow resets the styles when a container is
            // reused.
            if (serverSideData && (e.Row.DataContext is CaseInsensitiveExpando))
            {
                string header = null;
                var seqid = getSeqId(e.Row.DataContext as CaseInsensitiveExpando);
                if (seqid <= 0)
                {
                    header = "+";
                    e.Row.FontWeight = FontWeights.Bold;
                    e.Row.Foreground = Brushes.Blue;
                    e.Row.FontStyle = FontStyles.Normal;
                }
                else if (AuditLog.DeletedIds.Contains(seqid))
                {
                    header = "x";
                    e.Row.FontWeight = FontWeights.Normal;
                    e.Row.Foreground = Brushes.DarkRed;
                    e.Row.FontStyle = FontStyles.Italic;
                }
                else if (AuditLog.UpdatedRows.ContainsKey(seqid))
                {
                    header = "~";
                    e.Row.FontWeight = FontWeights.Bold;
                    e.Row.Foreground = Brushes.Gray;
                    e.Row.FontStyle = FontStyles.Normal;
                }
                e.Row.Header = header;
            }

            // During a client-side sort the rows are reloaded, and swapping templates then would
            // disturb the placeholder. grid_LayoutUpdated puts it back afterwards.
            if (IsReadonly || nowSorting)
                return;

            // change the template and ensure first cell has
            // initial focus.
            // Otherwise binding errors may result when app is closed
            // since the templated cell control is created on the fly
            if (_defaultRowControlTemplate == null)
                this._defaultRowControlTemplate = e.Row.Template;

            if (_newRowControlTemplate == null)
                this._newRowControlTemplate = grid.FindResource("NewRow_ControlTemplate") as ControlTemplate;

            // The placeholder row is drawn with the new-row template until Row_MouseLeftButtonDown
            // turns it into a real row.
            if (e.Row.DataContext == CollectionView.NewItemPlaceholder)
            {
                e.Row.Template = _newRowControlTemplate;
                e.Row.Focus();
            }
        }

        private void grid_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row containers may be reused for other items, so the marks and colours from
            // grid_LoadingRow are cleared here.
            e.Row.Header = null;
            e.Row.FontStyle = FontStyles.Normal;
            e.Row.FontWeight = FontWeights.Normal;
            e.Row.Foreground = Brushes.Black;
            e.Row.Background = Brushes.White;

            if (IsReadonly || nowSorting)
                return;

            // A placeholder row leaving with the new-row template gets the default template back.
            // Any exception thrown by the layout pass that follows is ignored.
            if (e.Row.DataContext == CollectionView.NewItemPlaceholder
                && e.Row.Template != this._defaultRowControlTemplate)
            {
                e.Row.Template = _defaultRowControlTemplate;
                try
                {
                    e.Row.UpdateLayout();
                }
                catch { }
            }
        }

        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsReadonly || nowSorting)
                return;

            // Validity is recomputed first, so the _isValidLocal test below sees the current row's
            // state.
            this.CheckValidCells((grid.SelectedValue as CaseInsensitiveExpando));
            // make sure the row under the click was the NewItemPlaceHolder
            var row = sender as DataGridRow;
            if (row.DataContext == CollectionView.NewItemPlaceholder
                // only add if we are currently showing the blank
                // NewItemPlaceholder. It's possible to QuicKly double
                // click during edit operation and dbl click up on
                // become a dbl click on the NewItemPlaceholder and add
                // an unwanted new item to the underlying collection
                && row.Template == this._newRowControlTemplate
                //make sure the current row is valid
                && this._isValidLocal)
            {
                //reset the validity flag, it is checked again when the current cell changes
                this.IsValidLocal = false;
                // set the template to the default row template
                // to command the editable new row
                row.Template = _defaultRowControlTemplate;
                // swap in a new blank display row just below the one
                // just added. this row had no header glyph or hover effect
                // until row is commited
                row.Header = "+";

                // create a new item representing a blank row of
                // default values for the underlying collection
                var newItem = new CaseInsensitiveExpando();
                // The new row has a null entry for each configured column. Adding it to
                // ItemsSource raises CollectionChanged, and for server-side data that gives it a
                // negative sequence id.
                foreach (var column in Config.Columns)
                {
                    newItem.Add(column.CommonName, null);
                }
                
                // add the new item to the underlying list
                grid.ItemsSource.AsObservable().Add(newItem);

                // we need to establish the initial focus in the row's
                // templated cell. so grab the DataContext of the row we just
                // clicked on and set as the current item. set the current position
                // to zero and establish foucs on the "templated" cell.
                // wait for the datagrid to refresh.
                row.DataContext = newItem;
                grid.CurrentItem = row.DataContext;
                var rowindex = grid.Items.IndexOf(row.DataContext);
                // get the leftmost grid cell for the row we added
                var cell = DataGridHelper.GetCell(grid, rowindex, 0);
                // The cell is null when its container is not realized, and then the focus step is
                // skipped.
                if (cell != null)
                {
                    cell.UpdateLayout();
                    cell.Focus();
                }
                // set the datagrid to edit state. this is what allows the
                // templated cell to commit values to the bound collection
                grid.BeginEdit();
            }
        }

        private void grid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            if (IsReadonly)
                return;

            if (nowSorting)
                return;

            // service templated row commit action. we want to add another
            // new item display row in the row commited was the display row
            DataGrid dg = sender as DataGrid;
            // IsAddingNew is true only when the row being committed is the grid's pending new
            // item.
            IEditableCollectionView iView = CollectionViewSource.GetDefaultView(dg.ItemsSource) as IEditableCollectionView;
            if (iView.IsAddingNew == true)
            {
                // let data bind commit complete before reapplying the NewItemPlaceholder
                Dispatcher.Invoke(new DispatcherOperationCallback(ResetNewItemTemplate), DispatcherPriority.ApplicationIdle, grid);
            }
        }

        /// <summary>
        /// Puts the new-row template back on the last row, where the placeholder sits while adding
        /// rows is on. The argument is not used, and null is returned to fit the
        /// DispatcherOperationCallback signature.
        /// </summary>
        private object ResetNewItemTemplate(object arg)
        {
            if (!IsReadonly)
            {
                var row = DataGridHelper.GetRow(grid, grid.Items.Count - 1);
                if (row.Template != this._newRowControlTemplate)
                {
                    row.Template = _newRowControlTemplate;
                    row.UpdateLayout();
                }
            }

            return null;
        }
        #endregion grid handlers

        #region outlook

        public bool CanModify(HierarchyItem hierarchyItem)
        {
            return s_CanModify(hierarchyItem, Scope.Provider);
        }

        /// <summary>
        /// Documents need DocumentRights.ModifyAllowed and folders (HierarchyElement) need
        /// FolderRights.Modify. A denial shows a message with no owner window and returns false.
        /// Any other item type, or null, returns true.
        /// </summary>
        public static bool s_CanModify(HierarchyItem hierarchyItem, IHierarchyProvider provider)
        {
            var msgBox = cyroRel.Common.WPF.CommonServices.CommonService.MessageBoxHelper;
            Window owner = null;

            var doc = hierarchyItem as HierarchyDocument;
            if (doc != null)
            {
                var right = DocumentRights.ModifyAllowed;
                if (!provider.Security_IsAllowed(doc.ItemUri, right))
                {
                    msgBox.ShowNoRight(owner, right);
                    return false;
                }
            }
            else
            {
                var folder = hierarchyItem as HierarchyElement;
                if (folder != null)
                {
                    var right = FolderRights.Modify;
                    if (!provider.Security_IsAllowed(folder.ItemUri, right))
                    {
                        msgBox.ShowNoRight(owner, right);
                        return false;
                    }
                }
            }
            return true;
        }

        public DelegateCommand Button_Delete { get; set; }
        public DelegateCommand Button_Email { get; set; }

        private bool Button_Delete_CanExecute()
        {
            // Enables Delete, and the Delete key binding, only while at least one row is selected.
            return grid.SelectedItems.Count > 0;
        }

        private void Button_Delete_Execute()
        {
            if (!CanModify(HierarchyItem))
                return;

            var data = grid.ItemsSource.AsObservable();
            if (grid.SelectedItems.Count > 0)
            {
                // The selection is copied into an array first, because removing rows from the
                // collection changes SelectedItems during the loop.
                var removedItems = new CaseInsensitiveExpando[grid.SelectedItems.Count];
                grid.SelectedItems.CopyTo(removedItems, 0);
                foreach (var item in removedItems)
                {
                    // Client-side data always gets -1 here, so the row leaves the collection, as
                    // does an unsaved new row (negative id). A server-side row with a positive id
                    // stays visible and is only recorded in AuditLog.DeletedIds, so
                    // grid_LoadingRow can mark it.
                    var seqid = serverSideData ? getSeqId(item) : -1;
                    if (seqid < 0)
                    {
                        data.Remove(item);
                    }
                    else
                        AuditLog.DeletedIds.Add(seqid);
                }
                try
                {
                    // Refreshing makes grid_LoadingRow mark rows that were kept but recorded as
                    // deleted with "x". Any exception from the refresh is ignored.
                    grid.Items.Refresh();
                }
                catch { }
            }
        }

        public Visibility AnyEmailColumns
        {
            // Computed on every read. Adding to EmailColumns raises no change notification, so a
            // binding sees the count that was current when it last read the value.
            get { return EmailColumns.Count > 0 ? Visibility.Visible : Visibility.Collapsed; }
        }

        private bool Button_Email_CanExecute()
        {
            return EmailColumns.Count > 0 && grid.SelectedItems.Count > 0;
        }

        protected void Button_Email_Execute()
        {
            var emails = new List<string>();
            // Each selected row contributes every string value found in the e-mail columns. Values
            // that are null or not strings are skipped, and duplicates are kept, so two rows with
            // two e-mail columns give at most four addresses.
            foreach (IDictionary<string, object> item in grid.SelectedItems)
            {
                foreach (var column in EmailColumns)
                {
                    var email = item[column] as string;
                    if (email != null)
                        emails.Add(email);
                }
            }
            EmailAction.Invoke(emails);
        }

        public ICommand Button_Excel
        {
            get
            {
                // Each read returns a new command.
                return new DelegateCommand(new Action(Button_Excel_Execute));
            }
        }

        protected void Button_Excel_Execute()
        {
            // Row 0 holds the headers taken from grid.Columns, and data starts at row 1 with
            // values taken from Config.Columns. The two rows line up only when the grid's columns
            // follow the order of Config.Columns.
            Workbook dataWorkbook = new Workbook();
            //always use xlsx
            dataWorkbook.SetCurrentFormat(WorkbookFormat.StrictOpenXml);
            // Add a Worksheet to the Workbook and get a reference to it
            Worksheet dataWorksheet = dataWorkbook.Worksheets.Add("Data Sheet");

            #region headers
            //columns are fixed, no need to do this for each row
            int columnCount = 0;
            foreach (var column in grid.Columns)
            {
                SetCellValue(dataWorksheet.Rows[0].Cells[columnCount], column.Header);
                columnCount++;
            }
            #endregion

            // The source collection is exported in its own order: the current page's rows,
            // ignoring any sorting applied in the grid's view.
            var observableData = grid.ItemsSource.AsObservable();

            int rowCount = 1;
            foreach (IDictionary<string, object> data in observableData)
            {
                var excelRow = dataWorksheet.Rows[rowCount];
                int cell = 0;
                foreach (var attr in Config.Columns)
                {
                    // A column missing from a row is written as an empty string.
                    var value = data.ContainsKey(attr.CommonName) ? data[attr.CommonName] :  string.Empty;
                    SetCellValue(excelRow.Cells[cell++], value);
                }
                rowCount++;
            }

            setColumnFormatting(dataWorksheet);
            SaveExport(dataWorkbook);
        }

        private void SetCellValue(WorksheetCell cell, object value)
        {
            // Every exported cell, header or data, is aligned top-left and wraps its text.
            cell.Value = value;
            cell.CellFormat.VerticalAlignment = VerticalCellAlignment.Top;
            cell.CellFormat.Alignment = HorizontalCellAlignment.Left;
            cell.CellFormat.WrapText = ExcelDefaultableBoolean.True;
        }

        private void SaveExport(Workbook dataWorkbook)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Excel files|*.xlsx";
            dlg.DefaultExt = "xlsx";
            SaveFileDialog dialog = dlg;
            // Nothing is written if the dialog is cancelled. A failure while opening or saving is
            // shown as an error message.
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    var stream = dialog.OpenFile();
                    dataWorkbook.Save(stream);
                    stream.Close();
                }
                catch (Exception ex)
                {
                    WpfStuff.Error(ex.Message, ex);
                }
            }
        }

        private void setColumnFormatting(Worksheet worksheet)
        {
            //distinguish the grid header row from the content rows
            worksheet.DisplayOptions.PanesAreFrozen = true;
            // Freezes the header row so that it stays visible while scrolling, and gives it a
            // bottom border and a light blue fill.
            worksheet.DisplayOptions.FrozenPaneSettings.FrozenRows = 1;
            worksheet.Rows[0].CellFormat.BottomBorderStyle = CellBorderLineStyle.Medium;
            worksheet.Rows[0].CellFormat.Fill = CellFill.CreateSolidFill(Colors.LightBlue);
            
            //enough width to show text
            worksheet.DefaultColumnWidth = 5000;
        }
        #endregion

        #region drag&drop

        private void grid_Drop(object sender, DragEventArgs e)
        {
            // Only messages from IsMsgFromOutlook are accepted, and only files ending in .msg, in
            // any letter case, are opened.
            if (!allowOutlookContacts)
                return;

            var dataObj = DataObjectEx.CreateDataObject(e.Data);
            if (!dataObj.IsMsgFromOutlook)
                return;

            // Rows are added straight to the bound collection. For server-side data, each added
            // row therefore passes through ItemsSource_CollectionChanged and gets a negative
            // sequence id.
            var data = (ObservableCollection<object>)grid.ItemsSource;
            foreach (SelectedItem file in dataObj.GetFiles())
            {
                if (file != null && file.FileName.EndsWith(".msg", StringComparison.InvariantCultureIgnoreCase))
                {
                    using (FileStream fileStream = new FileStream(file.Path, FileMode.Open, FileAccess.ReadWrite))
                    {
                        using (var msgFile = new Nornenia.Match.OutlookStorage.Message(fileStream))
                        {
                            if (msgFile.IsContact)
                            {
                                var contact = msgFile.GetContact();
                                var newdatarow = new CaseInsensitiveExpando();
                                var newrow = (IDictionary<string, object>)newdatarow;

                                Tuple<string, string> emaildata = null;
                                foreach (var column in Config.Columns)
                                {
                                    // Columns without a ContactField get an empty string. Field
                                    // names are compared in lower case, so "Email" and "email"
                                    // both map to the first SMTP address, and an unknown field
                                    // also gives an empty string.
                                    if (string.IsNullOrEmpty(column.ContactField))
                                    {
                                        newrow.Add(column.CommonName, string.Empty);
                                        continue;
                                    }

                                    switch (column.ContactField.ToLowerInvariant())
                                    {
                                        case "displayname":
                                            newrow.Add(column.CommonName, contact.DisplayName);
                                            break;
                                        case "companyname":
                                            newrow.Add(column.CommonName, contact.CompanyName);
                                            break;
                                        case "email":
                                            if (contact.SmtpAddresses.Length > 0)
                                            {
                                                newrow.Add(column.CommonName, contact.SmtpAddresses.First());
                                                emaildata = new Tuple<string, string>(column.CommonName, contact.SmtpAddresses.First());
                                            }
                                            else
                                                newrow.Add(column.CommonName, string.Empty);
                                            break;
                                        case "workaddress":
                                            newrow.Add(column.CommonName, contact.WorkAddress);
                                            break;
                                        case "tel":
                                            if (contact.TelephonNumbers.Length > 0)
                                                newrow.Add(column.CommonName, contact.TelephonNumbers.First());
                                            else
                                                newrow.Add(column.CommonName, string.Empty);
                                            break;
                                        default:
                                            newrow.Add(column.CommonName, string.Empty);
                                            break;
                                    }
                                }

                                // True whenever Config has at least one column, since every column
                                // adds one entry.
                                if (newrow.Count > 0)
                                {
                                    // When the contact fills an e-mail column, the first existing
                                    // row with the same address (ignoring case) is removed before
                                    // the new row is added, so dropping a contact again replaces
                                    // it. The loop stops after that one removal because the
                                    // collection has changed.
                                    if (emaildata != null)
                                    {
                                        foreach (var item in data)
                                        {
                                            var emailrow = (IDictionary<string, object>)item;
                                            if (emailrow.ContainsKey(emaildata.Item1) 
                                                && string.Equals(emailrow[emaildata.Item1] as string, emaildata.Item2, StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                data.Remove(emailrow);
                                                break;
                                            }
                                        }
                                    }

                                    data.Add(newdatarow);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void grid_DragEnter(object sender, DragEventArgs e)
        {
            var dataObj = DataObjectEx.CreateDataObject(e.Data);
            // Copy is offered only when contact columns exist and the data comes from
            // IsMsgFromOutlook. Anything else shows the no-drop cursor.
            e.Effects = allowOutlookContacts && dataObj.IsMsgFromOutlook ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        private void grid_DragOver(object sender, DragEventArgs e)
        {
            var dataObj = DataObjectEx.CreateDataObject(e.Data);
            e.Effects = allowOutlookContacts && dataObj.IsMsgFromOutlook ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        #endregion drag&drop

        #region IDataErrorInfo interface

        public string Error
        {
            // Returns the validation result for "IsValid", which the indexer computes.
            get { return this["IsValid"]; }
        }

        public string this[string columnName]
        {
            get
            {
                //indexer names are based on nameof(property) used for SetProperty() on the particular XXX propertie's name.
                if (columnName.StartsWith("IsValid"))
                {
                    if (IsRequired)
                    {
                        var data = grid.ItemsSource.AsObservable();
                        if (data == null || data.Count == 0)
                        {
                            // A required grid with no rows is reported before any row errors are
                            // checked.
                            return setErrors(Attribute.GetDisplayName() + ": " + Localization.ExtraAttributes_FieldEmpty);
                        }
                    }
                    if ((this.HasError(grid)))
                    {
                        return setErrors(Attribute.GetDisplayName() + ": has errors");
                    }
                }
                return setErrors(null);
            }
        }

        private string _errorMessage;

        private string setErrors(string errorMessage)
        {
            // Only a changed message updates the brush, the visibility and the tooltip and raises
            // Error. When a binding re-reads Error after that event, the message is the same and
            // no further event follows.
            if (!Equals(_errorMessage, errorMessage))
            {
                this._errorMessage = errorMessage;
                var hasError = !string.IsNullOrEmpty(errorMessage);
                this.ErrorBorderBrush = hasError ?  _validationErrorBrush : Brushes.Transparent;
                this.ErrorVisibility = hasError ? Visibility.Visible : Visibility.Collapsed;
                this.ErrorToolTip = hasError ?  new[] { new ExtraAttributesValidationResult(false, errorMessage) } : null;
                RaisePropertyChanged(nameof(Error));
            }
            return errorMessage;
        }

        private Brush _errorBorderBrush = Brushes.Transparent;
        /// <summary>
        /// Border brush that marks the control while it has an error.
        /// </summary>
        public Brush ErrorBorderBrush
        {
            get
            {
                return _errorBorderBrush;
            }
            private set
            {
                SetProperty(ref _errorBorderBrush, value);
            }
        }

        private Visibility _errorVisibility = Visibility.Collapsed;

        public Visibility ErrorVisibility
        {
            get { return _errorVisibility; }
            private set
            {
                SetProperty(ref _errorVisibility, value);
            }
        }

        private ExtraAttributesValidationResult[] _errorToolTip;
        /// <summary>
        /// Collection validation errors to be shown as tooltip
        /// </summary>
        public ExtraAttributesValidationResult[] ErrorToolTip
        {
            get { return _errorToolTip; }
            private set
            {
                SetProperty(ref _errorToolTip, value);
            }
        }

        private bool HasError(DataGrid dg)
        {
            // Checks the grid itself and each realized row. Placeholder rows and rows that are not
            // realized come back as null from GetRows and are ignored.
            return (Validation.GetHasError(dg)
                || GetRows(dg).Any(r => r != null && Validation.GetHasError(r)));
        }

        private IEnumerable<DataGridRow> GetRows(DataGrid dg)
        {
            foreach (var item in dg.Items)
            {
                var r = (DataGridRow)dg.ItemContainerGenerator.ContainerFromItem(item);
                if (r?.DataContext == CollectionView.NewItemPlaceholder)
                    yield return null;
                else
                    yield return r;
            }
        }
        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Assigns a new value to a property and raises PropertyChanged event as needed, in INotifyPropertyChanged binding support
        /// </summary>
        /// <param name="backingField">Private backing field of the corresponding property to assign new value to</param>
        /// <param name="value">New value to assign to the corresponding property</param>
        /// <param name="propertyName">Property name. This parameter is optional and automatically generated by the compiler with the help of CallerMemberName attribute</param>
        protected bool SetProperty<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null)
        {
            // Returns false when the value is unchanged, so callers such as PageNum and
            // FilterString skip their reload.
            if (EqualityComparer<T>.Default.Equals(backingField, value))
                return false;
            backingField = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
        #endregion INotifyPropertyChanged implementation

        /// <summary>
        /// Set by a client-side sort and cleared at the next layout update. While it is set, the
        /// row template handlers and grid_RowEditEnding do nothing.
        /// </summary>
        private bool nowSorting = false;
        private void grid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            //sort with server side options
            if (serverSideData)
            {
                // The clicked column's header text is matched against the attributes' display
                // names, ignoring case. If no attribute matches, nothing is changed or reloaded.
                ExtraAttributeDefinition attr = Attributes.FirstOrDefault(a => a.GetDisplayName().Equals(e.Column.Header.ToString(), StringComparison.InvariantCultureIgnoreCase));
                if (attr != null)
                {
                    if (Config.SortColumn == attr.Name)
                    {
                        // Clicking the current sort column again flips its direction, for example
                        // Ascending to Descending. A different column starts Ascending, and its
                        // index is -1 if it is not among Config.Columns, in which case
                        // LoadDataWork skips its own client-side sort.
                        Config.SortDirection = Config.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                    }
                    else
                    {
                        Config.SortColumn = attr.Name;
                        Config.SortColumnIndex = _config.Columns.FindIndex(c => c.CommonName.Equals(attr.Name, StringComparison.InvariantCultureIgnoreCase));
                        Config.SortDirection = ListSortDirection.Ascending;
                    }
                    // The PageNum setter reloads only when the page changes, so on page 1 the
                    // data is loaded here.
                    if (PageNum == 1)
                        LoadData();
                    PageNum = 1;//go back to the first page. applies sorting and gets data after that.
                }
                return;
            }
            //sort client side, do not reload data
            nowSorting = true;
            this.SuspendCollectionChanged = true;
        }

        private void grid_LayoutUpdated(object sender, EventArgs e)
        {
            // LayoutUpdated fires often. Only the first one after a client-side sort puts the
            // new-row template back, and every call clears both flags.
            if (nowSorting)
            {
                //reapply the new row after sorting
                Dispatcher.Invoke(new DispatcherOperationCallback(ResetNewItemTemplate), DispatcherPriority.ApplicationIdle, grid);
            }
            nowSorting = false;
            this.SuspendCollectionChanged = false;
        }
    }
}
