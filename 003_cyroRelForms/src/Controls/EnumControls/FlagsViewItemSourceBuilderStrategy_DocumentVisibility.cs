/*
 * Maps DocumentVisibility flags to list items, one for each single-bit value inside the mask. Bits
 * of OriginalFlags that lie outside the mask are kept in every value this strategy builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornenia.Unify.Common;
using cyroRel.Forms.Resources;

namespace cyroRel.Forms.Controls.EnumControls
{
  public class FlagsViewItemSourceBuilderStrategy_DocumentVisibility : FlagsViewItemSourceBuilderStrategy
  {
    public FlagsViewItemSourceBuilderStrategy_DocumentVisibility(IEnumLocalizer enumLocalizer) : base(enumLocalizer)
    {
    }

    public override Type EnumType
    {
      get { return typeof(DocumentVisibility); }
    }

    public override Enum GetClearedValue(FlagsModel value)
    {
      return getOutOfBoundFlags(value);
    }

    public override Enum GetCheckedValue(FlagsModel value)
    {
      // ORs every single-bit value in the mask, starting from 0. For example, values 1 and 4 give
      // 5. An empty mask gives only the outside bits.
      var checkedValue = getAllValuesInMask(value.Mask).Select(Convert.ToInt32)
                                                       .Aggregate(0, (x, y) => x | y);

      return (DocumentVisibility)checkedValue | getOutOfBoundFlags(value);
    }

    protected override FlagsViewModelBase createItem(Enum enumValue, string name, bool isSelected)
    {
      return new FlagsViewModel<DocumentVisibility>((DocumentVisibility)enumValue, name, isSelected);
    }

    public override Enum BuildFlags(IEnumerable<FlagsViewModelBase> items, FlagsModel originalValue)
    {
      var localItems = items ?? new FlagsViewModelBase[0];
      // Null items count as an empty list, so the result is only the outside bits. An item of any
      // other type makes Cast throw InvalidCastException.
      return localItems.Cast<FlagsViewModel<DocumentVisibility>>()
                       .Where(a => a.IsSelected)
                       .Select(a => a.Value)
                       .Aggregate((DocumentVisibility)0, (x, y) => x | y) | getOutOfBoundFlags(originalValue);
    }

    private DocumentVisibility getOutOfBoundFlags(FlagsModel value)
    {
      // Reads OriginalFlags, not the edited Flags, so later edits never change these outside bits.
      return (DocumentVisibility)value.OriginalFlags.GetOutOfBound(value.Mask);
    }
  }
}
