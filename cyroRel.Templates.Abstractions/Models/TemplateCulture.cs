/*
 * Ordered list of cultures to try, with implicit conversions from a string, a string array or a
 * list, and back to a string that holds only the first culture.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// An ordered list of cultures to try, most specific first. As a string it is the first culture.
    /// </summary>
    public class TemplateCulture : IEnumerable<string>
    {
        private readonly List<string> cultures;

        public TemplateCulture(IEnumerable<string> cultures)
        {
            // A null source gives an empty list and null entries are dropped, so { "de-CH", null,
            // "de" } keeps two cultures.
            this.cultures = cultures?.Where(c => c != null).ToList() ?? new List<string>();
        }

        /// <summary>
        /// The cast makes this call the enumerable constructor instead of itself.
        /// </summary>
        public TemplateCulture(params string[] cultures) : this((IEnumerable<string>)cultures)
        {
        }

        public IEnumerator<string> GetEnumerator() => cultures.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// With no cultures this returns null.
        /// </summary>
        public override string ToString() => cultures.FirstOrDefault();

        /// <summary>
        /// A null source gives a null TemplateCulture, not an empty one.
        /// </summary>
        public static implicit operator TemplateCulture(string culture) => culture == null ? null : new TemplateCulture(culture);

        public static implicit operator TemplateCulture(string[] cultures) => cultures == null ? null : new TemplateCulture(cultures);

        public static implicit operator TemplateCulture(List<string> cultures) => cultures == null ? null : new TemplateCulture(cultures);

        /// <summary>
        /// Only the first culture survives this conversion.
        /// </summary>
        public static implicit operator string(TemplateCulture culture) => culture?.ToString();
    }
}
