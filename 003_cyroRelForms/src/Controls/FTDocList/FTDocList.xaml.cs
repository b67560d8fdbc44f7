/*
 * Code-behind for a grid of search-result documents. It fits each column layout the grid produces
 * to stored field view settings, copies the grid selection into the view model as item URIs, and
 * turns row drags and double-clicks into view-model calls. The view model is picked up when the
 * grid's data context changes, and the handlers that use it expect that to have happened first.
 * The last configured layout is kept so that a field chooser, requested through an aggregated
 * event, can be opened for it; only one chooser is tracked at a time.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Converters;
using cyroRel.Forms.Controls.DocList;
using cyroRel.Forms.Controls.DocumentGrid;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Prism.Events;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.FTDocList;

public partial class FTDocList
{
    private static readonly ILogger _log = Log.ForContext<FTDocList>();

    /// <summary>
    /// Set when the data context changes and left null while the context is not an
    /// FTDocListViewModel.
    /// </summary>
    private FTDocListViewModel _vm;
    /// <summary>
    /// Currently open field chooser window; its Closed handler clears it, and while it is set
    /// ShowFieldChooser opens no second one.
    /// </summary>
    private ToolWindow _fieldChooser;
    /// <summary>
    /// Layout configured most recently; it is null when the last layout had no fields or there was
    /// no search query, and then the chooser cannot open.
    /// </summary>
    private FieldLayout _lastFieldLayout;
    /// <summary>
    /// Stops a second drag from starting while StartDragDrop is still running.
    /// </summary>
    private bool _isDragging;


    public FTDocList()
    {
        InitializeComponent();
        FTDocListCtl.FieldLayoutInitialized += FTDocListCtl_FieldLayoutInitialized;
        FTDocListCtl.SelectedItemsChanged += FTDocListCtl_SelectedItemsChanged;
        FTDocListCtl.FieldChooserOpening += FTDocListCtl_FieldChooserOpening;
        FTDocListCtl.DataContextChanged += FTDocListCtl_DataContextChanged;
        // The event payload is ignored, so any publish of this event tries to open the chooser.
        EventAggregatorService.Instance.EventAggregator.GetEvent<FieldChooserOpenCommandAction>().Subscribe(o =>
        {
            ShowFieldChooser();
        });
    }

    private void FTDocListCtl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        _vm = DataContext as FTDocListViewModel;
        if (_vm == null)
            return;

        // Gives the view model a callback for selecting rows by URI, but keeps a callback that is
        // already set.
        if (_vm.SelectItemUris == null)
            _vm.SelectItemUris = SelectItemUris;

        _vm.DocListControl = FTDocListCtl;
    }

    /// <summary>
    /// Replaces the whole selection with this one record, scrolls it into view and makes it the
    /// active record.
    /// </summary>
    private void SelectRecord(DataRecord dRecord)
    {
        FTDocListCtl.SelectedItems.Records.Clear();
        FTDocListCtl.SelectedItems.Records.Add(dRecord);
        FTDocListCtl.BringRecordIntoView(dRecord);
        dRecord.IsActive = true;
    }

    private void ShowFieldChooser()
    {
        // Opens nothing before a usable layout exists or while a chooser is already open.
        if (_lastFieldLayout != null && _fieldChooser == null)
            FTDocListCtl.ShowFieldChooser(_lastFieldLayout, false, false, Localization.DataGrid_ContextMenu_LayoutAdjust);
    }

    private void FTDocListCtl_FieldChooserOpening(object sender, FieldChooserOpeningEventArgs e)
    {
        e.FieldChooser.FieldDisplayOrder = FieldChooserDisplayOrder.Alphabetical;
        // The tool window is kept so that its Closed event can clear the field again.
        _fieldChooser = e.ToolWindow;
        _fieldChooser.WindowStartupLocation = ToolWindowStartupLocation.CenterOwnerScreen;
        _fieldChooser.Closed += _fieldChooser_Closed;
    }

    private void _fieldChooser_Closed(object sender, EventArgs e)
    {
        _fieldChooser = null;
    }

    private void DRP_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
    {
        // A drag starts only while the left button is held and no drag is already in progress; the
        // header row's presenter is excluded below.
        if (e.LeftButton == MouseButtonState.Pressed && !_isDragging)
        {
            var dr = sender as DataRecordPresenter;
            if (dr != null && dr.DataRecord != null && !string.Equals(dr.DataRecord.Description, "Header record"))
            {
                Point point = e.GetPosition(null);
                // Compares the window-relative position with the grid's recorded start point; if
                // the system minimum were 4 px, a 5 px move along X would start the drag.
                if ((Math.Abs(point.X - FTDocListCtl.StartPoint.X) > SystemParameters.MinimumHorizontalDragDistance) ||
                    (Math.Abs(point.Y - FTDocListCtl.StartPoint.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    _isDragging = true;
                    // A failing drag is logged and not rethrown, and the flag is reset in finally
                    // so that a failure does not block later drags.
                    try
                    {
                        _vm.StartDragDrop(sender);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, "Error in DRP_PreviewMouseMove()");
                    }
                    finally { _isDragging = false; }
                }
            }
        }
    }

    private void DRP_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        var dr = sender as DataRecordPresenter;
        // Only the active row opens its document, and it is found by the item URI read from its
        // record.
        if (dr != null && dr.IsActive && dr.DataRecord != null)
        {
            string itemUri = DocList.DocList.GetItemUri(dr.DataRecord);
            _vm.OpenDocument(itemUri);
        }
    }

    private void FTDocListCtl_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
    {
        // An open chooser belongs to the previous layout, so it is closed; its Closed handler
        // clears the field.
        if (_fieldChooser != null)
            _fieldChooser.Close();

        // Uses the view model, so the data context must already have been set.
        SearchQuery searchQuery = _vm.CurrentSearchQuery;
        if (searchQuery != null && e != null && e.FieldLayout != null && e.FieldLayout.Fields != null && e.FieldLayout.Fields.Count > 0)
        {
            List<DocumentFieldViewSettings> documentFieldViewSettings = null;
            List<MailFieldViewSettings> mailFieldViewSettings = null;
            bool isDocument;

            var curItemId = new ItemURI(searchQuery.CurrentItemUri);

            // In gallery and view-folder scopes, mail column settings are used when the current
            // item's hierarchy has a mail-folding site; every other case uses document settings.
            if (searchQuery.Scope == SearchScope.Gallery || searchQuery.Scope == SearchScope.ViewFolder)
            {
                if (curItemId != null && HierarchyProviderService.Instance.HierarchyProvider.HasSiteItemSync(HierarchySiteType.MailFolding, curItemId.HierarchyID))
                {
                    isDocument = false;
                    mailFieldViewSettings = HierarchyProviderService.Instance.HierarchyProvider.MailFields;
                }
                else
                {
                    isDocument = true;
                }
            }
            else
                isDocument = true;

            // Blocks synchronously while element format 0 is fetched; when the call fails or
            // returns no result, the complete default format supplies the document settings.
            var result = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.ElementFormat_GetByIdAsync(0));
            if (result.IsSuccess && result.Result != null)
            {
                documentFieldViewSettings = result.Result.DocumentFieldViewSettings;
            }
            else
            {
                documentFieldViewSettings = ElementFormat.GetCompleteDefaultElementFormat().DocumentFieldViewSettings;
            }

            // Each field is matched to settings whose CommonName equals the field name, using a
            // case-sensitive comparison.
            foreach (var f in e.FieldLayout.Fields)
            {
                FieldViewSettings fvs = null;

                if (isDocument)
                    fvs = documentFieldViewSettings.FirstOrDefault(df => df.CommonName.Equals(f.Name));
                else
                    fvs = mailFieldViewSettings.FirstOrDefault(df => df.CommonName.Equals(f.Name));

                // A matched field takes its caption, width and visibility from the settings, and
                // label clicks, filtering and grouping are turned off.
                if (fvs != null)
                {
                    f.Label = fvs.Caption;
                    f.Width = new FieldLength(fvs.ColumnWidth);
                    f.Visibility = fvs.IsVisible() ? Visibility.Visible : Visibility.Collapsed;
                    f.Settings.LabelClickAction = LabelClickAction.Nothing;
                    f.Settings.AllowRecordFiltering = false;
                    f.Settings.AllowGroupBy = false;

                    var docFvs = fvs as DocumentFieldViewSettings;
                    // Special display settings for FileSize
                    if (fvs is DocumentFieldViewSettings && docFvs.Field == DocumentField.FileSize)
                    {
                        f.Settings.CellValuePresenterStyle = (FindResource("FileSizeStyle2") as System.Windows.Style);
                    }
                    else if (fvs.Format != CustomFormats.None)
                    {
                        // A text-only cell template that passes the cell value through the converter with this column's format.
                        f.Settings.CellValuePresenterStyle = DocListFieldInitialization.InitializeField_CellValuePresenterStyleForCustomFormat(fvs.Format);
                    }
                }
                else
                {
                    // Unmatched fields: the two icon columns get fixed styles and cannot be
                    // hidden, and every other unmatched field is collapsed and cannot be hidden.
                    if (f.Name.Equals("ExtensionIcon"))
                    {
                        // Width, minimum and maximum cell width are all set to the same value,
                        // which pins the icon column at 22 px.
                        var PIXELS = 22;

                        f.Label = " ";
                        f.Width = new FieldLength(PIXELS);
                        f.Settings.LabelClickAction = LabelClickAction.Nothing;
                        f.Settings.AllowRecordFiltering = false;
                        f.Settings.AllowGroupBy = false;
                        f.Settings.CellMaxWidth = PIXELS;
                        f.Settings.CellWidth = PIXELS;
                        f.Settings.CellMinWidth = PIXELS;
                        f.Settings.CellValuePresenterStyle = (FindResource("ExtensionIconStyle2") as System.Windows.Style);
                        f.Settings.AllowHiding = AllowFieldHiding.Never;
                    }
                    else if (f.Name.Equals("IconItemStatus"))
                    {
                        f.Label = " ";
                        f.Width = FieldLength.Auto;
                        f.Settings.LabelClickAction = LabelClickAction.Nothing;
                        f.Settings.AllowRecordFiltering = false;
                        f.Settings.AllowGroupBy = false;
                        f.Settings.CellValuePresenterStyle = (FindResource("IconItemStatusStyle2") as System.Windows.Style);
                        f.Settings.AllowHiding = AllowFieldHiding.Never;
                    }
                    else
                    {
                        f.Visibility = Visibility.Collapsed;
                        f.Settings.AllowHiding = AllowFieldHiding.Never;
                    }
                }
            }

            // Stored only after the fields were configured, so the chooser opens for this layout.
            _lastFieldLayout = e.FieldLayout;
        }
        else { _lastFieldLayout = null; }
    }

    private void FTDocListCtl_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
    {
        // Collects the URIs of the selected records and leaves out empty ones; the view model
        // always receives a list, which is empty when nothing is selected or the sender is not a
        // DocList.
        var uris = new List<string>();

        var checkedGrid = sender as DocList.DocList;
        if (checkedGrid != null && checkedGrid.SelectedItems != null && checkedGrid.SelectedItems.Records != null)
        {
            foreach (var r in checkedGrid.SelectedItems.Records)
            {
                var dr = r as DataRecord;
                var dataItemId = DocList.DocList.GetItemUri(dr);
                if (!string.IsNullOrEmpty(dataItemId))
                    uris.Add(dataItemId);
            }
        }

        _vm.SelectedItemUris = uris;
    }

    /// <summary>
    /// Only the last URI is used: the first record whose URI matches it, ignoring case, is
    /// selected, and the search stops there. An empty array selects nothing.
    /// </summary>
    private void SelectItemUris(string[] itemUris)
    {
        string lastItemUri = itemUris.LastOrDefault();

        if (FTDocListCtl != null && FTDocListCtl.Records != null && !string.IsNullOrEmpty(lastItemUri))
        {
            foreach (var record in FTDocListCtl.Records)
            {
                var dr = record as DataRecord;
                if (string.Equals(DocList.DocList.GetItemUri(dr), lastItemUri, StringComparison.InvariantCultureIgnoreCase))
                {
                    SelectRecord(dr);
                    return;
                }
            }
        }
    }
}
