/*
 * Shows an extra attribute's rows in an editable or read-only DataGrid, where each row is a
 * dictionary of column name to value. LoadData runs LoadDataWork on a background worker. That
 * method resolves a data provider, fetches one page or takes rows already stored in
 * Attribute.Value, then refills the grid on the UI thread. When the provider is a row-lookup
 * provider or has AutoGet off, row additions, removals and replacements are recorded in AuditLog
 * by sequence id: positive ids for rows from the source, negative ids for unsaved new rows.
 * LoadingRow draws a marker for each recorded change. The control also reports validation through
 * IDataErrorInfo, exports the rows to an .xlsx file, turns dropped Outlook contact .msg files into
 * rows, and hands email addresses from selected rows to EmailAction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Infragistics.Documents.Excel;
using cyroRel.API.Plugins;
using cyroRel.API.Service;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Microsoft.Win32;
using Nornenia.Match.OutlookStorage;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.DDE;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// Interaction logic for EmbeddedGrid.xaml
    /// </summary>
    public partial class EmbeddedGrid : UserControl, IDataErrorInfo, INotifyPropertyChanged
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName);

        /// <summary>
        /// Set by the Config setter whenever any configured column has a ContactField; grid_Drop,
        /// grid_DragEnter and grid_DragOver accept Outlook contacts only while this is true.
        /// </summary>
        protected bool allowOutlookContacts;

        // in some cases (like current sorting), we need to skip the CollectionChanged event
        public bool SuspendCollectionChanged = false;

        /// <summary>
        /// When true, the IDataErrorInfo indexer reports an error for a grid with no rows.
        /// </summary>
        public bool IsRequired = false;

        /// <summary>
        /// Used only to name the grid in the error messages LoadDataWork shows.
        /// </summary>
        public string GridCommonName;

        /// <summary>
        /// Button_Email_Execute calls this with the collected addresses without a null check, so it
        /// has to be assigned before that command can run.
        /// </summary>
        public Action<List<string>> EmailAction { get; set; }

        /// <summary>
        /// This grid's own definition: its DataSourceName selects the provider source, and its
        /// Value is read back as the row collection after each load.
        /// </summary>
        public ExtraAttributeDefinition Attribute { get; set; }

        /// <summary>
        /// Looked up by column CommonName in normalizeAndMergeGridData and by display name in
        /// grid_Sorting.
        /// </summary>
        public List<ExtraAttributeDefinition> Attributes { get; }
        /// <summary>
        /// Passed to the row provider with every page request and checked by CanModify before rows
        /// are deleted.
        /// </summary>
        public HierarchyItem HierarchyItem { get; }
        /// <summary>
        /// Pending changes for server-side data: NewRows, DeletedIds and UpdatedRows.
        /// ItemsSource_CollectionChanged and Button_Delete_Execute fill it; grid_LoadingRow and
        /// normalizeAndMergeGridData read it.
        /// </summary>
        public IExtraAttributeDataAuditLog AuditLog { get; set; }
        /// <summary>
        /// Each call starts a new worker, so calls are not queued against each other. IsBusy is set
        /// here on the UI thread, and LoadDataWork clears it once its work has finished.
        /// </summary>
        public void LoadData()
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (o, ea) => LoadDataWork();
            IsBusy = true;
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Starts true, so the control shows as busy until the first load completes.
        /// </summary>
        private bool _isBusy = true;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public bool IsReadonly { get; }

        private GridEditorControl.GridEditorControlConfig _config;
        /// <summary>
        /// The setter dereferences value.Columns, so a null config cannot be assigned. It also
        /// recomputes allowOutlookContacts, so drag and drop always follows the current column set.
        /// </summary>
        public GridEditorControl.GridEditorControlConfig Config
        {
            get => _config;
            set
            {
                _config = value;
                allowOutlookContacts = _config.Columns.Any(c => !string.IsNullOrEmpty(c.ContactField));
                RaisePropertyChanged(nameof(Config));
            }
        }

        /// <summary>
        /// Two-way by default and false by default. The IDataErrorInfo indexer answers for any
        /// property name starting with "IsValid", so a binding on this property that validates data
        /// errors shows the grid's errors.
        /// </summary>
        public static readonly DependencyProperty IsValidProperty =
            DependencyProperty.Register("IsValid", typeof(bool), typeof(EmbeddedGrid), new FrameworkPropertyMetadata(false)
            {
                BindsTwoWayByDefault = true,
            });

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }


        /// <summary>
        /// Written by CheckValidCells from the current row's validation state.
        /// Row_MouseLeftButtonDown adds a new row only while this is true and then clears it, which
        /// blocks a second add until the row validates.
        /// </summary>
        private bool _isValidLocal;
        public bool IsValidLocal
        {
            get => _isValidLocal;
            set => SetProperty(ref _isValidLocal, value);
        }

        /// <summary>
        /// A configured height of -1 means no fixed height. NaN is then returned, which WPF treats
        /// as automatic sizing; a height of 300 is returned unchanged.
        /// </summary>
        public double GridHeight
        {
            get
            {
                if (Config.Height != -1)
                {
                    return Config.Height;
                }
                return double.NaN;
            }
        }

        /// <summary>
        /// The page number starts at 1. The setter reloads only when the value really changes,
        /// because SetProperty returns false for an equal value.
        /// </summary>
        private int _pageNum = 1;
        public int PageNum
        {
            get => _pageNum;
            set
            {
                if (SetProperty(ref _pageNum, value))
                {
                    LoadData();
                }
            }
        }
        /// <summary>
        /// A new command is built on every read. It has no CanExecute, so Button_NextVisible and
        /// Button_PrevVisible decide whether paging is offered.
        /// </summary>
        public DelegateCommand Button_Next => new DelegateCommand(() => PageNum++);

        /// <summary>
        /// Set after a load to true when a full page came back: with a page size of 50, getting 50
        /// rows shows Next, while getting 37 hides it.
        /// </summary>
        private bool _button_NextVisible;
        public bool Button_NextVisible
        {
            get => _button_NextVisible;
            set => SetProperty(ref _button_NextVisible, value);
        }

        public DelegateCommand Button_Prev => new DelegateCommand(() => PageNum--);

        /// <summary>
        /// True only when paging is configured (page size above 0) and the current page is past the
        /// first.
        /// </summary>
        private bool _button_PrevVisible;
        public bool Button_PrevVisible
        {
            get => _button_PrevVisible;
            set => SetProperty(ref _button_PrevVisible, value);
        }

        /// <summary>
        /// Copied from the row provider's config on each load, and false when that config does not
        /// support paging.
        /// </summary>
        private bool _showFilter;
        public bool ShowFilter
        {
            get => _showFilter;
            set => SetProperty(ref _showFilter, value);
        }

        /// <summary>
        /// Resolved on the first LoadDataWork call and then reused, so the provider is initialized
        /// only once per control.
        /// </summary>
        private ExtraAttributeDataProviderSource dataProviderParams;
        private IExtraAttributeDataProvider dataProvider;

        /// <summary>
        /// InitializeComponent runs first, so grid exists before it is configured. In editable mode
        /// the grid allows new rows, revalidates the selected row whenever the current cell
        /// changes, and binds the Delete key to Button_Delete.
        /// </summary>
        public EmbeddedGrid(bool isReadonly, List<ExtraAttributeDefinition> attributes, HierarchyItem hierarchyItem)
        {
            InitializeComponent();

            IsReadonly = isReadonly;
            Attributes = attributes;
            HierarchyItem = hierarchyItem;

            Button_Delete = new DelegateCommand(Button_Delete_Execute, Button_Delete_CanExecute);
            Button_Email = new DelegateCommand(Button_Email_Execute, Button_Email_CanExecute);

            if (!isReadonly)
            {
                grid.IsReadOnly = false;
                grid.CanUserAddRows = true;
                grid.CurrentCellChanged += (s, e) => CheckValidCells(grid.SelectedValue as CaseInsensitiveExpando);

                grid.InputBindings.Add(new KeyBinding(Button_Delete, new KeyGesture(Key.Delete)));
            }
        }

        /// <summary>
        /// A row with no generated container, or the new-item placeholder row, counts as valid.
        /// Otherwise the WPF validation state of the row container is copied into IsValidLocal.
        /// </summary>
        private void CheckValidCells(CaseInsensitiveExpando gridRow)
        {
            bool hasError = false;
            var itmContent = grid.ItemContainerGenerator.ContainerFromItem(gridRow) as DataGridRow;
            if (itmContent != null && itmContent.DataContext != CollectionView.NewItemPlaceholder)
            {
                hasError = Validation.GetHasError(itmContent);
            }

            IsValidLocal = !hasError;
        }

        /// <summary>
        /// Runs on the worker thread and touches the grid only through Dispatcher.Invoke. A
        /// row-lookup provider fetches one page and requires a read-only grid. Any other provider
        /// must have AutoGet set, and its rows are taken from Attribute.Value as they are.
        /// </summary>
        public void LoadDataWork()
        {
            int pageSize = 0;
            ObservableCollection<object> data = null;

            if(dataProviderParams == null || dataProvider == null)
            {
                // The source is matched to the attribute's DataSourceName without regard to case.
                dataProviderParams = ViewModel.CurrentConfig.DataProviderSources.FirstOrDefault(p => p.SourceName.Equals(Attribute.DataSourceName, StringComparison.InvariantCultureIgnoreCase));
                dataProvider = ViewModel._uiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins.GetPluginByName(dataProviderParams.DataProviderName);
                dataProvider?.Initialize(ViewModel._provider, ViewModel._uiStateInstance, ViewModel._eventAggregator);
            }
            if (dataProvider != null)
            {
                // Row-lookup providers page, filter and sort on the source side, which is also
                // what makes serverSideData true.
                if (dataProvider is IExtraAttributeDataRowsProvider dataProviderWithLookup)
                {
                    if (!IsReadonly)
                    {
                        Stuff.Error($"Grid {GridCommonName} using dataSource {dataProviderParams.SourceName} must be set as READONLY!");
                        return;
                    }
                    // The request asks for page 1 when PageNum is 0 or less. It sorts by
                    // SortColumn, or by SeqIdColumn when no sort column is set.
                    LookupOptions lookupOptions = new LookupOptions()
                    {
                        FilterString = this.FilterString,
                        SearchOptions = new SearchOptions()
                        {
                            Page = this.PageNum <= 0 ? 1 : this.PageNum,
                            SortedColumns = new List<SortOptions>()
                            {
                                new SortOptions()
                                {
                                    SortDirection = Config.SortDirection,
                                    ColumnName = string.IsNullOrEmpty(Config.SortColumn) ? Config.SeqIdColumn : Config.SortColumn
                                }
                            }
                        }
                    };
                    var cfg = dataProviderParams.Config as IExtraAttributeDataRowsProviderConfig;
                    // Without a row-provider config the page size is 0, which keeps both paging
                    // buttons hidden.
                    pageSize = cfg != null ? cfg.PageSize : 0;
                    this.ShowFilter = cfg != null ? cfg.ShowFilter : false;
                    // Blocks the worker thread until the async fetch ends. On success the rows are
                    // read from Attribute.Value, not from the call's result.
                    if (AsyncHelpers.RunSync<bool>(() => dataProviderWithLookup.GetDataAsync(dataProviderParams, HierarchyItem, Attributes, lookupOptions)))
                    {
                        data = Attribute.Value as ObservableCollection<object>;
                    }
                }
                else
                {
                    if (!dataProvider.AutoGet)
                    {
                        // somebody messed with the config - this dataProvider does not support our mode of work!
                        Stuff.Error($"Something went wrong; Grid {GridCommonName} uses dataSource {dataProviderParams.SourceName} without AutoGet ???");
                        return;
                    }
                    // An AutoGet provider has already placed its rows in the attribute value, so
                    // nothing is fetched here.
                    data = Attribute.Value as ObservableCollection<object>;
                }

                // A missing collection becomes an empty one, so the grid is cleared rather than
                // left showing the old rows.
                if(data == null)
                {
                    data = new ObservableCollection<object>();
                }

                // An empty result on a later page while a filter is set steps back one page
                // through the backing field. Going through PageNum would call LoadData again. The
                // grid keeps its current rows in this case.
                if(data.Count == 0 && this._pageNum > 1 && !string.IsNullOrEmpty(this.FilterString))
                {
                    if(this._pageNum > 1)
                    {
                        this._pageNum--;
                    }
                    Dispatcher.Invoke(new Action(() =>
                    {
                        Button_NextVisible = false;
                        RaisePropertyChanged(nameof(Button_PrevVisible));
                    }));
                }
                else
                {
                    // The handler is detached while the grid is refilled, so the reload itself is
                    // not recorded as edits in AuditLog. It is attached only when a SeqIdColumn is
                    // configured.
                    if (!string.IsNullOrEmpty(Config.SeqIdColumn))
                    {
                        Dispatcher.Invoke(() => Stuff.AsObservable(grid.ItemsSource).CollectionChanged -= ItemsSource_CollectionChanged);
                    }
                    Dispatcher.Invoke(() =>
                    {
                        // Rows are normalized before the grid sees them, so every column has a key
                        // and pending updates replace the source rows.
                        normalizeAndMergeGridData(data);
                        this.SuspendCollectionChanged = true;
                        // SuspendCollectionChanged stays true through the optional view sort and
                        // the refill, so neither is treated as a user edit; it is cleared right
                        // after.
                        if (Config.SortColumnIndex != -1)
                        {
                            sortDataGrid(this.Config.SortColumnIndex, this.Config.SortDirection);
                            this.SuspendCollectionChanged = true;
                        }
                        // Stuff.Refill is given the grid's own collection and the loaded rows, so
                        // the collection instance bound to the grid does not change.
                        Stuff.Refill(Stuff.AsObservable(grid.ItemsSource), data);
                        this.SuspendCollectionChanged = false;
                        this.Button_NextVisible = pageSize > 0 && data.Count == pageSize;
                        this.Button_PrevVisible = pageSize > 0 && PageNum > 1;
                        // Each newly loaded page is shown from its first row and first column.
                        var scrollViewer = Stuff.FindVisualChild<ScrollViewer>(grid);
                        if (scrollViewer != null)
                        {
                            scrollViewer.ScrollToTop();
                            scrollViewer.ScrollToLeftEnd();
                        }
                    });
                    if (!string.IsNullOrEmpty(Config.SeqIdColumn))
                    {
                        Dispatcher.Invoke(() => Stuff.AsObservable(grid.ItemsSource).CollectionChanged += ItemsSource_CollectionChanged);
                    }
                }
            }
            // Runs after the dispatcher calls above have returned, because Dispatcher.Invoke waits
            // for them.
            IsBusy = false;
        }

        /// <summary>
        /// Sets a single sort description on the grid's view and moves the header arrow to that
        /// column alone. columnIndex must be a valid index into grid.Columns.
        /// </summary>
        private void sortDataGrid(int columnIndex = 0, ListSortDirection sortDirection = ListSortDirection.Ascending)
        {
            var column = grid.Columns[columnIndex];
            // Clear current sort descriptions
            grid.Items.SortDescriptions.Clear();
            // Add the new sort description
            grid.Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, sortDirection));
            
            // Update the SortDirection property of columns
            foreach (var col in grid.Columns)
            {
                col.SortDirection = null;
            }

            column.SortDirection = sortDirection;
        }

        /// <summary>
        /// Builds a map from column name to attribute definition and then fixes up each row in
        /// place. Server-side rows with a pending update are swapped for the edited row, so edits
        /// survive paging and reloads. Missing columns get the definition's Value, and a null
        /// Number or NumberSlider value becomes 0.
        /// </summary>
        private void normalizeAndMergeGridData(ObservableCollection<object> sourceData)
        {
            Dictionary<string, ExtraAttributeDefinition> attrsInGrid = new Dictionary<string, ExtraAttributeDefinition>();
            foreach (GridEditorControl.GridColumn col in Config.Columns)
            {
                ExtraAttributeDefinition ead = Attributes.GetByName(col.CommonName);
                if (ead == null)
                {
                    Stuff.Error(string.Format(Localization.ExtraAttributes_Error_CannotFindAttribute, col.CommonName));
                }
                else attrsInGrid[col.CommonName] = ead;
            }
            for (int i = 0; i < sourceData.Count; i++)
            {
                // Works on the row dictionary itself.
                IDictionary<string, object> row = sourceData[i] as IDictionary<string, object>;
                // Only server-side data has audit entries to merge; client-side rows are never
                // recorded in UpdatedRows.
                if (serverSideData)
                {
                    int seqIdBefore = getSeqId(row);
                    if (AuditLog.UpdatedRows.TryGetValue(seqIdBefore, out var newValue))
                    {
                        // The replacement comes from UpdatedRows and is not normalized again, so
                        // the loop moves straight to the next row.
                        sourceData[i] = newValue;
                        continue;
                    }
                }

                foreach (GridEditorControl.GridColumn col in Config.Columns)
                {
                    ExtraAttributeDefinition ad = attrsInGrid[col.CommonName];
                    
                    if(!row.ContainsKey(col.CommonName))
                    {
                        // Only absent keys are filled; a key that is present with a null value is
                        // kept, except for the numeric defaulting below.
                        row.Add(col.CommonName, ad.Value);
                    }

                    // default to 0 for null Number or NumberSlider
                    if ((ad.Format == ExtraAttributeFormat.Number.ToString() ||
                        ad.Format == ExtraAttributeFormat.NumberSlider.ToString()) &&
                        row[col.CommonName] == null)
                    {
                        row[col.CommonName] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Changing the filter sends the user back to page 1. The PageNum setter reloads when the
        /// page was not already 1. For server-side data LoadData is also called here directly, and
        /// on page 1 that is the only reload.
        /// </summary>
        private string _filterString;
        public string FilterString
        {
            get => _filterString;
            set
            {
                if(SetProperty(ref _filterString, value))
                {
                    PageNum = 1;
                    if (serverSideData)
                    {
                        LoadData();
                    }
                }
            }
        }

        /// <summary>
        /// True when the provider has AutoGet off or is a row-lookup provider. With no provider,
        /// the null comparison with false is false, so the result is false.
        /// </summary>
        protected bool serverSideData
        {
            get => dataProvider?.AutoGet == false || dataProvider is IExtraAttributeDataRowsProvider;
        }

        /// <summary>
        /// Hides the caret, then at Background priority moves it to the end of the trimmed text and
        /// shows it again. The move runs after the editor's own focus handling, so for a text of
        /// "12  " the caret ends at index 2.
        /// </summary>
        private void XamMaskedInput_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBox = (Infragistics.Windows.Utilities.GetDescendantFromType(sender as DependencyObject, typeof(Infragistics.Controls.Editors.Primitives.MaskedInputTextBox), true)) as Infragistics.Controls.Editors.Primitives.MaskedInputTextBox;
            textBox.CaretBrush = Brushes.Transparent;
            textBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                textBox.CaretIndex = textBox.Text.Trim().Length;
                textBox.CaretBrush = Brushes.Black;
            }), DispatcherPriority.Background, null);
        }

        /// <summary>
        /// Same approach as on focus, but the caret moves only when the click put it past the end
        /// of the trimmed text; a click inside the text keeps its position.
        /// </summary>
        private void XamMaskedInput_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textBox = (Infragistics.Windows.Utilities.GetDescendantFromType(sender as DependencyObject, typeof(Infragistics.Controls.Editors.Primitives.MaskedInputTextBox), true)) as Infragistics.Controls.Editors.Primitives.MaskedInputTextBox;
            textBox.CaretBrush = Brushes.Transparent;
            textBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (textBox.CaretIndex > textBox.Text.Trim().Length)
                {
                    textBox.CaretIndex = textBox.Text.Trim().Length;
                }
                textBox.CaretBrush = Brushes.Black;
            }), DispatcherPriority.Background, null);
        }

        /// <summary>
        /// Records user edits to server-side rows in AuditLog. It does nothing while
        /// SuspendCollectionChanged is set or when the data is client-side. Only the first old and
        /// new item of an event are looked at.
        /// </summary>
        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (SuspendCollectionChanged) 
                return;

            Extensions.DebugFunc(_log, () => $"CollectionChanged: {e.Action.ToStringEx()}");

            if (!serverSideData)
            {
                return;
            }

            // Taken from the first removed or replaced row. An Add has no old items, so the id is
            // -1 there.
            int seqId = getSeqId(e.OldItems?[0] as IDictionary<string, object>);
            switch(e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // A row that already carries an id is not recorded again; only id-less
                        // rows receive a negative id and join NewRows.
                        IDictionary<string, object> newFullRow = e.NewItems[0] as IDictionary<string, object>;
                        if (!newFullRow.ContainsKey(Config.SeqIdColumn) || newFullRow[Config.SeqIdColumn] == null)
                        {
                            // New rows get negative ids one below the lowest pending new-row id:
                            // none pending gives -1, pending -1 and -2 give -3. Positive ids stay
                            // with rows from the data source.
                            seqId = AuditLog.NewRows.Select(r => Convert.ToInt32(r[Config.SeqIdColumn])).DefaultIfEmpty(0).Min() - 1; // using negative range (-1 ... -Ninf)
                            newFullRow[Config.SeqIdColumn] = seqId;
                            Extensions.DebugFunc(_log, () => $"adding new SEQID: {seqId}");
                            AuditLog.NewRows.Add(newFullRow);
                        }
                    } break;
                // Rows from the source (positive id) are marked as deleted. For an unsaved row
                // (zero or negative id), the pending entry is dropped instead.
                case NotifyCollectionChangedAction.Remove:
                    {
                        Extensions.DebugFunc(_log, () => $"removed SEQID: {seqId}");

                        if (seqId > 0) // using positive range (0 ... +Sup) for existing ones
                        {
                            AuditLog.DeletedIds.Add(seqId);
                        }
                        else // using negative range (-1 ... -Ninf) for new ones
                        {
                            var idx = AuditLog.NewRows.FindIndex(r => Convert.ToInt32(r[Config.SeqIdColumn]) == seqId);
                            if (idx != -1)
                            {
                                AuditLog.NewRows.RemoveAt(idx);
                            }
                        }
                    } break;
                // The id comes from the replaced row. Rows from the source store the new row in
                // UpdatedRows under that id, and for unsaved rows the matching NewRows entry is
                // overwritten.
                case NotifyCollectionChangedAction.Replace:
                    {
                        Extensions.DebugFunc(_log, () => $"updated SEQID: {seqId}");
                        IDictionary<string, object> newFullRow = e.NewItems[0] as IDictionary<string, object>;
                        if (seqId > 0) // using positive range (0 ... +Sup) for existing ones
                        {
                            AuditLog.UpdatedRows[seqId] = newFullRow;
                        }
                        else // using negative range (-1 ... -Ninf) for new ones
                        {
                            var idx = AuditLog.NewRows.FindIndex(r => Convert.ToInt32(r[Config.SeqIdColumn]) == seqId);
                            if (idx != -1)
                            {
                                AuditLog.NewRows[idx] = newFullRow;
                            }
                        }
                    } break;
            }
            // Re-generating the rows makes grid_LoadingRow redraw the +, x and ~ markers.
            grid.Items.Refresh();
        }

        /// <summary>
        /// Returns -1 for a null row or a missing or null id. An int is used as it is; any other
        /// value is parsed from its text, so "42" gives 42 and non-numeric text throws
        /// FormatException.
        /// </summary>
        private int getSeqId(IDictionary<string, object> fullrow)
        {
            object oSeqId = null;
            if(fullrow == null || !fullrow.TryGetValue(Config.SeqIdColumn, out oSeqId) || oSeqId == null)
            {
                return -1;
            }
            int seqId = -1;
            if (oSeqId is int)
            {
                seqId = (int)oSeqId;
            }
            else
            {
                seqId = int.Parse(oSeqId.ToString());
            }
            return seqId;
        }

        /// <summary>
        /// In editable mode, one left click on an editable cell that is not being edited focuses it
        /// and selects it. With FullRow selection the containing row is selected instead.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsReadonly)
            {
                return;
            }

            DataGridCell cell = sender as DataGridCell;
            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }

                var dataGrid = Stuff.FindVisualParent<DataGrid>(cell);
                if (dataGrid != null)
                {
                    if (dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
                    {
                        if (!cell.IsSelected)
                        {
                            cell.IsSelected = true;
                        }
                    }
                    else
                    {
                        var row = Stuff.FindVisualParent<DataGridRow>(cell);
                        if (row != null && !row.IsSelected)
                        {
                            row.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For server-side data the row header shows the audit state: "+" in bold blue for an id of
        /// 0 or less, "x" in dark red italic for a deleted id, "~" in bold gray for an updated id,
        /// and no header otherwise.
        /// </summary>
        private void grid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if(serverSideData && e.Row.DataContext is CaseInsensitiveExpando row)
            {
                string headerText = null;

                var seqId = getSeqId(e.Row.DataContext as CaseInsensitiveExpando);
                if (seqId <= 0)
                {
                    headerText = "+";
                    e.Row.FontWeight = FontWeights.Bold;
                    e.Row.Foreground = System.Windows.Media.Brushes.Blue;
                    e.Row.FontStyle = FontStyles.Normal;
                }
                else if(AuditLog.DeletedIds.Contains(seqId))
                {
                    headerText = "x";
                    e.Row.FontWeight = FontWeights.Normal;
                    e.Row.Foreground = System.Windows.Media.Brushes.DarkRed;
                    e.Row.FontStyle = FontStyles.Italic;
                }
                else if (AuditLog.UpdatedRows.ContainsKey(seqId))
                {
                    headerText = "~";
                    e.Row.FontWeight = FontWeights.Bold;
                    e.Row.Foreground = System.Windows.Media.Brushes.Gray;
                    e.Row.FontStyle = FontStyles.Normal;
                }

                e.Row.Header = headerText;
            }
            // Template swapping applies only to editable grids and is skipped during a client-side
            // sort.
            if (IsReadonly || _nowSorting)
            {
                return;
            }
            // The first row loaded supplies the template normal rows use; the XAML resource
            // supplies the template for the add-row placeholder.
            if(_defaultRowControlTemplate == null)
            {
                _defaultRowControlTemplate = e.Row.Template;
            }
            if(_newRowControlTemplate == null)
            {
                _newRowControlTemplate = grid.FindResource("NewRow_ControlTemplate") as ControlTemplate;
            }
            // The placeholder row gets the new-row template and focus, so the add row always looks
            // distinct from data rows.
            if (e.Row.DataContext == CollectionView.NewItemPlaceholder)
            {
                e.Row.Template = _newRowControlTemplate;
                e.Row.Focus();
            }
        }

        /// <summary>
        /// Row containers can be reused for other items, so the audit styling and the header are
        /// cleared whenever a row unloads.
        /// </summary>
        private void grid_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = null;
            e.Row.FontStyle = FontStyles.Normal;
            e.Row.FontWeight = FontWeights.Normal;
            e.Row.Foreground = System.Windows.Media.Brushes.Black;
            e.Row.Background = System.Windows.Media.Brushes.White;

            if (IsReadonly || _nowSorting)
            {
                return;
            }
            // Gives the placeholder row its normal template back before its container is reused;
            // any exception from the layout pass is ignored.
            if(e.Row.DataContext == CollectionView.NewItemPlaceholder && e.Row.Template != _defaultRowControlTemplate)
            {
                e.Row.Template = _defaultRowControlTemplate;
                try
                {
                    e.Row.UpdateLayout();
                }
                catch { }
            }
        }

        /// <summary>
        /// A click on the placeholder row, while it shows the new-row template and the current row
        /// is valid, turns it into a real row. An expando with every configured column set to null
        /// is added to the grid's collection, which in server-side mode records it as a new row
        /// with a negative id. Its first cell is then focused and put into edit.
        /// </summary>
        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsReadonly || _nowSorting)
            {
                return;
            }
            CheckValidCells(grid.SelectedValue as CaseInsensitiveExpando);
            DataGridRow row = sender as DataGridRow;

            if (row.DataContext == CollectionView.NewItemPlaceholder && row.Template == _newRowControlTemplate && _isValidLocal)
            {
                // Cleared at once so further clicks cannot add more rows before the new one passes
                // validation.
                IsValidLocal = false;

                row.Template = _defaultRowControlTemplate;
                row.Header = "+";
                CaseInsensitiveExpando newRow = new CaseInsensitiveExpando();
                foreach (var col in Config.Columns)
                {
                    newRow.Add(col.CommonName, null);
                }
                Stuff.AsObservable(grid.ItemsSource).Add(newRow);
                row.DataContext = newRow;
                grid.CurrentItem = row.DataContext;
                // The index comes from the view, so it matches the on-screen position even when
                // the grid is sorted.
                int rowIndex = grid.Items.IndexOf(row.DataContext);
                var cell = DataGridHelper.GetCell(grid, rowIndex, 0);
                if (cell != null)
                {
                    cell.UpdateLayout();
                    cell.Focus();
                }
                grid.BeginEdit();
            }
        }

        private void grid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            if (IsReadonly)
            {
                return;
            }

            if (_nowSorting)
            {
                return;
            }

            // Checks whether the default collection view is committing or cancelling the
            // placeholder's pending add.
            bool isAddingNew = (CollectionViewSource.GetDefaultView((sender as DataGrid).ItemsSource) as IEditableCollectionView).IsAddingNew;

            if (isAddingNew)
            {
                // Queued at ApplicationIdle so the reset runs after the grid has finished ending
                // the edit.
                Dispatcher.Invoke(new DispatcherOperationCallback(ResetNewItemTemplate), DispatcherPriority.ApplicationIdle, grid);
            }
        }

        /// <summary>
        /// The last item in the view is expected to be the placeholder row; if it does not show the
        /// new-row template, that template is put back and laid out. The return value is unused and
        /// only satisfies DispatcherOperationCallback.
        /// </summary>
        private object ResetNewItemTemplate(object arg)
        {
            if (!IsReadonly)
            {
                DataGridRow row = DataGridHelper.GetRow(grid, grid.Items.Count - 1);
                if (row.Template != _newRowControlTemplate)
                {
                    row.Template = _newRowControlTemplate;
                    row.UpdateLayout();
                }
            }
            return null;
        }

        /// <summary>
        /// A document needs the document write right and a folder element needs the folder write
        /// right. Any other item type passes. A denied check shows the no-right message with no
        /// owner window and returns false.
        /// </summary>
        public static bool CanModify(HierarchyItem hierarchyItem)
        {
            var p = ModuleCache.Instance.Provider;
            var mb = CommonService.MessageBoxHelper;
            var oWindow = (Window)null;

            if (hierarchyItem is HierarchyDocument doc)
            {
                var right = DocumentRights.Write;
                if (!p.Security_IsAllowed(doc.ItemUri, right))
                {
                    mb.ShowNoRight(oWindow, right);
                    return false;
                }
            }
            else if (hierarchyItem is HierarchyElement element)
            {
                var right = FolderRights.Write;
                if (!p.Security_IsAllowed(element.ItemUri, right))
                {
                    mb.ShowNoRight(oWindow, right);
                    return false;
                }
            }
            return true;
        }

        public DelegateCommand Button_Delete { get; set; }
        public DelegateCommand Button_Email { get; set; }

        private bool Button_Delete_CanExecute()
        {
            return grid.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Selected rows are copied to an array first, because removing rows from the collection
        /// changes grid.SelectedItems while it is being read.
        /// </summary>
        private void Button_Delete_Execute()
        {
            if (!CanModify(HierarchyItem))
            {
                return;
            }
            var rows = Stuff.AsObservable(grid.ItemsSource);
            if (grid.SelectedItems.Count > 0)
            {
                var selected = new CaseInsensitiveExpando[grid.SelectedItems.Count];
                grid.SelectedItems.CopyTo(selected, 0);
                foreach (object s in selected)
                {
                    // A row with a negative id (client-side data, no id, or an unsaved new row) is
                    // removed. Any other id is added to AuditLog.DeletedIds and the row stays; a
                    // positive id is then drawn with the "x" marker.
                    int seqId = (serverSideData) ? getSeqId(s as CaseInsensitiveExpando) : -1;
                    if (seqId < 0) // local data
                    {
                        // In server-side mode this removal raises CollectionChanged, which drops
                        // the row's pending entry from AuditLog.NewRows.
                        rows.Remove(s);
                    }
                    else
                    {
                        AuditLog.DeletedIds.Add(seqId);
                    }
                }
                try
                {
                    // Refreshing redraws the markers for rows that were only marked as deleted;
                    // any exception it throws is ignored.
                    grid.Items.Refresh();
                }
                catch { }
            }
        }

        /// <summary>
        /// Names of columns whose values are collected as email addresses; Button_Email stays
        /// disabled while the list is empty.
        /// </summary>
        public List<string> EmailColumns = new List<string>();
        public Visibility AnyEmailColumns => EmailColumns.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

        private bool Button_Email_CanExecute()
        {
            return EmailColumns.Count > 0 && grid.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Walks every selected row and every email column, keeps only values that are strings, and
        /// passes them on with duplicates and order kept.
        /// </summary>
        protected void Button_Email_Execute()
        {
            List<string> emails = new List<string>();

            foreach (IDictionary<string, object> row in grid.SelectedItems)
            {
                foreach (var email_colname in EmailColumns)
                {
                    if (row[email_colname] is string email)
                    {
                        emails.Add(email);
                    }
                }
            }
            EmailAction(emails);
        }

        public ICommand Button_Excel => new DelegateCommand(Button_Excel_Execute);

        /// <summary>
        /// Header cell i comes from grid.Columns[i] and value cell i from Config.Columns[i], so the
        /// two only line up when both lists share one order. Rows come from the underlying
        /// collection rather than the sorted view, so they keep collection order.
        /// </summary>
        protected void Button_Excel_Execute()
        {
            Workbook dataWorkbook = new Workbook();
            dataWorkbook.SetCurrentFormat(WorkbookFormat.Excel2007);
            Worksheet worksheet = dataWorkbook.Worksheets.Add("Data Sheet");

            // Insert Column headings
            int columnIndex = 0;
            foreach (DataGridColumn col in grid.Columns)
            {
                SetCellValue(worksheet.Rows[0].Cells[columnIndex], col.Header);
                columnIndex++;
            }

            // Insert column values
            ObservableCollection<object> rows = Stuff.AsObservable(grid.ItemsSource);

            // Row 0 holds the headers, so data starts at row 1.
            int rowIndex = 1;
            foreach (var rowAsObject in rows)
            {
                IDictionary<string, object> row = (IDictionary<string, object>)rowAsObject;
                var excelRow = worksheet.Rows[rowIndex];
                columnIndex = 0;
                foreach (GridEditorControl.GridColumn col in Config.Columns)
                {
                    // A column missing from a row is written as an empty string.
                    object val = row.ContainsKey(col.CommonName) ? row[col.CommonName] : string.Empty;
                    
                    SetCellValue(excelRow.Cells[columnIndex++], val);
                }
                rowIndex++;
            }

            setColumnFormatting(worksheet); 
            SaveExport(dataWorkbook);
        }

        /// <summary>
        /// Every cell, header or value, is top-aligned with general horizontal alignment and
        /// wrapped text.
        /// </summary>
        private void SetCellValue(WorksheetCell cell, object value)
        {
            cell.Value = value;
            cell.CellFormat.VerticalAlignment = VerticalCellAlignment.Top;
            cell.CellFormat.Alignment = HorizontalCellAlignment.General;
            cell.CellFormat.WrapText = ExcelDefaultableBoolean.True;
        }

        private void SaveExport(Workbook dataWorkbook)
        {
            var destinationFile = new SaveFileDialog
            {
                Filter = "Excel files|*.xlsx",
                DefaultExt = "xlsx"
            };

            // Nothing is written when the user cancels the dialog; save errors are shown through
            // Stuff.Error instead of being thrown.
            if (destinationFile.ShowDialog() == true)
            {
                Stream stream;

                try
                {
                    stream = destinationFile.OpenFile();
                    dataWorkbook.Save(stream);
                    stream.Close();
                }
                catch (Exception ex)
                {
                    Stuff.Error(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Keeps the header row in view while scrolling and gives it a thin bottom border and a
        /// light blue fill.
        /// </summary>
        private void setColumnFormatting(Worksheet worksheet)
        {
            worksheet.DisplayOptions.PanesAreFrozen = true;
            worksheet.DisplayOptions.FrozenPaneSettings.FrozenRows = 1;

            worksheet.Rows[0].CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
            worksheet.Rows[0].CellFormat.Fill = CellFill.CreateSolidFill(Colors.LightBlue);

            worksheet.DefaultColumnWidth = 5000;
        }

        /// <summary>
        /// Accepts only Outlook message drops, and only when a column maps to a contact field. Each
        /// dropped .msg file that holds a contact becomes one new row. Columns are filled by the
        /// case-insensitive ContactField name, and columns without a mapping get an empty string.
        /// </summary>
        private void grid_Drop(object sender, DragEventArgs e)
        {
            if(!allowOutlookContacts)
            {
                // config error on server side
                return;
            }

            DataObjectEx dataObject = DataObjectEx.CreateDataObject(e.Data);
            if (!dataObject.IsMsgFromOutlook)
            {
                return;
            }

            var contacts = (ObservableCollection<object>)grid.ItemsSource;
            foreach (SelectedItem item in dataObject.GetFiles())
            {
                // Only files ending in .msg (in any case) are opened; other dropped files are
                // skipped.
                if (item?.FileName.EndsWith(".msg", StringComparison.InvariantCultureIgnoreCase) == true)
                {
                    using (FileStream messageFile = new FileStream(item.Path, FileMode.Open, FileAccess.ReadWrite))
                    using (Message message = new Message(messageFile))
                    {
                        if (message.IsContact)
                        {
                            OutlookContact contactToSave = message.GetContact();

                            dynamic newRow = new CaseInsensitiveExpando();
                            ICollection<KeyValuePair<string, object>> nrow = newRow;

                            Tuple<string, string> singleRowToRemove = null;
                            
                            foreach (var col in Config.Columns)
                            {
                                if (string.IsNullOrEmpty(col.ContactField))
                                {
                                    nrow.Add(new KeyValuePair<string, object>(col.CommonName, string.Empty));
                                    continue;
                                }

                                switch (col.ContactField.ToLowerInvariant())
                                {
                                    case "displayname":
                                        {
                                            nrow.Add(new KeyValuePair<string, object>(col.CommonName, contactToSave.DisplayName));
                                        } break;
                                    case "companyname":
                                        {
                                            nrow.Add(new KeyValuePair<string, object>(col.CommonName, contactToSave.CompanyName));
                                        } break;
                                    case "email":
                                        {
                                            // The first SMTP address fills the column and is also
                                            // remembered, so an existing row with the same address
                                            // can be replaced.
                                            if (contactToSave.SmtpAddresses.Length > 0)
                                            {
                                                nrow.Add(new KeyValuePair<string, object>(col.CommonName, contactToSave.SmtpAddresses.First()));
                                                singleRowToRemove = new Tuple<string, string>(col.CommonName, contactToSave.SmtpAddresses.First());
                                            }
                                            else
                                            {
                                                nrow.Add(new KeyValuePair<string, object>(col.CommonName, string.Empty));
                                            }

                                        } break;
                                    case "workaddress":
                                        {
                                            nrow.Add(new KeyValuePair<string, object>(col.CommonName, contactToSave.WorkAddress));
                                        } break;
                                    case "tel":
                                        {
                                            if (contactToSave.TelephonNumbers.Length > 0)
                                            {
                                                nrow.Add(new KeyValuePair<string, object>(col.CommonName, contactToSave.TelephonNumbers.First()));
                                            }
                                            else
                                            {
                                                nrow.Add(new KeyValuePair<string, object>(col.CommonName, string.Empty));
                                            }
                                        } break;
                                    default:
                                        {
                                            nrow.Add(new KeyValuePair<string, object>(col.CommonName, string.Empty));
                                        } break;
                                }
                            }
                            // The count is above zero whenever Config has at least one column,
                            // since every column adds one entry.
                            if(nrow.Count > 0)
                            {
                                // remove old email (if any)
                                if (singleRowToRemove != null)
                                {
                                    // Only the first existing row whose value in that column
                                    // matches the address (ignoring case) is removed, so dropping
                                    // the same contact again replaces its row rather than
                                    // duplicating it.
                                    foreach (dynamic c in contacts)
                                    {
                                        var cr = (IDictionary<string, object>)c;
                                        if (cr.ContainsKey(singleRowToRemove.Item1) && string.Equals(cr[singleRowToRemove.Item1] as string, singleRowToRemove.Item2, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            contacts.Remove(cr);
                                            break;
                                        }
                                    }
                                }
                                
                                // Adding to the bound collection raises CollectionChanged, so in
                                // server-side mode the contact is recorded as a new row.
                                contacts.Add(newRow);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The drop is offered as a copy only for Outlook messages while contact columns exist; the
        /// event is marked handled, so the grid's own drag handling does not override it.
        /// </summary>
        private void grid_DragEnter(object sender, DragEventArgs e)
        {
            DataObjectEx dataObject = DataObjectEx.CreateDataObject(e.Data);
            e.Effects = allowOutlookContacts && dataObject.IsMsgFromOutlook ? System.Windows.DragDropEffects.Copy : System.Windows.DragDropEffects.None;
            e.Handled = true;
        }

        private void grid_DragOver(object sender, DragEventArgs e)
        {
            DataObjectEx dataObject = DataObjectEx.CreateDataObject(e.Data);
            e.Effects = allowOutlookContacts && dataObject.IsMsgFromOutlook ? System.Windows.DragDropEffects.Copy : System.Windows.DragDropEffects.None;
            e.Handled = true;
        }

        #region IDataErrorInfo
        /// <summary>
        /// Same result as asking the indexer for "IsValid".
        /// </summary>
        public string Error
        {
            get { return this["IsValid"]; }
        }

        /// <summary>
        /// Only names starting with "IsValid" are checked. A required grid with no rows reports the
        /// empty-field message first; otherwise any row validation error reports "has errors".
        /// Every path goes through setErrors, so the border, icon and tooltip follow the result.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName.StartsWith("IsValid"))
                {
                    if (IsRequired)
                    {
                        ObservableCollection<object> rows = Stuff.AsObservable(grid.ItemsSource);
                        if (rows == null || rows.Count == 0)
                        {
                            return setErrors(string.Format("{0}: {1}", Attribute.GetDisplayName(), Localization.ExtraAttributes_FieldEmpty));
                        }
                    }

                    if (HasError(grid))
                    {
                        return setErrors(string.Format("{0}: has errors", Attribute.GetDisplayName()));
                    }
                }
                return setErrors(null);
            }
        }

        /// <summary>
        /// Opaque red used for the error border.
        /// </summary>
        private static readonly Brush _validationErrorBrush = new SolidColorBrush(Color.FromArgb(255, 222, 24, 35));

        private string _errorMessage;
        private Brush _errorBorderBrush = Brushes.Transparent;
        private Visibility _errorVisibility = Visibility.Collapsed;
        private ExtraAttributesValidationResult[] _errorToolTip;

        /// <summary>
        /// The visual error state changes, and Error is raised, only when the message differs from
        /// the last one. Passing null or empty hides the error. The message is returned as it was
        /// given, so the indexer can return it directly.
        /// </summary>
        private string setErrors(string errorMessage)
        {
            if (!string.Equals(_errorMessage, errorMessage))
            {
                _errorMessage = errorMessage;
                bool err = !string.IsNullOrEmpty(errorMessage);
                ErrorBorderBrush = err ? _validationErrorBrush : Brushes.Transparent;
                ErrorVisibility = err ? Visibility.Visible : Visibility.Collapsed;
                ErrorToolTip = err ? new[] { new ExtraAttributesValidationResult(false, errorMessage) } : null;
                RaisePropertyChanged(nameof(Error));
            }
            return errorMessage;
        }

        public Brush ErrorBorderBrush
        {
            get => _errorBorderBrush;
            private set => SetProperty(ref _errorBorderBrush, value);
        }

        public Visibility ErrorVisibility
        {
            get => _errorVisibility;
            private set => SetProperty(ref _errorVisibility, value);
        }

        public ExtraAttributesValidationResult[] ErrorToolTip
        {
            get => _errorToolTip;
            private set => SetProperty(ref _errorToolTip, value);
        }

        /// <summary>
        /// Checks the grid and then each generated row. Items without a row container come back
        /// null and are skipped, so only realized rows add to the result.
        /// </summary>
        private bool HasError(DataGrid dg)
        {
            if (Validation.GetHasError(dg))
            {
                return true;
            }

            IEnumerable<DataGridRow> rows = GetRows(dg);
            return rows.Any(r => r != null && Validation.GetHasError(r));
        }

        /// <summary>
        /// The placeholder row is yielded as null, so HasError skips it the same way it skips rows
        /// with no container.
        /// </summary>
        private IEnumerable<DataGridRow> GetRows(DataGrid dg)
        {
            foreach (var item in dg.Items)
            {
                DataGridRow row = (DataGridRow)dg.ItemContainerGenerator.ContainerFromItem(item);
                if (row?.DataContext == CollectionView.NewItemPlaceholder)
                {
                    yield return null;
                }
                else
                {
                    yield return row;
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so property setters can call this
        /// without arguments.
        /// </summary>
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns false and raises nothing when the value is equal. PageNum and FilterString
        /// reload only when this returns true.
        /// </summary>
        protected bool SetProperty<T>(ref T backingField, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingField, value))
            {
                return false;
            }

            backingField = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        #endregion

        /// <summary>
        /// Filled on demand by grid_LoadingRow and used to switch the placeholder row between its
        /// add-row look and a normal row.
        /// </summary>
        private ControlTemplate _defaultRowControlTemplate;
        private ControlTemplate _newRowControlTemplate;

        /// <summary>
        /// Set when a client-side sort starts and cleared by the next LayoutUpdated. While set, the
        /// template handlers do nothing and collection changes are not recorded.
        /// </summary>
        private bool _nowSorting = false;
        /// <summary>
        /// Server-side data is sorted at the source. The clicked header is matched to an
        /// attribute's display name; the same column flips direction, while a new column becomes
        /// the sort column, ascending, at its configured index. The reload goes to page 1: the
        /// PageNum setter does not reload when the page is already 1, so LoadData is called
        /// directly in that case.
        /// </summary>
        private void grid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            if (serverSideData)
            {
                var attr = Attributes.FirstOrDefault(a => a.GetDisplayName().Equals(e.Column.Header.ToString(), StringComparison.InvariantCultureIgnoreCase));
                if(attr != null)
                {
                    if(Config.SortColumn == attr.Name)
                    {
                        Config.SortDirection = this.Config.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                    }
                    else
                    {
                        Config.SortColumn = attr.Name;
                        Config.SortColumnIndex = _config.Columns.FindIndex(c => c.CommonName.Equals(attr.Name, StringComparison.InvariantCultureIgnoreCase));
                        Config.SortDirection = ListSortDirection.Ascending;
                    }
                    if (this.PageNum == 1)
                    {
                        LoadData();
                    }
                    this.PageNum = 1;
                }
            }
            else
            {
                _nowSorting = true;
                SuspendCollectionChanged = true;
            }
        }

        /// <summary>
        /// Every layout pass clears the sorting and suspension flags. After a client-side sort, the
        /// placeholder row's new-row template is also restored first.
        /// </summary>
        private void grid_LayoutUpdated(object sender, EventArgs e)
        {
            if(_nowSorting)
            {
                Dispatcher.Invoke(new DispatcherOperationCallback(ResetNewItemTemplate), DispatcherPriority.ApplicationIdle, grid);
            }
            _nowSorting = false;
            this.SuspendCollectionChanged = false;
        }
    }
}
