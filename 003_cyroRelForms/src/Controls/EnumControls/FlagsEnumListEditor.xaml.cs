/*
 * Shows a FlagsModel's flags as a selectable list and writes the user's choices back into it.
 * Setting FlagWithMask moves the PropertyChanged subscription from the old model to the new one
 * and rebuilds the list through the builder. Any change to an item sets the model's Flags from the
 * builder's BuildFlags.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.EnumControls
{
  public partial class FlagsEnumListEditor : UserControl
  {
    public static readonly DependencyProperty FlagWithMaskProperty = DependencyProperty.Register("FlagWithMask", typeof(FlagsModel), typeof(FlagsEnumListEditor), new FrameworkPropertyMetadata(null));

    public FlagsModel FlagWithMask
    {
      get
      {
        return GetValue(FlagWithMaskProperty) as FlagsModel;
      }
      set
      {
        SetValue(FlagWithMaskProperty, value);
      }
    }

    /// <summary>
    /// Built with no strategies, so the ElementVisibility and DocumentVisibility defaults apply. It
    /// holds the current Items and BuildFlags between rebuilds.
    /// </summary>
    private readonly IFlagsViewItemSourceBuilder _builder = new FlagsViewItemSourceBuilder(null);

    public FlagsEnumListEditor()
    {
      InitializeComponent();
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      if (e.Property.Name == FlagWithMaskProperty.Name)
      {
        var oldProp = e.OldValue as FlagsModel;
        var newProp = e.NewValue as FlagsModel;
        if (oldProp != null)
        {
          oldProp.PropertyChanged -= flagWithMask_PropertyChanged;
        }
        if (newProp != null)
        {
          newProp.PropertyChanged += flagWithMask_PropertyChanged;
        }
        // This also runs when the new value is null. The builder then yields no items and a
        // BuildFlags that returns null.
        updateItemsSource(newProp);
      }
      base.OnPropertyChanged(e);
    }

    private void flagWithMask_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      updateItemsSource(FlagWithMask);
    }

    private void updateItemsSource(FlagsModel newFlagWithMask)
    {
      // The old items are captured before BuildItemsSource replaces Items. They are unhooked only
      // after the new items are hooked and shown, so later edits to discarded items no longer
      // write back.
      var oldItems = _builder.Items;
      _builder.BuildItemsSource(newFlagWithMask);
      foreach (var naviMapGroup in _builder.Items)
      {
        naviMapGroup.PropertyChanged += Item_PropertyChanged;
      }
      
      listView.ItemsSource = _builder.Items;

      if (oldItems != null)
      {
        foreach (var naviMapGroup in oldItems)
        {
          naviMapGroup.PropertyChanged -= Item_PropertyChanged;
        }
      }
    }

    private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var flagWithMask = FlagWithMask;
      if (flagWithMask != null)
      {
        flagWithMask.Flags = _builder.BuildFlags();
      }
    }
  }
}
