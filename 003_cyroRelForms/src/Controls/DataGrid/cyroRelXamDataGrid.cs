/*
 * Extends XamDataGrid with two bool dependency properties, Filtering and Grouping, that turn
 * record filtering and the group-by area on or off. Turning either one off also clears the
 * matching customizations. LoadCustomizations applies a saved customization string and then sets
 * both switches from the loaded state of the first field layout. Because WPF runs a change
 * callback only when the value really changes, a switch that flips to false at that point clears
 * the customizations that were just loaded.
 */
using Infragistics.Windows.DataPresenter;
using Serilog;
using System;
using System.Linq;
using System.Windows;

namespace cyroRel.Forms.Controls.DataGrid
{
    public class cyroRelXamDataGrid : XamDataGrid
    {
        private static readonly ILogger _log = Log.ForContext<cyroRelXamDataGrid>();

        #region Filtering DependencyProperty 

        public static readonly DependencyProperty FilteringProperty =
            DependencyProperty.Register("Filtering", typeof(bool), typeof(cyroRelXamDataGrid), new PropertyMetadata(false, filterPropertyChanged));
        public bool Filtering
        {
            get { return (bool)GetValue(FilteringProperty); }
            set { SetValue(FilteringProperty, value); }
        }
        private static void filterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool val = (bool)e.NewValue;
            // d is always an cyroRelXamDataGrid, because the property is registered on this type
            // only.
            var grid = d as cyroRelXamDataGrid;
            // Turning filtering off also removes any record filters already applied, not just the
            // filter UI.
            grid.FieldSettings.AllowRecordFiltering = val;
            if (!val)
            {
                grid.ClearCustomizations(CustomizationType.RecordFilters);
            }
        }

        #endregion
        #region Grouping DependencyProperty 

        public static readonly DependencyProperty GroupingProperty =
            DependencyProperty.Register("Grouping", typeof(bool), typeof(cyroRelXamDataGrid), new PropertyMetadata(false, groupingPropertyChanged));
        public bool Grouping
        {
            get { return (bool)GetValue(GroupingProperty); }
            set { SetValue(GroupingProperty, value); }
        }
        /// <summary>
        /// Grouping on shows the group-by area, already expanded, above the data. Grouping off
        /// hides the area and clears saved grouping and sorting customizations.
        /// </summary>
        private static void groupingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool val = (bool)e.NewValue;
            var grid = d as cyroRelXamDataGrid;
            grid.FieldSettings.AllowGroupBy = val;
            if (val)
            {
                grid.GroupByAreaLocation = GroupByAreaLocation.AboveDataArea;
                grid.GroupByArea.IsExpanded = true;
            }
            else
            {
                grid.GroupByAreaLocation = GroupByAreaLocation.None;
            }
            // Runs after the area is hidden, so switching grouping off drops saved groupings and
            // also saved sort orders.
            if (!val)
            {
                grid.ClearCustomizations(CustomizationType.GroupingAndSorting);
            }
        }
        
        #endregion

        public cyroRelXamDataGrid()
            : base()
        {
        }

        public void LoadCustomizations(string customizationString)
        {
            try
            {
                // Any failure is logged and swallowed, so the two switches below are still synced
                // from whatever layout state remains.
                base.LoadCustomizations(customizationString, out _, CustomizationType.None);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "cyroRelXamDataGrid.LoadCustomizations");
            }
            
            // With no field layouts there is nothing to inspect, and both switches keep their
            // current values.
            if (FieldLayouts.Count > 0)
            {
                Grouping = this.FieldLayouts[0].HasGroupBySortFields ? true : false;
                Filtering = this.HasActiveFilters ? true : false;
            }
        }

        public bool HasActiveFilters
        {
            get
            {
                if (FieldLayouts.Count > 0)
                {
                    // Only the first field layout is checked. A filter counts as active when it
                    // has at least one condition; with no layouts the result is false.
                    RecordFilter rf = this.FieldLayouts[0].RecordFilters.FirstOrDefault(x => x.Conditions.Count > 0);
                    return rf != null;
                }
                return false;
            }
        }
    }
}
