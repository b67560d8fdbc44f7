/*
 * Any DTO that addresses a single item by its URI string.
 */
namespace cyroRel.Web.Domain.DTO;

public interface IItemUri
{
    string ItemUri { get; set; }
}
