/*
 * Holds the fixed list of language choices, each with a culture code, a language name in its own
 * script and, for regional variants, a region name. From it the class derives the default culture
 * code and the sequence of supported codes. Both derived properties read the array on every
 * access, so they follow its order.
 */
using System.Collections.Generic;
using System.Linq;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Abstractions
{
    public static class Cultures
    {
        /// <summary>
        /// Neutral entries such as "de" leave Region null. Array order matters: Default takes the
        /// first entry, and Supported yields codes in this same order.
        /// </summary>
        public static readonly LanguageInfoDTO[] Languages =
        [
            // keep cultures with your language in the front.
            new LanguageInfoDTO(){Code = "en", Name = "English"},
            new LanguageInfoDTO(){Code = "en-GB", Name = "English", Region = "United Kingdom"},
            new LanguageInfoDTO(){Code = "en-US", Name = "English", Region = "United States"},
            new LanguageInfoDTO(){Code = "de", Name = "Deutsch"},
            new LanguageInfoDTO(){Code = "de-AT", Name = "Deutsch", Region = "Österreich"},
            new LanguageInfoDTO(){Code = "de-CH", Name = "Deutsch", Region = "Schweiz"},
            new LanguageInfoDTO(){Code = "de-DE", Name = "Deutsch", Region = "Deutschland"},
            new LanguageInfoDTO(){Code = "bg", Name = "Български"},
            new LanguageInfoDTO(){Code = "cs", Name = "Čeština"},
            new LanguageInfoDTO(){Code = "es", Name = "Español"},
            new LanguageInfoDTO(){Code = "fr", Name = "Français"},
            new LanguageInfoDTO(){Code = "hr", Name = "Hrvatski"},
            new LanguageInfoDTO(){Code = "hu", Name = "Magyar"},
            new LanguageInfoDTO(){Code = "it", Name = "Italiano"},
            new LanguageInfoDTO(){Code = "lt", Name = "Lietuvių"},
            new LanguageInfoDTO(){Code = "ro", Name = "Română"},
            new LanguageInfoDTO(){Code = "ru", Name = "Русский"},
            new LanguageInfoDTO(){Code = "sk", Name = "Slovenčina"},
            new LanguageInfoDTO(){Code = "sl", Name = "Slovenščina"},
            new LanguageInfoDTO(){Code = "th", Name = "แบบไทย"},
            new LanguageInfoDTO(){Code = "uk", Name = "Українська"},
            new LanguageInfoDTO(){Code = "zh-Hans", Name = "中文"},
        ];

        /// <summary>
        /// Currently "en". Moving another entry to the front changes the default for every caller,
        /// including DefaultLanguage.
        /// </summary>
        public static string Default => Languages.First().Code;

        public static IEnumerable<string> Supported => Languages.Select(a => a.Code);
    }
}
