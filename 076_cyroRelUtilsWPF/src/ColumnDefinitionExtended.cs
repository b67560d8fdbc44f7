/*
 * Lets a grid column be hidden by binding a bool: Width and MinWidth get coercion callbacks that
 * force them to zero while Visible is false and pass the set value through otherwise. A change of
 * Visible re-runs both coercions, so the column's own Width and MinWidth values come back when it
 * is shown again.
 */
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Utils.WPF
{
    /// <summary>
    /// An Extended <see cref="ColumnDefinition"/>  to hide the column completely in a grid.
    /// </summary>
    /// <example>
    ///    &lt;m:ColumnDefinitionExtended Visible="{Binding Path=LogVisibity}" /&gt;>
    /// </example>
    public class ColumnDefinitionExtended : ColumnDefinition
    {
        static ColumnDefinitionExtended()
        {
            // Overriding the metadata keeps the usual defaults (one star width, zero minimum) but
            // adds the coercion, which applies only to instances of this class.
            WidthProperty.OverrideMetadata(typeof(ColumnDefinitionExtended), new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), null, CoerceWidth));
            MinWidthProperty.OverrideMetadata(typeof(ColumnDefinitionExtended), new FrameworkPropertyMetadata((double)0, null, CoerceMinWidth));
        }

        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(ColumnDefinitionExtended), new PropertyMetadata(true, OnVisibleChanged));
        public bool Visible
        {
            get
            {
                return (bool)this.GetValue(VisibleProperty);
            }
            set
            {
                this.SetValue(VisibleProperty, value);
            }
        }

        public static void SetVisible(DependencyObject obj, bool nVisible)
        {
            obj.SetValue(VisibleProperty, nVisible);
        }

        public static bool GetVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(VisibleProperty);
        }

        private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Re-coercing is needed because coercion otherwise only runs when Width or MinWidth
            // itself changes; both are redone so a MinWidth cannot hold open a column whose Width
            // is zero.
            obj.CoerceValue(WidthProperty);
            obj.CoerceValue(MinWidthProperty);
        }

        private static object CoerceWidth(DependencyObject obj, object nValue)
        {
            if (!((ColumnDefinitionExtended)obj).Visible)
            {
                return new GridLength(0);
            }
            else
            {
                return nValue;
            }
        }

        private static object CoerceMinWidth(DependencyObject obj, object nValue)
        {
            if (!((ColumnDefinitionExtended)obj).Visible)
            {
                return (double)0;
            }
            else
            {
                return nValue;
            }
        }
    }
}
