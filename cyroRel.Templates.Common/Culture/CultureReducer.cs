using System;
using System.Collections.Generic;
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Common.Culture
{
    /// <summary>
    /// Reduces cultures by dropping their last subtag ("de-CH" to "de"). After the neutral culture
    /// comes the default sub culture (if one is configured), which marks the default templates: a
    /// culture equal to it, or ending with "-" and it, is a default one.
    /// </summary>
    public class CultureReducer : ICultureReducer
    {
        private readonly string? defaultSubCulture;

        public CultureReducer(string? defaultSubCulture = null)
        {
            this.defaultSubCulture = string.IsNullOrEmpty(defaultSubCulture) ? null : defaultSubCulture;
        }

        /// <inheritdoc/>
        public IEnumerable<string> Reduce(string culture)
        {
            if (string.IsNullOrEmpty(culture))
            {
                yield break;
            }

            var current = culture;
            yield return current;
            while (TryReduce(current, out current))
            {
                yield return current;
            }
        }

        /// <inheritdoc/>
        public bool TryReduce(string culture, out string reduced)
        {
            reduced = null;
            if (string.IsNullOrEmpty(culture) || IsDefault(culture))
            {
                return false;
            }

            var dash = culture.LastIndexOf('-');
            if (dash > 0)
            {
                reduced = culture.Substring(0, dash);
                return true;
            }

            if (defaultSubCulture != null)
            {
                reduced = defaultSubCulture;
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        public bool IsDefault(string culture)
        {
            if (defaultSubCulture == null || string.IsNullOrEmpty(culture))
            {
                return false;
            }

            return culture.Equals(defaultSubCulture, StringComparison.OrdinalIgnoreCase)
                || culture.EndsWith("-" + defaultSubCulture, StringComparison.OrdinalIgnoreCase);
        }

        /// <inheritdoc/>
        public string RemoveDefaultSubCulture(string culture)
        {
            if (!IsDefault(culture))
            {
                return culture;
            }

            return culture.Length == defaultSubCulture!.Length
                ? string.Empty
                : culture.Substring(0, culture.Length - defaultSubCulture.Length - 1);
        }
    }
}
