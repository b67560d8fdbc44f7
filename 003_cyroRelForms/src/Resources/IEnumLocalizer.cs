/*
 * Returns the localized display name of any enum value.
 */
namespace cyroRel.Forms.Resources;

public interface IEnumLocalizer
{
    string GetLocalizedName(Enum value);
}
