using System.Windows;

namespace cyroRel.Forms.Controls
{
  /// <summary>
  /// A grid row that can be hidden through Visible (the row counterpart of ColumnDefinitionExtended,
  /// used by AssignmentWindow and ReminderListWindow). While hidden, Height and MinHeight are
  /// coerced to 0, and the set values return once it is visible again.
  /// </summary>
  public class RowDefinitionExtended : System.Windows.Controls.RowDefinition
  {
    static RowDefinitionExtended()
    {
      VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(RowDefinitionExtended), new PropertyMetadata(true, OnVisibleChanged));
      HeightProperty.OverrideMetadata(typeof(RowDefinitionExtended), new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), null, CoerceHeight));
      MinHeightProperty.OverrideMetadata(typeof(RowDefinitionExtended), new FrameworkPropertyMetadata(0.0, null, CoerceMinHeight));
    }

    public bool Visible
    {
      get { return (bool)GetValue(VisibleProperty); }
      set { SetValue(VisibleProperty, value); }
    }
    public static DependencyProperty VisibleProperty;

    public static void SetVisible(DependencyObject obj, bool nVisible) => obj.SetValue(VisibleProperty, nVisible);

    public static bool GetVisible(DependencyObject obj) => (bool)obj.GetValue(VisibleProperty);

    private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      obj.CoerceValue(HeightProperty);
      obj.CoerceValue(MinHeightProperty);
    }

    private static object CoerceHeight(DependencyObject obj, object nValue) => ((RowDefinitionExtended)obj).Visible ? nValue : new GridLength(0);

    private static object CoerceMinHeight(DependencyObject obj, object nValue) => ((RowDefinitionExtended)obj).Visible ? nValue : 0.0;
  }
}
