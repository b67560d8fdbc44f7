/*
 * Kinds of hierarchy element, from Undefined and Root down to Register, numbered 0 to 6.
 */
namespace cyroRel.Web.Domain.DTO;

// ReSharper disable once InconsistentNaming
public enum ElementTypeDTO
{
#pragma warning disable CS1591
    Undefined,
    Root,
    Organization,
    Department,
    Shelf,
    Folder,
    Register,
#pragma warning restore CS1591
}
