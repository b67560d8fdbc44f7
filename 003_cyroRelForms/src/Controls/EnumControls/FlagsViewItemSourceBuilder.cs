using System;
using System.Linq;
using cyroRel.Forms.Resources;

namespace cyroRel.Forms.Controls.EnumControls
{
  /// <summary>
  /// Translates a <see cref="FlagsModel"/> to a <see cref="FlagsViewModelCollection"/> that can shown to the user
  /// </summary>
  /// <remarks>When any new enum flag bits that can be user edited are added. 
  /// Create a new strategy and add it to constructor strategies parameter, say FlagsViewItemSourceBuilderStrategy_Xxx.</remarks>
  public class FlagsViewItemSourceBuilder : IFlagsViewItemSourceBuilder
  {
    /// <summary>
    /// The items used to create the UI.
    /// 
    /// <para>The <see cref="FlagsViewModelBase.Name"/> property shown in the UI.</para>
    /// <para>The <see cref="FlagsViewModelBase.IsSelected"/> property maps to the ItemsControl.IsSelected.</para>
    /// <para>The <see cref="FlagsViewModel{T}.Value"/> property is source from the <see cref="FlagsModel.Flags"/>'s enum type and used to
    /// alter the original value thru the <see cref="BuildFlags"/> function.</para>
    /// </summary>
    public FlagsViewModelCollection Items { get; private set; }

    /// <summary>
    /// Function that can be called from the UI Control to re-build the <see cref="FlagsModel.Flags"/> to match the 
    /// user state of the UI elements.
    /// </summary>
    public Func<Enum> BuildFlags { get; private set; }

    /// <summary>
    /// The ToolTip for the complete <seealso cref="FlagsViewItemSourceBuilder"/>
    /// </summary>
    public string ToolTip { get; private set; }

    /// <summary>
    /// Indicate the State of the UI and it match the content of the <see cref="Items"/> <see cref="FlagsViewModelBase.IsSelected"/>
    /// 
    /// <para>The UI can be presented in a Multi (indeterminate) and a single check state, see <see href="https://msdn.microsoft.com/en-us/library/cc711466.aspx"/>CheckBox design</para>
    /// <para>Value</para>
    /// <para>true, ItemsControl.IsSelected = true</para>
    /// <para>false or null, ItemsControl.IsSelected = false</para>
    /// <para>null, UI is i Multi (indeterminate) state</para>
    /// <para>false, UI is NOT Multi (indeterminate) state</para>
    /// </summary>
    public bool? IsChecked{ get; private set; }

    /// <summary>
    /// The value passed into the <c>enum Flag</c> used to indicate a checked state
    /// </summary>
    public Enum CheckedValue { get; private set; }

    /// <summary>
    /// The value passed into the <c>enum Flag</c> used to indicate a cleared state
    /// </summary>
    public Enum ClearedValue { get; private set; }

    /// <summary>
    /// Holds all strategies used
    /// </summary>
    public FlagsViewItemSourceBuilderStrategy[] Strategies { get; private set; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="strategies">Optional specific strategy if not using the default ones</param>
    /// <remarks>When any new enum flag bits that can be user edited are added. Either use the default strategies
    /// or create a new strategy and add it to constructor strategies parameter, say FlagsViewItemSourceBuilderStrategy_Xxx.
    /// </remarks>
    public FlagsViewItemSourceBuilder(FlagsViewItemSourceBuilderStrategy[] strategies = null)
    {
      Strategies = strategies ?? new FlagsViewItemSourceBuilderStrategy[]
                                 {
                                   new FlagsViewItemSourceBuilderStrategy_ElementVisibility(DefaultEnumLocalizer)
                                 , new FlagsViewItemSourceBuilderStrategy_DocumentVisibility(DefaultEnumLocalizer)
                                 };
    }

    /// <summary>
    /// The default enum localizer for the UI including the default strategies.
    /// </summary>
    /// <remarks>Create another static localizer for use if the default <see cref="EnumLocalizer"/> is not enough or a ILocalizer with another 
    /// order of checking for localization strings.</remarks>
    public static readonly IEnumLocalizer DefaultEnumLocalizer = new EnumLocalizer();

    /// <summary>
    /// Creates the content and settings for the UI base on the enum types. Changes are stored in <see cref="Items"/>. 
    /// The function <see cref="BuildFlags"/> took the changes to <see cref="Items"/> that translated into a new <see cref="FlagsModel.Flags"/>.
    /// 
    /// <para>The UI can also be bound to <see cref="ToolTip"/> and <see cref="IsChecked"/> that is generated.</para>
    /// </summary>
    /// <param name="value"></param>
    public void BuildItemsSource(FlagsModel value = null)
    {
      // The model guarantees Flags and Mask are non-null, so only a null model reaches this branch
      // in practice.
      if (value == null || (value.Flags == null && value.Mask == null))
      {
        // With no model, BuildFlags yields null and IsChecked is false rather than indeterminate.
        BuildFlags = () => null;
        Items = new FlagsViewModelCollection(new FlagsViewModelBase[]{});
        ToolTip = null;
        IsChecked = false;
      }
      else if (!buildEnumItemsSource(value))
      {
        // This throws when no strategy handles the enum type. It is only reached when a model is
        // given.
        throw new NotImplementedException(string.Format("{0}.BuildItemsSource can not used with enums of type: {1}", GetType().Name, (value.Flags ?? value.Mask).GetType().Name));
      }
    }

    private bool buildEnumItemsSource(FlagsModel value)
    {
      // The first strategy whose EnumType matches exactly is used, so the order of Strategies
      // decides which one wins for a type.
      foreach (var strategy in Strategies)
      {
        if (strategy.EnumType.Equals((value.Flags ?? value.Mask).GetType()))
        {
          ClearedValue = strategy.GetClearedValue(value);
          CheckedValue = strategy.GetCheckedValue(value);
          Items = new FlagsViewModelCollection(strategy.GetItems(value));
          // The lambda captures the Items collection and the model as they stand now. Building
          // again replaces both, so a BuildFlags taken earlier keeps using the old items.
          BuildFlags = () => strategy.BuildFlags(Items, value);

          // The tooltip lists only the selected names. When nothing is selected it is null, not an
          // empty string.
          var toolipValue = string.Join(", ", Items.Where(a => a.IsSelected).Select(a => a.Name));
          ToolTip = string.IsNullOrEmpty(toolipValue) ? null : toolipValue;

          // IsChecked compares the current Flags with the two extremes. Example: mask bits 1|2,
          // original out-of-mask bit 8. Flags 8 gives false, 11 gives true, and 9 gives null for
          // indeterminate.
          IsChecked = buildChecked(value.Flags, ClearedValue, CheckedValue);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Enum equality compares type and value, so notSet and set must be boxed as the same enum type
    /// as enumValue.
    /// </summary>
    private bool? buildChecked<T>(Enum enumValue, T notSet, T set)
    {
      if (Equals(enumValue, notSet))
      {
        return false;
      }
      if (Equals(enumValue, set))
      {
        return true;
      }
      return null;
    }
  }
}
