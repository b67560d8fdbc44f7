/*
 * Exposes an item note's type both as an enum and as a string.
 */
namespace cyroRel.Web.Domain.DTO;

public interface IItemNoteExtras
{
    ItemNoteType Type { get; }

    string GetItemNoteType();
}
