using cyroRel.Common.WPF;
using cyroRel.Forms.Services;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;

namespace cyroRel.Forms.Controls.WorkflowList
{
    /// <summary>
    /// Interaction logic for WorkflowListWindow.xaml
    /// </summary>
    public partial class WorkflowListWindow : CyroRelWindow
    {
        public WorkflowListWindow(ItemURI filteredByItemURI = null)
        {
            InitializeComponent();
            // The view model raises FilterAddRequired when a cell's value should become the only
            // record filter.
            var wfListVM = new WorkflowListViewModel(filteredByItemURI);
            wfListVM.FilterAddRequired += vm_FilterAddRequired;
            DataContext = wfListVM;

            // Only installs a close callback when the view model has none, so one supplied by the
            // view model is kept.
            if (wfListVM.CloseWindow == null)
                wfListVM.CloseWindow = () => { Close(); };

            FollowUpGrid.RecordActivated += FollowUpGrid_RecordActivated;
        }

        /// <summary>
        /// Filter the DataPresenter based on column and unique value of cell double clicked on 
        /// the DataGrid. This is called by the view model through an event handler
        /// </summary>
        /// <param name="filter">Record filter which includes column name and unique cell value of cell double clicked on</param>
        private void vm_FilterAddRequired(RecordFilter filter)
        {
            // The event may come from a non-UI thread; the grid must be touched on the dispatcher.
            Helper.CurrentDispatcher.Invoke(
                delegate
                {         
                    // Clearing first keeps exactly one active filter; only the first field layout
                    // is filtered.
                    FollowUpGrid.FieldLayouts[0].RecordFilters.Clear();
                    FollowUpGrid.FieldLayouts[0].RecordFilters.Add(filter);
                    // If filtering is off, the filter UI is switched on so the applied filter can
                    // be seen and removed.
                    if (FollowUpGrid.FieldSettings.AllowRecordFiltering.Value == false)
                    {
                        MenuItem_Filter(this, new RoutedEventArgs());
                    }
                }
            );
        }

        private void FollowUpGrid_RecordActivated(object sender, RecordActivatedEventArgs e)
        {
            // Selecting on activation keeps the selection in step with the active record, e.g.
            // after keyboard navigation.
            e.Record.IsSelected = true;
        }

        /// <summary>
        /// Enable grouping by the column selected. E.g. if subject is clicked, the DataPresenter will
        /// group the data by subject
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_GroupBy(object sender, RoutedEventArgs e)
        {
            // Toggles grouping: showing the group-by area and allowing grouping go together.
            if (FollowUpGrid.GroupByAreaLocation == GroupByAreaLocation.None)
            {
                FollowUpGrid.GroupByAreaLocation = GroupByAreaLocation.Top;
                FollowUpGrid.FieldSettings.AllowGroupBy = true;
            }
            else
            {
                FollowUpGrid.GroupByAreaLocation = GroupByAreaLocation.None;
                FollowUpGrid.FieldSettings.AllowGroupBy = false;
                // Turning grouping off also drops existing groupings, otherwise records would stay
                // grouped with no area to undo it.
                FollowUpGrid.ClearCustomizations(CustomizationType.GroupBy);
            }
        }

        /// <summary>
        /// Enable filtering only on the column selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Filter(object sender, RoutedEventArgs e)
        {
            // Turning filtering off clears existing filters so no hidden filter keeps records out
            // of view.
            if (FollowUpGrid.FieldSettings.AllowRecordFiltering.Value == true)
            {
                FollowUpGrid.FieldSettings.AllowRecordFiltering = false;
                FollowUpGrid.ClearCustomizations(CustomizationType.RecordFilter);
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

        private void FollowUpGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void FollowUpGrid_RecordFilterChanged(object sender
            , RecordFilterChangedEventArgs e)
        {
            // The result is built and then discarded; this handler changes nothing.
            FollowUpGrid.RecordManager.GetFilteredInDataRecords()
                .Select(dr => dr.DataItem).Cast<WorkflowListItemViewModel>().ToList();
        }

        /// <summary>
        /// Preventing checkbox from being leftover when filtering
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FollowUpGrid_RecordFilterDropDownPopulating(object sender
            , RecordFilterDropDownPopulatingEventArgs e)
        {
            // Only the Breadcrumb column is affected; other columns keep their unique-value lists.
            if (e.Field.Name != "Breadcrumb")
                return;

            // Leaving out unique values avoids leftover checkboxes in this column's filter
            // drop-down.
            e.IncludeUniqueValues = false;
        }
    }
}
