/*
 * Enum of item kinds; Any, the default, comes before Document and Folder.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public enum ItemType
    {
        Any,
        Document,
        Folder
    }
}
