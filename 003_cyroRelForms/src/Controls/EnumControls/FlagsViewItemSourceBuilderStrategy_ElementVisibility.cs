/*
 * Maps ElementVisibility flags to list items, one for each single-bit value in the mask. Bits of
 * OriginalFlags outside the mask pass unchanged into the cleared, checked and built values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornenia.Unify.Common;
using cyroRel.Forms.Resources;

namespace cyroRel.Forms.Controls.EnumControls
{
  public class FlagsViewItemSourceBuilderStrategy_ElementVisibility : FlagsViewItemSourceBuilderStrategy
  {
    public FlagsViewItemSourceBuilderStrategy_ElementVisibility(IEnumLocalizer enumLocalizer) : base(enumLocalizer)
    {
    }

    public override Type EnumType
    {
      get { return typeof(ElementVisibility); }
    }

    public override Enum GetClearedValue(FlagsModel value)
    {
      // The builder reports IsChecked as false when Flags equals exactly these outside bits.
      return getOutOfBoundFlags(value);
    }

    public override Enum GetCheckedValue(FlagsModel value)
    {
      // Combines all single-bit mask values with OR, starting from 0. With values 2 and 8 the
      // result is 10. Flags equal to 10 plus the outside bits makes IsChecked true.
      var checkedValue = getAllValuesInMask(value.Mask).Select(Convert.ToInt32)
                                                       .Aggregate(0, (x, y) => x | y);

      return (ElementVisibility)checkedValue | getOutOfBoundFlags(value);
    }

    protected override FlagsViewModelBase createItem(Enum enumValue, string name, bool isSelected)
    {
      return new FlagsViewModel<ElementVisibility>((ElementVisibility)enumValue, name, isSelected);
    }

    public override Enum BuildFlags(IEnumerable<FlagsViewModelBase> items, FlagsModel originalValue)
    {
      var localItems = items ?? new FlagsViewModelBase[0];
      // Built from the selected items only, so an unselected item's bit is dropped even if Flags
      // had it.
      return localItems.Cast<FlagsViewModel<ElementVisibility>>()
                       .Where(a => a.IsSelected)
                       .Select(a => a.Value)
                       .Aggregate((ElementVisibility)0, (x, y) => x | y) | getOutOfBoundFlags(originalValue);
    }

    private ElementVisibility getOutOfBoundFlags(FlagsModel value)
    {
      return (ElementVisibility)value.OriginalFlags.GetOutOfBound(value.Mask);
    }
  }
}
