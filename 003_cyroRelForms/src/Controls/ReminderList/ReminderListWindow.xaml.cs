/*
 * Shows reminders in an Infragistics data grid with an optional timeline, and uses a
 * ReminderListViewModel as its DataContext. Timeline visibility and height are dependency
 * properties whose change callbacks write straight into the shared SettingService settings, and
 * the constructor seeds them from those same settings. The view model raises events asking the
 * window to apply a record filter and to refresh the timeline source. The window answers by
 * replacing the grid's filters and passing the filtered-in records back through
 * SetVisibleReminders. Menu handlers toggle group-by and record filtering, and the breadcrumb
 * filter dropdown is built from extracted breadcrumb expressions.
 */
using Infragistics.Windows.Controls;
using cyroRel.Forms.Helpers;
using cyroRel.Forms.Services.Settings;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.ReminderList
{
    public partial class ReminderListWindow : CyroRelWindow
    {
        #region DependencyProperties
        private readonly cyroRel.Configuration.WindowSettings _settings;

        public static readonly DependencyProperty ShowTimelineProperty = DependencyProperty.Register(nameof(ShowTimeline), typeof(bool), typeof(ReminderListWindow), new PropertyMetadata(true, ShowTimelineChanged));
        public bool ShowTimeline
        {
            get => (bool)GetValue(ShowTimelineProperty);
            set => SetValue(ShowTimelineProperty, value);
        }
        /// <summary>
        /// The callback is static and ignores d, so any instance changing the value overwrites the
        /// one shared setting; WPF calls it only when the value actually differs, for example when
        /// the constructor loads false over the default true.
        /// </summary>
        private static void ShowTimelineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SettingService.Instance.Settings.ShowTimeline = (bool)e.NewValue;
        }

        public static readonly DependencyProperty TimelineHeightProperty = DependencyProperty.Register(nameof(TimelineHeight), typeof(GridLength), typeof(ReminderListWindow), new PropertyMetadata(new GridLength(200), TimelineHeightChanged));
        public GridLength TimelineHeight
        {
            get => (GridLength)GetValue(TimelineHeightProperty);
            set => SetValue(TimelineHeightProperty, value);
        }
        /// <summary>
        /// Only the numeric Value is stored, so the GridLength unit is dropped; the constructor
        /// always rebuilds it as a pixel length.
        /// </summary>
        private static void TimelineHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SettingService.Instance.Settings.TimelineHeight = ((GridLength)e.NewValue).Value;
        }
        #endregion

        public ReminderListWindow(ItemURI filteredByItemURI = null)
        {
            InitializeComponent();

            this._settings = new cyroRel.Configuration.WindowSettings(this, this.GetType().Name, null);

            // Assigning these triggers the callbacks above only if the stored values differ from
            // the defaults, in which case the same values are written back.
            this.TimelineHeight = new GridLength(SettingService.Instance.Settings.TimelineHeight);
            this.ShowTimeline = SettingService.Instance.Settings.ShowTimeline;

            // A null filteredByItemURI passes null to the view model instead of throwing.
            ReminderListViewModel vm = new ReminderListViewModel(filteredByItemURI?.GetLinkedItemUri(), this);
            vm.FilterAddRequired += vm_FilterAddRequired;
            // Reuses the filter-changed handler with null arguments, which it does not read, so
            // the view model receives the records currently passing the grid filters.
            vm.SetTimelineSourceRequired += delegate { FollowUpGrid_RecordFilterChanged(this, null); };

            DataContext = vm;

            // A close delegate already supplied by the view model is kept; otherwise closing
            // simply closes this window.
            if (vm.CloseWindow == null)
            {
                vm.CloseWindow = delegate { this.Close(); };
            }

            //ensure record is selected when activated so its item can be found and sorted
            FollowUpGrid.RecordActivated += FollowUpGrid_RecordActivated;
        }

        void FollowUpGrid_RecordActivated(object sender, RecordActivatedEventArgs e)
        {
            e.Record.IsSelected = true;
        }

        void vm_FilterAddRequired(RecordFilter filter)
        {
            // Runs the grid changes through Helper.CurrentDispatcher; Invoke blocks the caller
            // until they finish.
            Helper.CurrentDispatcher.Invoke(delegate
            {
                // Any existing filters on the first field layout are discarded, so only the
                // requested filter applies.
                FollowUpGrid.FieldLayouts[0].RecordFilters.Clear();
                FollowUpGrid.FieldLayouts[0].RecordFilters.Add(filter);

                // When filtering is off, MenuItem_Filter only switches it on without clearing
                // customizations, so the filter just added survives.
                if (!FollowUpGrid.FieldSettings.AllowRecordFiltering.Value)
                {
                    MenuItem_Filter(this, new RoutedEventArgs());
                }
            });
        }

        private void MenuItem_GroupBy(object sender, RoutedEventArgs e)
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
                // Turning group-by off also resets sorting, since both belong to the same
                // customization type.
                FollowUpGrid.ClearCustomizations(CustomizationType.GroupingAndSorting);
            }
        }

        private void MenuItem_Filter(object sender, RoutedEventArgs e)
        {
            if (FollowUpGrid.FieldSettings.AllowRecordFiltering.Value)
            {
                FollowUpGrid.FieldSettings.AllowRecordFiltering = false;
                // Clearing the record filters when filtering is disabled lets every record show
                // again.
                FollowUpGrid.ClearCustomizations(CustomizationType.RecordFilters);
            }
            else
            {
                FollowUpGrid.FieldSettings.AllowRecordFiltering = true;
            }
        }

        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //activate when opened
            Activate();
        }

        private void FollowUpGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The cast yields null when the active item is not a reminder, and then nothing is
            // opened.
            ReminderListItemViewModel activeDataItem = FollowUpGrid.ActiveDataItem as ReminderListItemViewModel;

            if (activeDataItem != null)
            {
                var vm = DataContext as ReminderListViewModel;
                vm?.ShowDetails(activeDataItem);
            }
        }

        private void FollowUpGrid_RecordFilterChanged(object sender, RecordFilterChangedEventArgs e)
        {
            // Cast throws if any filtered-in data item is not a ReminderListItemViewModel.
            var items = FollowUpGrid.RecordManager.GetFilteredInDataRecords().Select(dr => dr.DataItem).Cast<ReminderListItemViewModel>().ToList();

            if (items != null)
            {
                var vm = DataContext as ReminderListViewModel;
                if (vm != null)
                {
                    vm.SetVisibleReminders(items);
                }
            }
        }

        private void FollowUpGrid_RecordFilterDropDownPopulating(object sender, RecordFilterDropDownPopulatingEventArgs e)
        {
            // Only the Breadcrumb column gets custom entries; other fields keep the grid's default
            // dropdown.
            if (e.Field.Name != nameof(ReminderListItemViewModel.Breadcrumb))
                return;

            // Exclude unique values as they would always result with no results when the
            // top and bottom records belong to different types.
            e.IncludeUniqueValues = false;

            // Expressions are extracted from all source items, not just those currently filtered
            // in.
            List<BreadcrumbExpressionExtractor.BreadcrumbExpression> breadcrumbExpressions = BreadcrumbExpressionExtractor
                .Extract(e.RecordManager.SourceItems.OfType<ReminderListItemViewModel>().Select(o => o.Breadcrumb).ToList());
            // Prefix entries come first and match with StartsWith, shortest display text first.
            foreach (BreadcrumbExpressionExtractor.BreadcrumbExpression expression in breadcrumbExpressions.Where(x => x.Type == BreadcrumbExpressionExtractor.BreadcrumbExpressionType.Expression).OrderBy(x => x.DisplayText.Length))
            {
                ComparisonCondition c = new ComparisonCondition(ComparisonOperator.StartsWith, expression.BreadcrumbPart);
                e.DropDownItems.Add(new FilterDropDownItem(c, expression.DisplayText) { });
            }
            // Exact entries follow the prefix entries and match the whole breadcrumb part with
            // Equals.
            foreach (BreadcrumbExpressionExtractor.BreadcrumbExpression expression in breadcrumbExpressions.Where(x => x.Type == BreadcrumbExpressionExtractor.BreadcrumbExpressionType.Exact).OrderBy(x => x.DisplayText.Length))
            {
                ComparisonCondition c = new ComparisonCondition(ComparisonOperator.Equals, expression.BreadcrumbPart);
                e.DropDownItems.Add(new FilterDropDownItem(c, expression.DisplayText) { });
            }
        }
    }
}
