/*
 * Maps between combo items and stored settings strings, tests items for a value, and picks a
 * default item.
 */
namespace cyroRel.Forms.Controls.Settings;

public interface IComboControlConverter
{
    object FindItem(object[] items, string settingsValue);
    string GetSettingsValue(object item);
    bool HasValue(object item);
    object ToDefaultItem(object[] items, bool hasValue);
}
