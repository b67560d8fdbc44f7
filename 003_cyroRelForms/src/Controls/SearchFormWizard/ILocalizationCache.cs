/*
 * Looks up localized text by id and language, optionally allowing a default.
 */
namespace cyroRel.Forms.Controls.SearchFormWizard;

public interface ILocalizationCache
{
    Task<string> Localization_GetAsync(int locId, string language, bool allowDefault);
}
