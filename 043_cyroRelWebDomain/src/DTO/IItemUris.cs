/*
 * Any DTO that addresses several items by their URI strings.
 */
namespace cyroRel.Web.Domain.DTO;

public interface IItemUris
{
    IEnumerable<string> ItemUris { get; set; }
}
