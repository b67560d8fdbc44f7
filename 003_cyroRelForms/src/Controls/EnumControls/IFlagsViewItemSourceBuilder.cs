/*
 * Builds the item source for a flags enum view: items, a tooltip, a tri-state checked value,
 * checked and cleared values, and a delegate producing the combined flags.
 */
namespace cyroRel.Forms.Controls.EnumControls;

public interface IFlagsViewItemSourceBuilder
{
    FlagsViewModelCollection Items { get; }
    Func<Enum> BuildFlags { get; }

    string ToolTip { get; }
    bool? IsChecked { get; }
    Enum CheckedValue { get; }
    Enum ClearedValue { get; }

    void BuildItemsSource(FlagsModel newValue = null);
}
