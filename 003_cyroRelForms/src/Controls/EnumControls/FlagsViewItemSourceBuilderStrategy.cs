using System;
using System.Collections.Generic;
using System.Linq;
using Nornenia.Unify.Common;
using cyroRel.Forms.Resources;


namespace cyroRel.Forms.Controls.EnumControls
{
  /// <summary>
  /// A strategy to used by <seealso cref="FlagsViewItemSourceBuilder"/>.
  /// </summary>
  public abstract class FlagsViewItemSourceBuilderStrategy
  {
    /// <summary>
    /// The <c>enum Flag</c> type that this strategy can translate
    /// </summary>
    public abstract Type EnumType { get; }

    /// <summary>
    /// Holds the EnumLocalizer used when calling GetItems
    /// </summary>
    public IEnumLocalizer EnumLocalizer { get; private set; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="enumLocalizer"></param>
    protected FlagsViewItemSourceBuilderStrategy(IEnumLocalizer enumLocalizer)
    {
      EnumLocalizer = enumLocalizer;
    }

    /// <summary>
    /// <para>Gets the all enum flag bits with a single bit set.</para>
    /// 
    /// <para>E.g. ElementVisibility.Trace | ElementVisibility.Window == (ElementVisibility.Normal) however ElementVisibility.Trace, ElementVisibility.Normal, ElementVisibility.Window is only returned.</para>
    /// </summary>
    /// <param name="mask"></param>
    /// <returns>All <see cref="FlagsModel.EnumType"/> in the <paramref name="mask"/> (if not null).
    /// However, all values with any bits used is filtered out</returns>
    protected virtual IEnumerable<Enum> getAllValuesInMask(Enum mask)
    {
      // Composite members such as those combining several bits are dropped, so each item maps to
      // exactly one bit.
      var valuesWithSingleBitSet = Enum.GetValues(EnumType).Cast<Enum>().Where(a => a.HasSingleBitSet());
      // A null mask offers every single-bit member of the type.
      return mask == null ? valuesWithSingleBitSet : valuesWithSingleBitSet.Where(a => a.IsInMask(mask));
    }

    /// <summary>
    /// Calls the GetClearedValue in the strategy
    /// </summary>
    /// <param name="value"></param>
    /// <returns>The same type as the <see cref="FlagsModel.EnumType"/> of the current Strategy but boxed to <seealso cref="Enum"/> for ease of type handling</returns>
    public abstract Enum GetClearedValue(FlagsModel value);

    /// <summary>
    /// Calls the GetCheckedValue in the strategy
    /// </summary>
    /// <param name="value"></param>
    /// <returns>The same type as the <see cref="FlagsModel.EnumType"/> of the current Strategy but boxed to <seealso cref="Enum"/> for ease of type handling</returns>
    public abstract Enum GetCheckedValue(FlagsModel value);

    /// <summary>
    /// Creates <seealso cref="FlagsViewModelBase"/> classes containing all enum in this strategies EnumType.
    /// </summary>
    /// <param name="value"></param>
    /// <returns>Only enums in <see cref="FlagsModel.Mask"/> are returned. If mask is null all in the EnumType is returned.</returns>
    public IEnumerable<FlagsViewModelBase> GetItems(FlagsModel value)
    {
      foreach (var enumValue in getAllValuesInMask(value.Mask))
      {
        // An item starts selected when its bit is set in the current Flags, not in OriginalFlags.
        yield return createItem(enumValue, EnumLocalizer.GetLocalizedName(enumValue), enumValue.IsInMask(value.Flags));
      }
    }

    /// <summary>
    /// Creates an enum specific <seealso cref="FlagsViewModelBase"/> used for viewing and editing
    /// </summary>
    /// <param name="enumValue"></param>
    /// <param name="name"></param>
    /// <param name="isSelected"></param>
    /// <returns></returns>
    protected abstract FlagsViewModelBase createItem(Enum enumValue, string name, bool isSelected);

    /// <summary>
    /// Builds a <c>enum Flags</c> from the <paramref name="items"/> in the UI and the <paramref name="originalValue"/> specified (from server or another software).
    /// </summary>
    /// <param name="items"></param>
    /// <param name="originalValue"></param>
    /// <returns></returns>
    public abstract Enum BuildFlags(IEnumerable<FlagsViewModelBase> items, FlagsModel originalValue);
  }
}
