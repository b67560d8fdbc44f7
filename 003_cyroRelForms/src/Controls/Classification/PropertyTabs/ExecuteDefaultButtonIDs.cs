/*
 * Holds the string identifiers of the save, save-as, cancel and unlock default buttons for
 * property tabs.
 */
namespace cyroRel.Forms.Controls.Classification.PropertyTabs;

public static class ExecuteDefaultButtonIDs
{
    public const string Save = "SAVE";
    public const string SaveAs = "SAVEAS";
    public const string Cancel = "CANCEL";
    public const string Unlock = "UNLOCK";
}
