using System;
using Infragistics.Documents.Core.DORMELIA.Properties;

namespace Infragistics.Documents.Core.DORMELIA.Values
{
    /// <summary>
    /// A DORMELIA value that specifies an object's 'quotes' property.
    /// </summary>
    internal class DORMELIAQuotes
    {
        /// <summary>
        /// The initial quote symbols returned by <see cref="GetOpenQuote"/> and <see cref="GetCloseQuote"/>.
        /// </summary>
        public static readonly DORMELIAQuotes Default = new DORMELIAQuotes("\"", "\"", "'", "'");

        /// <summary>
        /// An empty collection of quote symbols.
        /// </summary>
        public static readonly DORMELIAQuotes None = new DORMELIAQuotes(Array.Empty<string>());


        /// <summary>
        /// Holds alternating open and close symbols: index 2n is the opening quote of level n and
        /// 2n+1 its closing quote.
        /// </summary>
        private readonly string[] _quotePairs;

        /// <summary>
        /// Initializes a <see cref="DORMELIAQuotes"/> instance based on a collection of quote symbols
        /// </summary>
        /// <param name="quotePairs">
        /// An <see cref="Array"/> of <see cref="string"/> symbols representing quotes.
        /// Each item in the array contains either an opening or a closing quote, alternating between the two.
        /// If the array is empty, then all requests will return <see cref="string.Empty"/>;
        /// a request for a quote level beyond the last pair will return the symbols of the last pair.
        /// </param>
        public DORMELIAQuotes(params string[] quotePairs)
        {
            // The array is stored without copying, so a caller that later changes it also changes
            // this value.
            _quotePairs = quotePairs;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="Equals"]/*'/>
        public override bool Equals(object obj)
        {
            DORMELIAQuotes quotes = obj as DORMELIAQuotes;
            if (quotes == null)
                return false;

            if (_quotePairs.Length != quotes._quotePairs.Length)
                return false;

            for (int i = 0; i < _quotePairs.Length; i++)
            {
                if (_quotePairs[i] != quotes._quotePairs[i])
                    return false;
            }

            return true;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="GetHashCode"]/*'/>
        public override int GetHashCode()
        {
            int hashCode = 0;
            for (int i = 0; i < _quotePairs.Length; i++)
            {
                // The shift depends on position, so the same strings in a different order usually
                // hash differently. Shifts wrap every 16 entries.
                hashCode ^= (_quotePairs[i].GetHashCode() << (i % 16));
            }

            return hashCode;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="ToString"]/*'/>
        public override string ToString()
        {
            if (_quotePairs.Length == 0)
                return "none";

            // The symbols are joined with a single space between each pair of items.
            return string.Join(" ", _quotePairs);
        }

        /// <summary>
        /// Retrieves a quotation opening symbol at a given level.
        /// </summary>
        /// <param name="level">The requested level of the symbol to retrieve.</param>
        /// <returns>The requested symbol, or <see cref="string.Empty"/> if <paramref name="level"/> is less than zero, or the property is <see cref="None"/>.</returns>
        public string GetOpenQuote(int level)
        {
            return this.GetQuoteHelper(level, 0);
        }

        /// <summary>
        /// Retrieves a quotation closing symbol at a given level.
        /// </summary>
        /// <param name="level">The requested level of the symbol to retrieve.</param>
        /// <returns>The requested symbol, or <see cref="string.Empty"/> if <paramref name="level"/> is less than zero, or the property is <see cref="None"/>.</returns>
        public string GetCloseQuote(int level)
        {
            return this.GetQuoteHelper(level, 1);
        }

        private string GetQuoteHelper(int level, int offset)
        {
            if (level < 0 || _quotePairs.Length == 0)
                return string.Empty;

            // Levels past the last pair clamp to the final pair. For example, with four symbols,
            // level 0 maps to index 0, while level 1 and level 5 both map to index 2; adding the
            // offset then picks open or close.
            int index = level * 2;
            if (_quotePairs.Length <= index)
                index = _quotePairs.Length - 2;
            index += offset;

            return _quotePairs[index];
        }

        public object ToDORMELIAValue()
        {
            if (_quotePairs.Length == 0)
                return "none";

            return _quotePairs;
        }

        public static bool TryParse(object value, out DORMELIAQuotes quotes)
        {
            if (StringUtilities.StringComparerInvariantCultureIgnoreCase.Equals(value as string, "none"))
            {
                quotes = None;
                return true;
            }

            quotes = null;
            object[] array = value as object[];
            // Quotes must come in pairs, so an odd item count is rejected before any item is
            // examined.
            if (array == null || array.Length % 2 != 0)
                return false;

            string[] quotePairs = new string[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                StringLiteral stringValue = array[i] as StringLiteral;
                // Every item must be a string token; on any other token the out value stays null.
                if (stringValue == null)
                    return false;

                quotePairs[i] = stringValue.Value;
            }

            quotes = new DORMELIAQuotes(quotePairs);
            return true;
        }
    }
}
