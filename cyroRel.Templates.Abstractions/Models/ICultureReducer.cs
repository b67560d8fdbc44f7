using System.Collections.Generic;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// Reduces a culture to less specific ones (e.g. "de-CH" to "de"), ending with the default culture.
    /// </summary>
    public interface ICultureReducer
    {
        /// <summary>The culture followed by every reduction of it.</summary>
        IEnumerable<string> Reduce(string culture);

        /// <summary>One reduction step; false when there is none.</summary>
        bool TryReduce(string culture, out string reduced);

        /// <summary>True if <paramref name="culture"/> is (or carries) the default sub culture.</summary>
        bool IsDefault(string culture);

        /// <summary>The culture without the default sub culture.</summary>
        string RemoveDefaultSubCulture(string culture);
    }
}
