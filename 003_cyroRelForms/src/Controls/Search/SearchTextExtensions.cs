// RemoveSearchTokens, which SearchViewModel calls on its search text when it builds the SearchQuery. The text holds
// the parameter tokens "{CommonName=Values}" (SearchParam.GetCombinedForView, found with SearchViewModel.AttributeRegex)
// next to the free text; the parameters go into SearchQuery.Parameters, so the search text is the free text without
// them (the spaces they leave are collapsed).
using System.Text.RegularExpressions;

namespace cyroRel.Forms.Controls.Search
{
    public static class SearchTextExtensions
    {
        // the brace pair around a match of SearchViewModel.AttributeRegex
        private static readonly Regex _token = new Regex("\\{.[^\\{\\}]*?=.[^\\{\\}]*?\\}");
        private static readonly Regex _spaces = new Regex("\\s{2,}");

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
