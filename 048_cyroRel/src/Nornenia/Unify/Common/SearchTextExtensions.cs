namespace Nornenia.Unify.Common
{
    /// <summary>
    /// String helpers the client calls on setting values and search fields, in Nornenia.Unify.Common because every
    /// caller imports it.
    /// </summary>
    public static class SearchTextExtensions
    {
        /// <summary>The entries of a comma-separated setting value, trimmed, blanks dropped; empty for null or blank.</summary>
        public static List<string> ExtractFromCommaSeparated(this string value) =>
            string.IsNullOrWhiteSpace(value)
                ? new List<string>()
                : value.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).ToList();

        /// <summary>
        /// Splits a sort/aggregation field "name=Type" (as SearchViewModel.SetSearchSortByField writes it; a String
        /// field is written as its bare name) into name and type. No or an unknown type gives TypeEnum.String.
        /// </summary>
        public static (string name, TypeEnum type) ExtractNameAndType(this string nameAndType)
        {
            if (string.IsNullOrEmpty(nameAndType))
                return (nameAndType, TypeEnum.String);
            int i = nameAndType.LastIndexOf('=');
            if (i < 0)
                return (nameAndType, TypeEnum.String);
            var type = Enum.TryParse(nameAndType.Substring(i + 1), true, out TypeEnum t) ? t : TypeEnum.String;
            return (nameAndType.Substring(0, i), type);
        }

        /// <summary>A search text can be searched for when it holds something other than white space.</summary>
        public static bool IsValidSearchText(this string searchText) => !string.IsNullOrWhiteSpace(searchText);
    }
}
