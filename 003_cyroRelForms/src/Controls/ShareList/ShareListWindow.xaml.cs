/*
 * Window listing share items in a data grid backed by ShareListViewModel, which is also its
 * DataContext. The view model can push a record filter, which is applied on the UI dispatcher and
 * switches grid filtering on if it is off. The view model can also close the window. Context-menu
 * handlers toggle the group-by area and record filtering, clearing the related grid customizations
 * when switching them off. A double-click asks the view model for the row's details. The
 * Breadcrumb column's filter drop-down is filled with "contains" and "equals" entries derived from
 * all breadcrumbs.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using cyroRel.Configuration;
using cyroRel.Forms.Helpers;
using static cyroRel.Forms.Helpers.BreadcrumbExpressionExtractor;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;

namespace cyroRel.Forms.Controls.ShareList;

/// <summary>
///   Interaction logic for ShareListWindow.xaml
/// </summary>
public partial class ShareListWindow : CyroRelWindow
{
    #region  Fields

    private readonly ShareListViewModel _viewModel;
    private readonly WindowSettings _settings;

    #endregion


    #region Constructor

    public ShareListWindow()
    {
        InitializeComponent();

        // Settings object built from this window and its type name.
        _settings = new WindowSettings(this, GetType().Name);

        // Need to do because collapsing field makes Width="100px" to default filter settings
        var tempField = new Field();
        tempField.Width = new FieldLength(0);

        _viewModel = new ShareListViewModel();
        _viewModel.FilterAddRequired += viewModel_FilterAddRequired;
        DataContext = _viewModel;
        // Sets the close action only when the view model has none yet.
        _viewModel.CloseWindow ??= () => Close();
        FollowUpGrid.RecordActivated += followUpGrid_RecordActivated;
    }

    #endregion

    #region  Public Methods

    public void Reload() => _viewModel.Reload();

    #endregion

    #region  Private Methods

    private void followUpGrid_RecordActivated(object sender, RecordActivatedEventArgs e)
    {
        // Makes an activated record selected as well.
        e.Record.IsSelected = true;
    }

    private void viewModel_FilterAddRequired(RecordFilter filter)
    {
        // Grid objects belong to the UI thread, so the change runs through the dispatcher. Invoke
        // is synchronous, so the raiser waits until it finishes.
        Helper.CurrentDispatcher.Invoke(() =>
        {
            // Only the first field layout is changed. Its existing filters are removed, so the
            // pushed filter is the only one.
            FollowUpGrid.FieldLayouts[0].RecordFilters.Clear();
            FollowUpGrid.FieldLayouts[0].RecordFilters.Add(filter);

            if (FollowUpGrid.FieldSettings.AllowRecordFiltering.Value == false)
            {
                // Reuses the menu toggle. Since filtering is off here, the toggle turns it on and
                // the pushed filter becomes visible.
                contextMenuItem_Filter(this, new RoutedEventArgs());
            }
        });
    }

    private void contextMenuItem_GroupBy(object sender, RoutedEventArgs e)
    {
        // Toggles the group-by area. Hiding it also clears any grouping and sorting the user
        // applied.
        if (FollowUpGrid.GroupByAreaLocation == GroupByAreaLocation.None)
        {
            FollowUpGrid.GroupByAreaLocation = GroupByAreaLocation.AboveDataArea;
            FollowUpGrid.FieldSettings.AllowGroupBy = true;
        }
        else
        {
            FollowUpGrid.GroupByAreaLocation = GroupByAreaLocation.None;
            FollowUpGrid.FieldSettings.AllowGroupBy = false;
            FollowUpGrid.ClearCustomizations(CustomizationType.GroupingAndSorting);
        }
    }

    private void contextMenuItem_Filter(object sender, RoutedEventArgs e)
    {
        // Switching filtering off also clears record filters, so turning it back on starts with no
        // filter.
        if (FollowUpGrid.FieldSettings.AllowRecordFiltering.Value)
        {
            FollowUpGrid.FieldSettings.AllowRecordFiltering = false;
            FollowUpGrid.ClearCustomizations(CustomizationType.RecordFilters);
        }
        else
        {
            FollowUpGrid.FieldSettings.AllowRecordFiltering = true;
        }
    }

    private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
    {
        Activate();
    }

    private void followUpGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Details are shown only when the active item is a share item and the DataContext is the
        // view model. Otherwise the double-click does nothing.
        if (FollowUpGrid.ActiveDataItem is ShareListItemViewModel item)
        {
            if (DataContext is ShareListViewModel vm)
            {
                vm.ShowDetails(item);
            }
        }
    }

    private void followUpGrid_RecordFilterDropDownPopulating(object sender, RecordFilterDropDownPopulatingEventArgs e)
    {
        // Only the Breadcrumb column gets a custom list. Other columns keep the grid's default
        // drop-down.
        if (e.Field.Name != nameof(ShareListItemViewModel.Breadcrumb))
        {
            return;
        }

        // Drops the grid's list of distinct cell values. The entries below are used instead.
        e.IncludeUniqueValues = false;

        // Takes breadcrumbs from every source item in the record manager, not only the rows that
        // are visible.
        var allBreadcrumbs = e.RecordManager.SourceItems.OfType<ShareListItemViewModel>()
            .Select(o => o.Breadcrumb).ToList();
        var breadcrumbExpressions = BreadcrumbExpressionExtractor.Extract(allBreadcrumbs);

        // first list "contains" filter
        foreach (var breadcrumbExp in breadcrumbExpressions.Where(x =>
                         x.Type == BreadcrumbExpressionType.Expression)
                     .OrderBy(x => x.DisplayText.Length))
        {
            // Each entry matches rows whose breadcrumb contains this part and shows DisplayText.
            // Shorter texts come first.
            var filterCondition = new ComparisonCondition(ComparisonOperator.Contains, breadcrumbExp.BreadcrumbPart);
            e.DropDownItems.Add(new FilterDropDownItem(filterCondition, breadcrumbExp.DisplayText));
        }

        // Second list "equal" filter
        foreach (var breadcrumbExact in breadcrumbExpressions.Where(x => x.Type == BreadcrumbExpressionType.Exact)
                     .OrderBy(x => x.DisplayText.Length))
        {
            // Each entry matches only rows whose breadcrumb equals this part exactly. These are
            // added after all "contains" entries.
            var filterCondition = new ComparisonCondition(ComparisonOperator.Equals, breadcrumbExact.BreadcrumbPart);
            e.DropDownItems.Add(new FilterDropDownItem(filterCondition, breadcrumbExact.DisplayText));
        }
    }

    #endregion
}
