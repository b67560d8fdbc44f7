/*
 * Grid column definition with a Visible property that collapses the column. When Visible is false,
 * the Width and MinWidth coerce callbacks force both to zero, and the set values come back once
 * Visible turns true. Changing Visible re-runs both coercions, so the layout follows at once.
 */
using System.Windows;

namespace cyroRel.Utils.WPF
{
    public class ColumnDefinitionExtended : System.Windows.Controls.ColumnDefinition
    {
        #region Properties
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(
            "Visible", 
            typeof(bool), 
            typeof(ColumnDefinitionExtended), 
            new PropertyMetadata(true, new PropertyChangedCallback(OnVisibleChanged)));

        static ColumnDefinitionExtended()
        {
            // Width defaults to 1* for this type, and coercion is hooked in so Visible can
            // override whatever width is set.
            WidthProperty.OverrideMetadata(
                typeof(ColumnDefinitionExtended), 
                new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), null, new CoerceValueCallback(CoerceWidth)));

            MinWidthProperty.OverrideMetadata(
                typeof(ColumnDefinitionExtended), 
                new FrameworkPropertyMetadata(0.0, null, new CoerceValueCallback(CoerceMinWidth)));
        }

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        public static void SetVisible(DependencyObject o, bool nVisible)
        {
            o.SetValue(VisibleProperty, nVisible);
        }

        public static bool GetVisible(DependencyObject o)
        {
            return (bool)o.GetValue(VisibleProperty);
        }

        /// <summary>
        /// Coercion only runs when a value changes or is asked for, so toggling Visible must
        /// request it explicitly; without this, a column would stay hidden or shown until its width
        /// changed.
        /// </summary>
        private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            obj.CoerceValue(WidthProperty);
            obj.CoerceValue(MinWidthProperty);
        }

        /// <summary>
        /// Returns a width of 0 while hidden while the set base value is kept, so a 2* column that
        /// is hidden and shown again is 2* again.
        /// </summary>
        private static object CoerceWidth(DependencyObject obj, object nValue)
        {
            if(!((ColumnDefinitionExtended)obj).Visible)
                return new GridLength(0);
            return nValue;
        }

        private static object CoerceMinWidth(DependencyObject obj, object nValue)
        {
            if(!((ColumnDefinitionExtended)obj).Visible)
                return 0.0;
            return nValue;
        }
        #endregion
    }
}
