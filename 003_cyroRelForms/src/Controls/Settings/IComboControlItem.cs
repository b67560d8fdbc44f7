/*
 * Gives a combo item its display name and icon path.
 */
namespace cyroRel.Forms.Controls.Settings;

public interface IComboControlItem
{
    string Name { get; }
    string IconPath { get; }
}
