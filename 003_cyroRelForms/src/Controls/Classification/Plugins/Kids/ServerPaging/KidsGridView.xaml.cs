/*
 * Code-behind for a grid that lists the child items of one parent item URI and works with a
 * KidsViewModel taken from the DataContext. The constructor wires the grid's events and hands the
 * view model delegates for refreshing and selecting. Loaded and Unloaded subscribe to and
 * unsubscribe from event-aggregator events. Selecting by URI or jumping by typed name either scans
 * the loaded records or, when virtualization is on, asks a provider for a 1-based position under
 * the grid's current filter and sort. Column setup blocks on a schema and element-format lookup,
 * and keystrokes are mapped to view-model commands or to jump-to-name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Infragistics.Windows.Editors;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.Controls.DocList;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Forms.Controls.IPDocList;
using cyroRel.Forms.Services;
using cyroRel.Forms.View;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using Prism.Events;
using Serilog;

namespace cyroRel.Forms.Controls.Classification.Plugins.Kids.ServerPaging
{
    /// <summary>
    /// Interaction logic for KidsGridView.xaml
    /// </summary>
    public partial class KidsGridView : UserControl
    {
        private static readonly ILogger _log = Log.ForContext<KidsGridView>();
        /// <summary>
        /// Maximum gap in milliseconds between two typed characters; a key arriving inside this gap
        /// opens the JumpToWindow instead of jumping straight to a name.
        /// </summary>
        public const double JumpToOpenTimeSpanInMilliSec = 1000;
        /// <summary>
        /// Set only while DRP_PreviewMouseMove is inside its drag block, so a further mouse move
        /// cannot enter that block again.
        /// </summary>
        private bool _isDragging;

        /// <summary>
        /// Time of the last printable key; its default value makes the first key press always fall
        /// outside the jump window.
        /// </summary>
        private DateTime _jumpToFirstTime;
        /// <summary>
        /// Last printable character accepted by SelectRowForKey, used to seed the JumpToWindow when
        /// a second key follows quickly.
        /// </summary>
        private string _jumpToFirstChar;

        /// <summary>
        /// Must already be a KidsViewModel when InitializeComponent returns, because the
        /// constructor dereferences it without a null check.
        /// </summary>
        private KidsViewModel _vm;
        /// <summary>
        /// Field chooser window that is open now; set in docList_FieldChooserOpening and cleared by
        /// its Closed handler, and while it is set showFieldChooser does nothing.
        /// </summary>
        private ToolWindow _fieldChooser;

        //Dynamic columns properties...
        FieldLayout _lastFieldLayout;

        public KidsGridView()
        {
            this.InitializeComponent();
            // Every grid event handler is attached here once, for the whole lifetime of the
            // control, unlike the aggregator subscriptions, which follow Loaded and Unloaded.
            this.docList.FieldLayoutInitialized += docList_FieldLayoutInitialized;
            this.docList.SelectedItemsChanged += docList_SelectedItemsChanged;

            this.docList.ContextMenuOpening += docList_ContextMenuOpening;
            this.docList.MouseRightButtonDown += docList_MouseRightButtonDown;
            this.docList.PreviewKeyDown += docList_PreviewKeyDown;
            this.docList.FieldChooserOpening += docList_FieldChooserOpening;

            this.docList.IsLoadingChanged += this.docList_IsLoadingChanged;
            this.docList.RecordFilterDropDownPopulating += docList_RecordFilterDropDownPopulating;

            // The view model gets its grid-bound delegates from here, so it can refresh or select
            // rows without holding view types beyond DocListControl.
            this._vm = DataContext as KidsViewModel;
            // Each delegate is set only when it is null, so a delegate the view model already
            // holds is kept; DocListControl, by contrast, is always replaced.
            if (this._vm.RefreshUriAction == null)
            {
                this._vm.RefreshUriAction = this.docList.RefreshUri;
            }
            if (this._vm.RefreshAllAction == null)
            {
                this._vm.RefreshAllAction = this.docList.RefreshAll;
            }
            if (this._vm.SelectItemUris == null)
            {
                this._vm.SelectItemUris = this.SelectItemUris;
            }
            this._vm.DocListControl = this.docList;
        }

        /// <summary>
        /// Passes the parent URI and the config loader on to the view model and returns this
        /// control, so creation and initialization can be chained in one expression.
        /// </summary>
        public KidsGridView Initialize(ItemURI parentItemUri, Func<ItemURI, Task<Config>> configLoader)
        {
           _vm.Initialize(parentItemUri, configLoader);
           return this;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Jump and activate handlers touch the grid, so they are marshalled to the UI thread;
            // the field-chooser and tree-refresh handlers are subscribed with Prism's default
            // thread option.
            IEventAggregator ea = EventAggregatorService.Instance.EventAggregator;
            ea.GetEvent<JumpToNodeKidsGrid>().Subscribe(JumpToElement, ThreadOption.UIThread);
            ea.GetEvent<KidsGridActivateSelectedNode>().Subscribe(ActivateSelectedElement, ThreadOption.UIThread);
            ea.GetEvent<ElementFieldChooserOpenCommandAction>().Subscribe(showFieldChooser);
            ea.GetEvent<cyroRel.API.Events.TreeItemUriRefresh>().Subscribe(this.TreeItemUriRefresh);

            _vm.Loaded();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The view model is told first, and then the same four handlers are unsubscribed, so
            // the aggregator stops calling into a control that has left the visual tree.
            _vm.Unloaded();

            IEventAggregator ea = EventAggregatorService.Instance.EventAggregator;
            ea.GetEvent<JumpToNodeKidsGrid>().Unsubscribe(JumpToElement);
            ea.GetEvent<KidsGridActivateSelectedNode>().Unsubscribe(ActivateSelectedElement);
            ea.GetEvent<ElementFieldChooserOpenCommandAction>().Unsubscribe(showFieldChooser);
            ea.GetEvent<cyroRel.API.Events.TreeItemUriRefresh>().Unsubscribe(this.TreeItemUriRefresh);
        }

        /// <summary>
        /// Refreshes the view model when the changed URI is the parent itself, compared as a
        /// string, or when the two URIs resolve to the same linked item URI.
        /// </summary>
        private void TreeItemUriRefresh(cyroRel.API.Events.TreeItemUriRefreshPayload payload)
        {
            //Straight match
            if (payload.ItemUri == (string)_vm.ParentItemUri)
            {
                _vm.Refresh();
            }
            else
            {
                // The payload string is parsed so that its link can be compared with the parent's
                // link.
                ItemURI uriAffected = new Nornenia.Unify.CommonItemURI.ItemURI(payload.ItemUri);
                if (uriAffected.HasLink)
                {
                    if (uriAffected.GetLinkedItemUri() == _vm.ParentItemUri.GetLinkedItemUri())
                        _vm.Refresh();
                }
                else if (_vm.ParentItemUri.HasLink)
                {
                    //uriAffected doesn't have a link so we check if its uriAffected is 
                    // equal to the linked uri of _vm.ParentItemUri's linked uri
                    if (uriAffected.GetLinkedItemUri() == _vm.ParentItemUri.GetLinkedItemUri())
                        _vm.Refresh();
                }
            }
        }

        private void docList_RecordFilterDropDownPopulating(object sender, RecordFilterDropDownPopulatingEventArgs e)
        {
            // The first entry of the filter drop-down is removed whenever the list has any
            // entries.
            if (e.DropDownItems != null && e.DropDownItems.Count > 0)
            {
                // remove the first default drop-down item
                e.DropDownItems.RemoveAt(0);
            }

            // In virtual mode, date columns offer only relative-date entries; the display texts of
            // all RelativeDate values are collected and every other entry is dropped.
            if (_vm.IsVirtualizationEnabled)
            {
                var displayTexts = Enum.GetValues(typeof(Nornenia.Unify.Common.RelativeDate)).Cast<Nornenia.Unify.Common.RelativeDate>().Select(cyroRel.Common.WPF.Localizations.ValueFromRelativeDate).ToList();

                if (e.Field.DataType == typeof(DateTime))
                {
                    //Keep only the items whose display text matches a relative date
                    e.DropDownItems.RemoveAll(item => !displayTexts.Contains(item.DisplayText));
                }
            }
        }

        /// <summary>
        /// Forwards the grid's loading flag to the view model.
        /// </summary>
        private void docList_IsLoadingChanged(object sender, IsLoadingEventArgs e)
        {
            _vm.IsLoadingChanged(e.NewValue);
        }

        /// <summary>
        /// Only the last URI in the array is selected; for example, given two URIs, only the second
        /// is looked for and any earlier ones are ignored.
        /// </summary>
        private void SelectItemUris(string[] itemUris)
        {
            string itemUri = itemUris.LastOrDefault();
            if (this.docList != null && this.docList.Records != null && !string.IsNullOrEmpty(itemUri))
            {
                if (_vm.IsVirtualizationEnabled)
                {
                    // In virtual mode the records currently in view are searched first, which
                    // avoids a provider round trip when the target is already visible.
                    bool foundInView = false;
                    foreach (Record record in this.docList.GetRecordsInView(false))
                    {
                        DataRecord dr = record as DataRecord;
                        if (string.Equals(DocList.DocList.GetItemUri(dr), itemUri, StringComparison.InvariantCultureIgnoreCase))
                        {
                            SelectRecord(dr);
                            foundInView = true;
                            break;
                        }
                    }

                    // The provider is asked for the item's position under the grid's current
                    // filter and sort, with PageSize 0 and RequestedIndex 0.
                    if (!foundInView)
                    {
                        try
                        {
                            var request = new DocListPageRequest
                            {
                                DesiredProperties = null,
                                Filter = docList.GetFilter(),
                                PageSize = 0,
                                RequestedIndex = 0,
                                Sort = docList.GetSort(),
                                Uri = _vm.CurrentItemUri
                            };
                             
                            // RunSync blocks the calling thread until the provider answers; any
                            // exception is caught and logged below.
                            var result = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.DocList.GetPositionForSelectAsync(request, itemUri));
                            if (result.IsSuccess)
                            {
                                // The provider's position is 1-based; for example, a result of 5
                                // becomes index 4, and it is used only if 0 ≤ index <
                                // Records.Count and that record is a DataRecord.
                                int selectIndex = result.Result - 1;
                                if (docList.Records.Count > selectIndex && selectIndex > -1)
                                {
                                    if (docList.Records[selectIndex] is DataRecord dr1)
                                        SelectRecord(dr1);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            _log.Error(e, "Error in SelectItemUris");
                        }
                    }
                }
                else
                {
                    // Without virtualization every top-level record is walked, and group-by
                    // records are searched recursively; the loop stops at the first match.
                    foreach(Record r in docList.Records)
                    {
                        if(r is GroupByRecord gbr)
                        {
                            if(SelectItemUri(itemUri, gbr))
                            {
                                break;
                            }
                        }
                        else if (r is DataRecord dr)
                        {
                            if (SelectItemUri(itemUri, dr))
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search of a group's children that returns true as soon as a matching data
        /// record has been selected, so callers stop their own loops; a null group or null child
        /// list gives false.
        /// </summary>
        private bool SelectItemUri(string itemUri, GroupByRecord gRecord)
        {
            bool bRet = false;
            if (gRecord != null && gRecord.ChildRecords != null)
            {
                foreach (Record r in gRecord.ChildRecords)
                {
                    if (r is GroupByRecord gbr)
                    {
                        if (SelectItemUri(itemUri, gbr))
                        {
                            bRet = true;
                            break;
                        }
                    }
                    else if (r is DataRecord dr)
                    {
                        if (SelectItemUri(itemUri, dr))
                        {
                            bRet = true;
                            break;
                        }
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// URIs are compared ignoring case; on a match the record is selected and true tells the
        /// caller to stop.
        /// </summary>
        private bool SelectItemUri(string itemUri, DataRecord dRecord)
        {
            if (string.Equals(DocList.DocList.GetItemUri(dRecord), itemUri, StringComparison.InvariantCultureIgnoreCase))
            {
                SelectRecord(dRecord);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The selection is cleared before the record is added, so exactly one record ends up
        /// selected; the record is then scrolled into view and made the active record.
        /// </summary>
        private void SelectRecord(DataRecord dRecord)
        {
                this.docList.SelectedItems.Records.Clear();
                this.docList.SelectedItems.Records.Add(dRecord);
                this.docList.BringRecordIntoView(dRecord);
                dRecord.IsActive = true;
        }

        /// <summary>
        /// Passes docList as the sender, because TrySelectDocByName only acts when its sender is a
        /// DocList.
        /// </summary>
        private void JumpToElement(string searchText)
        {
            TrySelectDocByName(this.docList,searchText);
        }

        /// <summary>
        /// Runs on the UI thread and acts only when exactly one record is selected; it activates
        /// that record and scrolls to it only if asked.
        /// </summary>
        private void ActivateSelectedElement(bool scrollIntoView)
        { 
            DispatcherHelper.InvokeUi(() =>
            {
                if (this.docList.SelectedItems != null && this.docList.SelectedItems.Records != null && this.docList.SelectedItems.Records.Count == 1)
                {
                    Record r = this.docList.SelectedItems.Records[0];
                    if (r != null)
                    {
                        r.IsActive = true;

                        if (scrollIntoView)
                        {
                            this.docList.BringRecordIntoView(r);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Opens the chooser only when a field layout has been initialized and no chooser window is
        /// open, so a second window is never stacked on the first.
        /// </summary>
        private void showFieldChooser(object payload)
        {
            if (_lastFieldLayout != null && _fieldChooser == null)
            {
                this.docList.ShowFieldChooser(_lastFieldLayout, false, false, cyroRel.Resources.Localization.DataGrid_ContextMenu_LayoutAdjust);
            }
        }

        /// <summary>
        /// Set by DRCA_ContextMenuOpening, so that the next grid-level ContextMenuOpening uses the
        /// document menu's emptiness instead of the grid menu's.
        /// </summary>
        bool _wasCellCTX = false;
        /// <summary>
        /// Cancels the menu by marking the event handled when nothing would be visible, so no empty
        /// menu appears.
        /// </summary>
        private void docList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The visible count below is read after CheckMenuConditions has run on the grid menu
            // items.
            ContextMenuManagerBase.CheckMenuConditions(this._vm.ContextMenuItems, KidsPlugin.KidsCommandArgument);
            if (!_wasCellCTX)
            {
                if (this._vm.ContextMenuItems != null)
                {
                    int iVisible = this._vm.ContextMenuItems.Count(i => i != null && i.Visibility == Visibility.Visible);
                    if (iVisible == 0)
                    {
                        e.Handled = true;
                    }
                }
            }
            else
            {
                // The flag is consumed here, so it applies to one menu opening only.
                _wasCellCTX = false;
                if (_emptyMenuDocuments)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// True when the last DRCA_ContextMenuOpening found no visible document menu items.
        /// </summary>
        bool _emptyMenuDocuments = false;
        /// <summary>
        /// Evaluates the document menu and records whether it is empty for
        /// docList_ContextMenuOpening to act on.
        /// </summary>
        private void DRCA_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            //Check conditions for document context
            ContextMenuManagerBase.CheckMenuConditions(this._vm.DocumentContextMenuItems, KidsPlugin.KidsCommandArgument);
            if (this._vm.DocumentContextMenuItems != null)
            {
                int iVisible = this._vm.DocumentContextMenuItems.Count(i => i != null && i.Visibility == Visibility.Visible);
                if (iVisible == 0)
                {
                    _emptyMenuDocuments = true;
                }
                else
                {
                    _emptyMenuDocuments = false;
                }
                // The flag is set only when the document menu list exists; with a null list the
                // grid handler falls back to checking the grid menu.
                _wasCellCTX = true;
            }
        }

        /// <summary>
        /// Re-evaluates whether the context-menu commands can run before the menu opens, then marks
        /// the event handled so it routes no further.
        /// </summary>
        private void docList_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            this._vm.RaiseCanExecuteContextMenus();

            e.Handled = true;
        }

        /// <summary>
        /// Counts as a drag only with the left button down, outside header records, and once the
        /// pointer has moved further from docList.StartPoint than the system drag distance on
        /// either axis.
        /// </summary>
        private void DRP_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && !_isDragging)
            {
                DataRecordPresenter presenter = sender as DataRecordPresenter;
                if (presenter != null && presenter.DataRecord != null && !string.Equals(presenter.DataRecord.Description, "Header record"))
                {
                    var position = e.GetPosition(null);
                    if (Math.Abs(position.X - this.docList.StartPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                        Math.Abs(position.Y - this.docList.StartPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        _isDragging = true;
                        try
                        {
                            // not actually performing a drag/drop
                        }
                        finally
                        {
                            _isDragging = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Double-clicking the active record publishes an open request for its URI; records with no
        /// URI are ignored.
        /// </summary>
        private void DRP_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataRecordPresenter presenter = sender as DataRecordPresenter;
            if (presenter != null && presenter.IsActive && presenter.DataRecord != null)
            {
                string itemUri = DocList.DocList.GetItemUri(presenter.DataRecord);
                if (!string.IsNullOrEmpty(itemUri))
                {
                    // request item loading
                    EventAggregatorService.Instance.EventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOneS(itemUri);
                }
            }
        }

        /// <summary>
        /// When the user makes a new selection in the documents grid then set the ItemURI(s) in the 
        /// static UIStateService.
        /// </summary>
        private void docList_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            // Collects each selected data record's URI and status; group rows are skipped by
            // OfType, and a missing status becomes the default ItemStatuses value.
            List<ValueTuple<string, ItemStatuses>> itemsToLoad = new List<ValueTuple<string, ItemStatuses>>();
           
            DocList.DocList gridViewDataPresenter = sender as DocList.DocList;
            if (gridViewDataPresenter?.SelectedItems?.Records != null)
            {
                foreach (DataRecord record in gridViewDataPresenter.SelectedItems.Records.OfType<DataRecord>())
                {
                    string itemUri = DocList.DocList.GetItemUri(record);
                    ItemStatuses? itemStatus = DocList.DocList.GetItemStatus(record);
                    if (!string.IsNullOrEmpty(itemUri))
                    {
                        itemsToLoad.Add((itemUri, itemStatus.GetValueOrDefault()));
                    }
                }
            }
            var hp = HierarchyProviderService.Instance.HierarchyProvider;
            // Always assigned, even when empty, so clearing the grid selection also clears the
            // shared selected elements.
            UIStateService.Instance.SelectedHierarchyElements = itemsToLoad.Select(a => new LazyHierarchyElement(hp, a.Item1, a.Item2, null, null)).ToArray();
        }

        /// <summary>
        /// Handles the FieldLayoutInitialized event of the docList control. 
        /// </summary>
        private void docList_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            // A new field layout replaces the one the open chooser shows, so that chooser is
            // closed.
            if (_fieldChooser != null)
            {
                _fieldChooser.Close();
            }
            
            ElementFormat format = null;

            // Get the ElementFormat for the current ItemURI
            var schema = AsyncHelpers.RunSync(() => _vm.CurrentProvider.GetDocListSchema(_vm.CurrentItemUri, null));
            // A null schema is only logged; the null-conditional checks below then skip the format
            // lookup.
            if (schema == null)
            {
                _log.Error("Error fetching ElementFormat for ItemURI {CurrentItemUri}", _vm.CurrentItemUri);
            }

            // With a null schema the lifted comparison is false, so only a positive FormatId
            // triggers a blocking fetch of the format.
            if (schema?.FormatId > 0)
            {
                var formatResult = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.ElementFormat_GetByIdAsync(schema.FormatId));
                if (formatResult.IsFailure)
                {
                    _log.Error(formatResult.Exception, "Error retrieving ElementFormat #{FormatId}", schema?.FormatId);
                }
                else
                {
                    format = formatResult.Result;
                }
            }

            //if nothing found we'll use the complete with some default settings
            if (format == null)
            {
                // When the schema or the format fetch fails, the complete default format supplies
                // the column settings.
                format = ElementFormat.GetCompleteDefaultElementFormat();
            }
            var columnSetting = format?.ElementFieldViewSettings;

            // Each field is matched by name against the format's CommonName entries; unmatched
            // fields are either the status icon column or are hidden.
            if (e != null && e.FieldLayout != null && e.FieldLayout.Fields != null && e.FieldLayout.Fields.Count > 0)
            {
                foreach (var f in e.FieldLayout.Fields)
                {
                    //Initialize ElementFields that are in the ElementFormat settings list.
                    var fif = columnSetting.FirstOrDefault(df => df.CommonName.Equals(f.Name));
                    if (fif != null)
                    {
                        f.Label = fif.Caption;
                        f.Width = fif.ColumnWidth.ToFieldLength();
                        // A column is visible only when the setting's Visibility flags include the
                        // Grid bit; otherwise it is hidden but can still be shown from the
                        // chooser.
                        f.Visibility = (fif.Visibility & ElementVisibility.Grid) == ElementVisibility.Grid ? Visibility.Visible : Visibility.Hidden;
                        f.Settings.AllowGroupBy = true;

                        // Link-formatted columns use the HyperlinkStyle resource and cannot be
                        // sorted; other custom formats get the shared presenter style.
                        if (fif.Format == CustomFormats.Text_Link)
                        {
                            f.Settings.AllowSorting = false;
                            f.Settings.CellValuePresenterStyle = this.FindResource("HyperlinkStyle") as Style;
                        }
                        else if (fif.Format != CustomFormats.None)
                        {
                            f.Settings.CellValuePresenterStyle = DocList.DocList.InitializeField_CellValuePresenterStyleForCustomFormat(fif.Format);
                        }

                        if (fif.Field == ElementField.Id || fif.Field == ElementField.AssetTrackingID)
                        {
                            if (this._vm.IsVirtualizationEnabled)
                            {
                                //Workaround of a bug from infragisitics. For CTL-# Virtual data grid header
                                //does not lock when trying to select record by key combination (CTL-#)
                                f.Settings.LabelClickAction = LabelClickAction.Nothing;
                                f.Settings.AllowRecordFiltering = false;
                            }
                        }

                        // In virtual mode the filter operators are limited by data type: text gets
                        // string comparisons, dates only Equals, and numbers equality and
                        // ordering.
                        if (this._vm.IsVirtualizationEnabled) //Virtualization related
                        {
                            var t = f.DataType;
                            if (typeof(String) == t)
                            {
                                f.Settings.FilterOperandUIType = FilterOperandUIType.ComboBox;
                                f.Settings.FilterOperatorDropDownItems = ComparisonOperatorFlags.Contains |                                                                        
                                                                        ComparisonOperatorFlags.EndsWith |
                                                                        ComparisonOperatorFlags.Equals |                                                                        
                                                                        ComparisonOperatorFlags.NotContains |
                                                                        ComparisonOperatorFlags.NotEndsWith |
                                                                        ComparisonOperatorFlags.NotEquals |
                                                                        ComparisonOperatorFlags.NotStartsWith |
                                                                        ComparisonOperatorFlags.StartsWith;

                            }                            
                            else if (typeof(DateTime) == t)
                            {
                                // Dates allow only Equals, which pairs with the relative-date
                                // drop-down entries kept in
                                // docList_RecordFilterDropDownPopulating.
                                f.Settings.FilterOperatorDropDownItems = ComparisonOperatorFlags.Equals;
                            }
                            else if (Infragistics.Windows.Utilities.IsNumericType(t))
                            {
                                f.Settings.FilterOperandUIType = FilterOperandUIType.ComboBox;
                                f.Settings.FilterOperatorDropDownItems = ComparisonOperatorFlags.Equals |
                                                                        ComparisonOperatorFlags.GreaterThan |
                                                                        ComparisonOperatorFlags.GreaterThanOrEqualTo |
                                                                        ComparisonOperatorFlags.LessThan |
                                                                        ComparisonOperatorFlags.LessThanOrEqualTo |
                                                                        ComparisonOperatorFlags.NotEquals;
                            }
                        }
                    }
                    else if (f.Name.Equals("IconItemStatus"))
                    {
                        // The status icon column is set up through the shared DocList helper,
                        // which looks up resources through this control.
                        DocList.DocList.InitializeField_SetupIconItemStatus(f, this.FindResource);
                    }
                    else //Hide columns that are not in ElementFormat List
                    {
                        // Fields not listed in the format are hidden and cannot be hidden or shown
                        // from the chooser.
                        f.Visibility = Visibility.Hidden;
                        f.Settings.AllowHiding = AllowFieldHiding.Never;
                    }
                }

                // The layout is kept for showFieldChooser; an empty or missing layout clears it so
                // the chooser will not open.
                _lastFieldLayout = e.FieldLayout;
            }
            else
            {
                _lastFieldLayout = null;
            }
        }

        /// <summary>
        /// Delete acts whatever modifiers are held, while the Ctrl shortcuts need Ctrl alone; for
        /// example, Ctrl+Shift+C falls through to SelectRowForKey.
        /// </summary>
        private void docList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                _vm.DeleteFolders();
            }
            else if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
            {
                _vm.CopyToClipboard();
            }
            else if (e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control)
            {
                _vm.PasteFromClipboard();
            }
            else if (e.Key == Key.X && Keyboard.Modifiers == ModifierKeys.Control)
            {
                _vm.CutFolders();
            }
            else if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
            {
                this.docList.SelectedItems.Records.Clear();
                // Select-all adds the top-level records in one AddRange call after clearing the
                // current selection.
                this.docList.SelectedItems.Records.AddRange(this.docList.Records.ToArray(), false, true);
            }
            else if (Keyboard.FocusedElement is TextBox textBoxWithFocus &&
            textBoxWithFocus.DataContext is Infragistics.Windows.DataPresenter.FilterRecord)
            {
                //Ignore filter records for turning key navigation...
            }
            else
            {
                // Any other key is treated as the start of a type-to-jump search, unless focus is
                // in a filter-row text box.
                this.SelectRowForKey(sender, e.Key);
            }
        }

        private void docList_FieldChooserOpening(object sender, FieldChooserOpeningEventArgs e)
        {
            // The chooser lists fields in the same order as the field layout.
            e.FieldChooser.FieldDisplayOrder = FieldChooserDisplayOrder.SameAsFieldLayout;
   
            // Keeping the window marks the chooser as open for showFieldChooser until Closed
            // clears it.
            _fieldChooser = e.ToolWindow;
            _fieldChooser.WindowStartupLocation = ToolWindowStartupLocation.RelativeToParent;
            _fieldChooser.Closed += _fieldChooser_Closed;
        }

        void _fieldChooser_Closed(object sender, EventArgs e)
        {
            _fieldChooser = null;
        }

        /// <summary>
        /// Converts the key to a character and ignores it when that fails, when it is a space, or
        /// when it is a control character.
        /// </summary>
        private void SelectRowForKey(Object sender, Key k)
        {
            // A space doubles as the failure value, so a conversion that throws ends the method at
            // the check below.
            char cSearch = ' ';
            try
            {
                cSearch = KeyEventUtility.GetCharFromKey(k);
            }
            catch(Exception ex)
            {
                _log.Error(ex, "Error conversion ok Key {Key} to char.", k);
            }
            if (cSearch == ' ' || Char.IsControl(cSearch)) { return; }
            string sKey = cSearch.ToString();

            // Example: 'a' typed at time t jumps to the first name starting with "a"; 'b' typed at
            // t+400 ms opens the JumpToWindow seeded with "a", the previous character, and not
            // with "b".
            TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - this._jumpToFirstTime.Ticks);
            if (ts.TotalMilliseconds < JumpToOpenTimeSpanInMilliSec)
            {
                //Show window
                JumpToWindow jump = JumpToWindow.CreateForKidsGrid(this._jumpToFirstChar);
                Helper.SetWindowOwner(jump);
                jump.Show();
            }
            else
            {
                TrySelectDocByName(sender, sKey);
            }
            // Time and character are stored after both branches, so each key restarts the 1000 ms
            // window.
            this._jumpToFirstTime = DateTime.Now;
            this._jumpToFirstChar = sKey;
        }

        /// <summary>
        /// Selects the first record whose Name starts with the given text, ignoring case; with
        /// virtualization the provider works out the position under the current filter and sort.
        /// </summary>
        private void TrySelectDocByName(Object sender, string sKey)
        {
            DocList.DocList d = sender as DocList.DocList;
            if (d != null && d.Records != null)
            {
                if(_vm.IsVirtualizationEnabled)
                {
                    try
                    {
                        var request = new DocListPageRequest
                        {
                            DesiredProperties = null,
                            Filter = docList.GetFilter(),
                            PageSize = 0,
                            RequestedIndex = 0,
                            Sort = docList.GetSort(),
                            Uri = _vm.CurrentItemUri
                        };
                        // The typed text is sent as a Name filter, and the provider returns a
                        // 1-based position, which is converted to an index as in SelectItemUris.
                        var nameFilter = new NameValue("Name", sKey);
                        // Both provider calls block the calling thread; any exception is caught
                        // and logged with the key.
                        var elementListProvider = AsyncHelpers.RunSync(_vm.GetElementListProvider);
                        var result = AsyncHelpers.RunSync(() => elementListProvider.GetPositionForJumpTo(request, nameFilter));
                        if (result.IsSuccess)
                        {
                            int selectIndex = result.Result - 1;
                            if (docList.Records.Count > selectIndex && selectIndex > -1)
                            {
                                if (docList.Records[selectIndex] is DataRecord dr)
                                    SelectRecord(dr);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error(e, "Error in TrySelectDocByName({Key})", sKey);
                    }
                }
                else
                {
                    // Without virtualization only top-level records are scanned, in display order,
                    // and the first prefix match ends the loop.
                    foreach (var r in d.Records)
                    {
                        DataRecord dataRecord = r as DataRecord;
                        string name = DocList.DocList.GetCellValue(dataRecord, "Name") as string;
                        if (!string.IsNullOrEmpty(name) && name.StartsWith(sKey, StringComparison.InvariantCultureIgnoreCase))
                        {
                            SelectRecord(dataRecord);
                            break; // found our first item
                        }
                    }
                }
            }
        }
    }
}
