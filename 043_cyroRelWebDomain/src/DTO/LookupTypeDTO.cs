/*
 * Kinds of value lookup, named in lower case as they stand.
 */
namespace cyroRel.Web.Domain.DTO;

public enum LookupTypeDTO
{
    ip,
    ea_lookup,
    ea_ftlookup,
    sf_ftlookup
}
