/*
 * Stacks its visible children along one axis, horizontal by default, with a fixed gap between
 * neighbours. MeasureOverride adds up the children's lengths plus the gaps and takes the largest
 * cross size, and ArrangeOverride lays the children out in the same order. Collapsed children are
 * skipped in both passes, so they take no space and add no gap.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Search
{
  /// <summary>
  /// Items panel of the search form's token list (SearchFormControl.xaml: ItemGap, Orientation):
  /// stacks the tokens in one direction with ItemGap between neighbours.
  /// </summary>
  public class TokenItemPanel : Panel
  {
    public static readonly DependencyProperty ItemGapProperty = DependencyProperty.Register(
      nameof(ItemGap), typeof(double), typeof(TokenItemPanel),
      new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

    /// <summary>
    /// Shares StackPanel's Orientation property, so the same XAML attribute works here.
    /// </summary>
    public static readonly DependencyProperty OrientationProperty = StackPanel.OrientationProperty.AddOwner(
      typeof(TokenItemPanel), new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure));

    public double ItemGap
    {
      get => (double)GetValue(ItemGapProperty);
      set => SetValue(ItemGapProperty, value);
    }

    public Orientation Orientation
    {
      get => (Orientation)GetValue(OrientationProperty);
      set => SetValue(OrientationProperty, value);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
      bool vertical = Orientation == Orientation.Vertical;
      // Children may grow without limit along the stacking axis, and the cross axis is limited by
      // the space the panel gets.
      var childAvailable = vertical ? new Size(availableSize.Width, double.PositiveInfinity) : new Size(double.PositiveInfinity, availableSize.Height);
      double along = 0, across = 0;
      int visible = 0;
      foreach (UIElement child in InternalChildren)
      {
        if (child == null || child.Visibility == Visibility.Collapsed)
          continue;
        child.Measure(childAvailable);
        var d = child.DesiredSize;
        along += vertical ? d.Height : d.Width;
        across = Math.Max(across, vertical ? d.Width : d.Height);
        visible++;
      }
      // Gaps go only between neighbours: widths 40, 50 and 30 with ItemGap 4 give 120 + 8 = 128.
      if (visible > 1)
        along += ItemGap * (visible - 1);
      return vertical ? new Size(across, along) : new Size(along, across);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
      bool vertical = Orientation == Orientation.Vertical;
      double offset = 0;
      foreach (UIElement child in InternalChildren)
      {
        if (child == null || child.Visibility == Visibility.Collapsed)
          continue;
        var d = child.DesiredSize;
        if (vertical)
        {
          // Each child gets its desired length and the full cross size of the panel.
          child.Arrange(new Rect(0, offset, finalSize.Width, d.Height));
          offset += d.Height + ItemGap;
        }
        else
        {
          child.Arrange(new Rect(offset, 0, d.Width, finalSize.Height));
          offset += d.Width + ItemGap;
        }
      }
      return finalSize;
    }
  }
}
