using System.Text.RegularExpressions;

namespace cyroRel.Forms.Controls.Search
{
    public static class SearchTextExtensions
    {
        // the brace pair around a match of SearchViewModel.AttributeRegex
        private static readonly Regex _token = new Regex("\\{.[^\\{\\}]*?=.[^\\{\\}]*?\\}");
        private static readonly Regex _spaces = new Regex("\\s{2,}");

        /// <summary>
        /// The free text of a search text: without the parameter tokens "{CommonName=Values}"
        /// (SearchParam.GetCombinedForView), which go into SearchQuery.Parameters instead; the spaces they leave are
        /// collapsed.
        /// </summary>
        public static string RemoveSearchTokens(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return _spaces.Replace(_token.Replace(text, " "), " ").Trim();
        }
    }
}
