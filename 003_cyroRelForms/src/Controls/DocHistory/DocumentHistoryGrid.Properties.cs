/*
 * Dependency properties on the history grid control pass each new value straight to the inner
 * Infragistics documentGrid through their change callbacks, so bindings set on the control reach
 * the grid. WPF runs a change callback only when the value changes. The defaults (null and false)
 * are therefore never pushed at construction, and the grid keeps its own settings until a
 * different value is set.
 */
using System.Collections;
using System.Windows;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter;

namespace cyroRel.Forms.Controls.DocHistory
{
    public partial class DocumentHistoryGrid
    {
        public static readonly DependencyProperty BackColorProperty = DependencyProperty.Register(
            nameof(BackColor), typeof(Brush), typeof(DocumentHistoryGrid),
            new PropertyMetadata(null, (d, e) => ((DocumentHistoryGrid)d).documentGrid.Background = (Brush)e.NewValue));

        public static readonly DependencyProperty FilteringProperty = DependencyProperty.Register(
            nameof(Filtering), typeof(bool), typeof(DocumentHistoryGrid),
            new PropertyMetadata(false, (d, e) => ((DocumentHistoryGrid)d).documentGrid.FieldSettings.AllowRecordFiltering = (bool)e.NewValue));

        /// <summary>
        /// One flag drives two grid settings. True allows group-by and shows the group-by area
        /// above the data; false turns group-by off and sets the area location to None.
        /// </summary>
        public static readonly DependencyProperty GroupingProperty = DependencyProperty.Register(
            nameof(Grouping), typeof(bool), typeof(DocumentHistoryGrid),
            new PropertyMetadata(false, (d, e) =>
            {
                var grid = ((DocumentHistoryGrid)d).documentGrid;
                bool grouping = (bool)e.NewValue;
                grid.FieldSettings.AllowGroupBy = grouping;
                grid.GroupByAreaLocation = grouping ? GroupByAreaLocation.AboveDataArea : GroupByAreaLocation.None;
            }));

        /// <summary>
        /// The grid's DataSource receives the new enumerable as it is, so replacing ItemsSource
        /// replaces the rows the grid shows.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(DocumentHistoryGrid),
            new PropertyMetadata(null, (d, e) => ((DocumentHistoryGrid)d).documentGrid.DataSource = (IEnumerable)e.NewValue));

        /// <summary>Background of the grid.</summary>
        public Brush BackColor { get => (Brush)GetValue(BackColorProperty); set => SetValue(BackColorProperty, value); }

        /// <summary>Record filtering offered in the grid.</summary>
        public bool Filtering { get => (bool)GetValue(FilteringProperty); set => SetValue(FilteringProperty, value); }

        /// <summary>Group-by offered (the group-by area above the data) or not.</summary>
        public bool Grouping { get => (bool)GetValue(GroupingProperty); set => SetValue(GroupingProperty, value); }

        /// <summary>The history rows the grid shows.</summary>
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    }
}
