// Added for the build: Nornenia.Unify.Common.SupportedCultures, which 004 (CultureVisual), 003 and 046/066 use but no part
// declares. The culture list is the interface-language list of the web client (043 Cultures.Languages), in the same order.
using System.Collections.Generic;
using System.Linq;

namespace Nornenia.Unify.Common
{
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
    }
}
