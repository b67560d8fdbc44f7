/*
 * A grid column with a Visible property. Changing Visible re-runs the coercion of Width and
 * MinWidth; both coerce to zero while the column is hidden and pass the requested value through
 * otherwise. Because coercion leaves the base value alone, showing the column again restores its
 * previous width.
 */
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls
{
  public class ColumnDefinitionExtended : System.Windows.Controls.ColumnDefinition
  {
    static ColumnDefinitionExtended()
    {

      VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(ColumnDefinitionExtended), new PropertyMetadata(true, OnVisibleChanged));

      // Changes the default width for this type to one star and adds the width coercion.
      WidthProperty.OverrideMetadata(typeof(ColumnDefinitionExtended), new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), null, CoerceWidth));
      MinWidthProperty.OverrideMetadata(typeof(ColumnDefinitionExtended), new FrameworkPropertyMetadata(0.0, null, CoerceMinWidth));
    }

    public bool Visible
    {
      get { return (bool)GetValue(VisibleProperty); }
      set { SetValue(VisibleProperty, value); }
    }
    public static DependencyProperty VisibleProperty;


    /// <summary>
    /// Static accessor pair for setting and reading Visible on any DependencyObject.
    /// </summary>
    public static void SetVisible(DependencyObject obj, bool nVisible)
    {
      obj.SetValue(ColumnDefinitionExtended.VisibleProperty, nVisible);
    }

    public static bool GetVisible(DependencyObject obj)
    {
      return (bool)obj.GetValue(ColumnDefinitionExtended.VisibleProperty);
    }

    private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      // CoerceValue re-applies coercion to the stored base value: a 2* column becomes 0 when
      // hidden and 2* again when shown.
      obj.CoerceValue(WidthProperty);
      obj.CoerceValue(MinWidthProperty);
    }

    private static object CoerceWidth(DependencyObject obj, object nValue)
    {
      var cde = (ColumnDefinitionExtended)obj;

      // A hidden column is forced to a pixel width of 0, whatever width was requested.
      if (!cde.Visible)
        return new GridLength(0);

      return nValue;
    }

    private static object CoerceMinWidth(DependencyObject obj, object nValue)
    {
      var cde = (ColumnDefinitionExtended)obj;

      if (!cde.Visible)
        return 0.0;

      return nValue;
    }
  }
}
