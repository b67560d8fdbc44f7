using System.Collections.Generic;
using System.Linq;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// The cultures of the interface: the interface-language list of the web client (Cultures.Languages), in the same
    /// order.
    /// </summary>
    public static class SupportedCultures
    {
        /// <summary>Names of the supported cultures; the first is the default.</summary>
        public static readonly string[] All =
        {
            "en", "en-GB", "en-US", "de", "de-AT", "de-CH", "de-DE", "bg", "cs", "es", "fr",
            "hr", "hu", "it", "lt", "ro", "ru", "sk", "sl", "th", "uk", "zh-Hans"
        };

        /// <summary>The supported cultures, parsed.</summary>
        public static IReadOnlyList<CultureData> AllCultures { get; } = All.Select(CultureData.Parse).ToList();

        /// <summary>The distinct languages of the supported cultures ("en-GB" gives "en").</summary>
        public static IReadOnlyList<string> AllTwoLetterISO { get; } = AllCultures.Select(a => a.Language).Distinct().ToList();

        /// <summary>
        /// (003 TemplatesViewModel, AddTemplateViewModel) The supported culture for a name: the same name (ignoring case), else
        /// the first supported culture of the same language ("de-LU" gives "de"). isDefault: a blank name means the default
        /// culture (the first). Not found: throws KeyNotFoundException when throwIfNotFound, else the default culture when
        /// returnDefaultOnFailure, else null.
        /// </summary>
        public static CultureData FindCulture(string name, bool throwIfNotFound = false, bool isDefault = false, bool returnDefaultOnFailure = false)
        {
            if (string.IsNullOrWhiteSpace(name) && isDefault)
                return AllCultures[0];
            var found = AllCultures.FirstOrDefault(c => string.Equals(c.Name, name, System.StringComparison.OrdinalIgnoreCase));
            if (found == null && !string.IsNullOrWhiteSpace(name))
            {
                string language = CultureData.Parse(name).Language;
                found = AllCultures.FirstOrDefault(c => string.Equals(c.Language, language, System.StringComparison.OrdinalIgnoreCase));
            }
            if (found != null)
                return found;
            if (throwIfNotFound)
                throw new KeyNotFoundException($"The culture '{name}' is not supported.");
            return returnDefaultOnFailure ? AllCultures[0] : null;
        }
    }
}
