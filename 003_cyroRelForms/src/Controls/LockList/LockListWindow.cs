/*
 * Hosts the lock list grid and binds it to a view model that supplies the rows, handles detail
 * display and can close the window. The window handles grid-only behaviour: context menu toggles
 * for the group-by area and record filtering, double-click to show details, and custom filter
 * drop-down entries for the lock user and breadcrumb columns. The view model can also push a
 * filter, which the window applies in place of any existing grid filters.
 */
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Configuration;
using Infragistics;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using cyroRel.Forms.Controls.IPDocList;
using Nornenia.Unify.Common;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ComparisonCondition = Infragistics.Windows.Controls.ComparisonCondition;
using ComparisonOperator = Infragistics.Windows.Controls.ComparisonOperator;

namespace cyroRel.Forms.Controls.LockList;

public partial class LockListWindow : CyroRelWindow
{
    private readonly LockListViewModel _viewModel;
    private readonly WindowSettings _settings;

    public LockListWindow()
    {
        InitializeComponent();

        _settings = new WindowSettings(this, GetType().Name);

        // PPA-2232: need to set this here or instanciate the field with "{x:Null}" in xaml
        // otherwise a disposed group by field is not present in the results anymore without restart of the iAPI
        var field = new Field();
        field.Width = new FieldLength(0);

        _viewModel = new LockListViewModel { Owner = this };
        // The handler is attached before DataContext is set, so filter requests can be handled
        // from the start.
        _viewModel.FilterAddRequired += viewModel_FilterAddRequired;
        DataContext = _viewModel;
        _viewModel.CloseWindow ??= () => Close(); // needed for auto close on document change
    }

    public void Reload() => _viewModel.Reload();

    private void viewModel_FilterAddRequired(RecordFilter filter)
    {
        // The grid is changed inside a dispatcher Invoke, so the filter request does not have to
        // come from the UI thread.
        Helper.CurrentDispatcher.Invoke(() =>
        {
            // Clearing first means the pushed filter is the only one on the first field layout.
            FollowUpGrid.FieldLayouts[0].RecordFilters.Clear();
            FollowUpGrid.FieldLayouts[0].RecordFilters.Add(filter);

            // When filtering is off, this reuses the menu handler, which then takes its enabling
            // branch. Without this, the filter would be set but no filter UI would show.
            if (FollowUpGrid.FieldSettings.AllowRecordFiltering.Value == false)
            {
                contextMenuItem_Filter(this, new RoutedEventArgs());
            }
        });
    }

    private void contextMenuItem_GroupBy(object sender, RoutedEventArgs e)
    {
        if (FollowUpGrid.GroupByAreaLocation == GroupByAreaLocation.None)
        {
            FollowUpGrid.GroupByAreaLocation = GroupByAreaLocation.AboveDataArea;
            FollowUpGrid.FieldSettings.AllowGroupBy = true;
        }
        else
        {
            FollowUpGrid.GroupByAreaLocation = GroupByAreaLocation.None;
            FollowUpGrid.FieldSettings.AllowGroupBy = false;
            // Hiding the area also clears sorting as well as grouping, so the grid goes back to
            // its unsorted layout.
            FollowUpGrid.ClearCustomizations(CustomizationType.GroupingAndSorting);
        }
    }

    private void contextMenuItem_Filter(object sender, RoutedEventArgs e)
    {
        if (FollowUpGrid.FieldSettings.AllowRecordFiltering.Value)
        {
            FollowUpGrid.FieldSettings.AllowRecordFiltering = false;
            // Turning filtering off also removes any filter pushed by the view model.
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
        // Only the active row is passed, as a one-element array, and only when it is a lock item.
        if (FollowUpGrid.ActiveDataItem is LockListItemViewModel item && DataContext is LockListViewModel vm)
            vm.ShowDetails(new[] { item });
    }

    private void followUpGrid_RecordFilterDropDownPopulating(object sender, RecordFilterDropDownPopulatingEventArgs e)
    {
        // Columns other than these two keep the grid's default drop-down.
        switch (e.Field.Name)
        {
            case nameof(LockListItemViewModel.LockUser):
                populateLockUserRecordFilter(e);
                break;

            case nameof(LockListItemViewModel.Breadcrumb):
                populateBreadcrumbRecordFilter(e);
                break;
        }
    }

    private static void populateLockUserRecordFilter(RecordFilterDropDownPopulatingEventArgs e)
    {
        // Distinct uses the equality of the LockUser type. Two distinct users with the same
        // display name give two entries with the same text, and each one matches both users
        // through Contains.
        var uniqueDisplayNameValues = e.RecordManager.SourceItems
            .OfType<LockListItemViewModel>()
            .Select(o => o.LockUser)
            .Distinct()
            .ToList();

        // This turns off the grid's own list of unique cell values, so only the entries added
        // below appear.
        e.IncludeUniqueValues = false;

        foreach (var item in uniqueDisplayNameValues.OrderBy(x => x.DisplayName).ThenBy(x => x.ID))
        {
            var comparisonCondition = new ComparisonCondition(ComparisonOperator.Contains, item.DisplayName);
            e.DropDownItems.Add(new FilterDropDownItem(comparisonCondition, item.DisplayName));
        }
    }

    private static void populateBreadcrumbRecordFilter(RecordFilterDropDownPopulatingEventArgs e)
    {
        e.IncludeUniqueValues = false;

        var breadcrumbStrings = e.RecordManager.SourceItems
            .OfType<LockListItemViewModel>()
            .Select(o => o.Breadcrumb)
            .ToList();

        // The extractor turns the breadcrumb strings into entries marked either as expressions or
        // as exact values.
        var expressions = Helpers.BreadcrumbExpressionExtractor.Extract(breadcrumbStrings);

        // Expression entries come first and match with StartsWith on their breadcrumb part.
        // Shorter display text is listed first.
        foreach (var item in expressions
            .Where(x => x.Type == Helpers.BreadcrumbExpressionExtractor.BreadcrumbExpressionType.Expression)
            .OrderBy(x => x.DisplayText.Length))
        {
            var comparisonCondition = new ComparisonCondition(ComparisonOperator.StartsWith, item.BreadcrumbPart);
            e.DropDownItems.Add(new FilterDropDownItem(comparisonCondition, item.DisplayText));
        }

        // Exact entries are added after all expression entries and match the whole breadcrumb with
        // Equals.
        foreach (var item in expressions
            .Where(x => x.Type == Helpers.BreadcrumbExpressionExtractor.BreadcrumbExpressionType.Exact)
            .OrderBy(x => x.DisplayText.Length))
        {
            var comparisonCondition = new ComparisonCondition(ComparisonOperator.Equals, item.BreadcrumbPart);
            e.DropDownItems.Add(new FilterDropDownItem(comparisonCondition, item.DisplayText));
        }
    }
}
