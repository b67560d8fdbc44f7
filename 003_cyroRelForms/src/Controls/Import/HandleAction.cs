/*
 * Lists how an import item is handled; NotSet is the zero default.
 */
namespace cyroRel.Forms.Controls.Import;

public enum HandleAction
{
    NotSet,
    Import,
    cyroRel,
    Outlook,
    Normal
}
