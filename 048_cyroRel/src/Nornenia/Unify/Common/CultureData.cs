using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using cyroRel.Utils;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Culture information split into language, script and country.
    /// </summary>
    [DebuggerDisplay("{Language} - {Script} - {Country}")]
    public class CultureData
    {
        /// <summary>
        /// Lazily created without locking; concurrent first access can build two instances, and the
        /// later one wins.
        /// </summary>
        private static CultureData _invariant = null;
        private static CultureData _default = null;

        /// <summary>
        /// Gets the invariant culture data.
        /// </summary>
        /// <value>
        /// The invariant culture data.
        /// </value>
        public static CultureData Invariant
        {
            get
            {
                if (_invariant == null)
                {
                    _invariant = new CultureData(CultureInfo.InvariantCulture, null, null, null);
                }
                return _invariant;
            }
        }

        /// <summary>
        /// Gets the default culture data.
        /// </summary>
        /// <value>
        /// The default culture data.
        /// </value>
        public static CultureData Default
        {
            get
            {
                if (_default == null)
                {
                    // The German default always uses the language "de" with no script or country,
                    // giving the name "de".
                    _default = new CultureData(CultureBuilder.Create("de", true), "de", null, null);
                }
                return _default;
            }
        }

        /// <summary>
        /// Gets the culture info.
        /// </summary>
        /// <value>
        /// The culture information.
        /// </value>
        public CultureInfo CultureInfo { get; }

        /// <summary>
        /// Gets the culture name.
        /// </summary>
        /// <value>
        /// The culture name.
        /// </value>
        public string Name { get; }

        /// <summary>
        /// Gets the language.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        public string Language { get; }

        /// <summary>
        /// Gets the script.
        /// </summary>
        /// <value>
        /// The script.
        /// </value>
        public string Script { get; }

        /// <summary>
        /// Gets the country.
        /// </summary>
        /// <value>
        /// The country.
        /// </value>
        public string Country { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is invariant culture.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is invariant culture; otherwise, <c>false</c>.
        /// </value>
        public bool IsInvariantCulture
        {
            get
            {
                // Only the invariant instance is built with a null language; every parsed culture
                // with a name gets a language.
                return (Language == null);
            }
        }

        internal CultureData(CultureInfo cultureInfo, string language, string script, string country)
        {
            // Empty parts are normalized to null so Name skips them and IsInvariantCulture can
            // test Language for null alone.
            Language = nk(language); Script = nk(script); Country = nk(country);

            // Joins only the non-empty parts, so "sr", "Latn", "RS" gives "sr-Latn-RS" and a
            // language alone gives "en"; when every part is null the name is empty.
            Name = new string[] { Language, Script, Country }.JoinNotNullOrEmpty("-") ?? string.Empty; CultureInfo = cultureInfo ?? throw new ArgumentNullException(nameof(cultureInfo));
        }

        /// <summary>Determines whether the specified <see cref="object" />, is equal to this instance.</summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj) => CultureInfo.Equals((obj as CultureData)?.CultureInfo);

        /// <summary>Returns a hash code for this instance.</summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode() => CultureInfo.GetHashCode();

        /// <summary>Parses the specified culture info.</summary>
        /// <param name="cultureInfo">The culture info.</param>
        /// <returns></returns>
        public static CultureData Parse(CultureInfo cultureInfo) => Parse(cultureInfo, cultureInfo?.Name);

        /// <summary>Parses the specified culture.</summary>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public static CultureData Parse(string culture) => Parse(CultureBuilder.Create(culture ?? "", true), culture);

        /// <summary>
        /// A null culture or one with an empty name maps to the shared invariant instance, and
        /// exactly "de" maps to the shared default, so both resolve to the cached objects.
        /// </summary>
        private static CultureData Parse(CultureInfo cultureInfo, string culture)
        {
            if (cultureInfo == null || string.IsNullOrEmpty(cultureInfo.Name))
            {
                return Invariant;
            }
            if (cultureInfo.Name.Equals("de")) return Default;

            // Splits the caller's original string, not cultureInfo.Name, so the casing it supplied
            // is what gets normalized.
            var (language, script, country) = Split(culture ?? string.Empty);
            return new CultureData(cultureInfo, language, script, country);
        }

        /// <summary>
        /// Reads up to three dash-separated parts: language, then script, then country; anything
        /// after a third dash stays in the country.
        /// </summary>
        private static (string language, string script, string country) Split(string culture)
        {
            (string language, string script, string country) retVal = (null, null, null);

            var idx = culture.IndexOf('-');
            if (idx == -1)
            {
                retVal.language = ToLanguage(VerifyLanguage(culture, culture));
                return retVal;
            }

            retVal.language = ToLanguage(VerifyLanguage(culture, culture.Substring(0, idx)));

            var next = culture.Substring(idx + 1, culture.Length - idx - 1);
            idx = next.IndexOf('-');
            if (idx == -1)
            {
                // With two parts, a title-cased part or one of the listed scripts in any casing is
                // the script, as in "zh-hant" giving "Hant"; anything else is the country, as in
                // "de-at" giving "AT".
                if (IsScript(next)) retVal.script = ToScript(next);
                else if (FixScript(ref next, "Arab", "Cyrl", "Guru", "Hans", "Hant", "Latn", "Tfng", "Vaii")) retVal.script = ToScript(next);
                else retVal.country = ToCountry(next);
                return retVal;
            }

            // With three parts the middle one is always taken as the script, without checking its
            // shape.
            retVal.script = ToScript(next.Substring(0, idx));
            retVal.country = ToCountry(next.Substring(idx + 1, next.Length - idx - 1));
            return retVal;
        }

        private static bool FixScript(ref string script, params string[] scripts)
        {
            foreach (var item in scripts)
            {
                if (string.Equals(script, item, StringComparison.OrdinalIgnoreCase))
                {
                    script = item;
                    return true;
                }
            }

            return false;
        }

        private static string ToLanguage(string language) => language.ToLowerInvariant();

        private static string ToCountry(string country) => country.ToUpperInvariant();

        /// <summary>
        /// Title-cases the script, so "LATN" becomes "Latn"; an empty string stays empty.
        /// </summary>
        private static string ToScript(string script) => new string((char[])[.. script.Take(1).Select(char.ToUpperInvariant), .. script.Skip(1).Select(char.ToLowerInvariant)]);

        private static string VerifyLanguage(string culture, string language) => language;

        private static bool IsCountry(string country)
        {
            if (string.IsNullOrEmpty(country)) return true;
            if (country.All(a => char.IsLetter(a) && char.IsUpper(a))) return true;
            return false;
        }

        private static bool IsScript(string script)
        {
            // An empty part counts as a valid script.
            if (string.IsNullOrEmpty(script)) return true;
            if (char.IsUpper(script[0]))
            {
                if (script.Skip(1).All(a => char.IsLetter(a) && char.IsLower(a))) return true;
            }
            return false;
        }

        internal static string nk(string s) => string.IsNullOrEmpty(s) ? null : s;
    }
}
