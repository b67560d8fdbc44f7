// Added for the build (session 4): Search_ConvertUri_Parse, called by the first commit's Search_ConvertUri (HierarchyProvider.8.cs)
// and declared nowhere. Its keys are those of 065's SearchSuggestionProvider.defaultSearchSuggestionProvider, the server-side twin
// that builds the same one-hit query from the same kind of filters: "SearchText", "AdvancedSearchText" and
// "<searchType>.<FieldCommonName>[.<TypeEnum>]", the field resolved through the list of all form fields (here the cache). Values are
// parsed and the document restriction is built as the twin does; its errors become exceptions that Search_ConvertUri turns into a
// failed result.
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    /// <summary>Applies one key/value pair to <paramref name="searchQuery"/>; throws naming <paramref name="label"/> when the pair cannot be applied.</summary>
    private static async Task Search_ConvertUri_Parse(string key, string value, string label, SearchQuery searchQuery, IAllFormFieldsCache cache)
    {
      if (string.Equals(key, "SearchText", StringComparison.OrdinalIgnoreCase))
      {
        searchQuery.SearchText = value;
        return;
      }
      if (string.Equals(key, "AdvancedSearchText", StringComparison.OrdinalIgnoreCase))
      {
        if (!bool.TryParse(value, out var advanced))
          throw new FormatException($"{label}: failed to parse AdvancedSearchText='{value}' to Boolean");
        searchQuery.AdvancedSearchText = advanced;
        return;
      }
      if (!key.Contains('.'))
        throw new ArgumentException($"{label}: unknown key='{key}'");

      string[] parts = key.Split('.');
      if (parts.Length > 3)
        throw new ArgumentException($"{label}: unknown split for key='{key}'");
      string searchType = parts[0].Trim(), fieldCommonName = parts[1].Trim();
      if (searchType.Length == 0 || fieldCommonName.Length == 0)
        throw new ArgumentException($"{label}: search type or field common name is empty");

      FormField formField = (await cache.GetAllFormFieldsCached()).FirstOrDefault(f => string.Equals(f.FieldCommonName, fieldCommonName, StringComparison.OrdinalIgnoreCase)
                                                                                        && f.FieldDescriptions != null && f.FieldDescriptions.Count > 0);
      if (formField == null)
        throw new ArgumentException($"{label}: no field with the CommonName='{fieldCommonName}'");
      // A missing or unknown third part falls back to the field's own type.
      if (parts.Length != 3 || !Enum.TryParse(parts[2].Trim(), out TypeEnum typeEnum))
        typeEnum = formField.FieldDescriptions.First().FieldType;

      var param = new SearchParam
      {
        CommonName = fieldCommonName, Occurance = SearchOccurance.Must, Operator = SearchOperator.Equal, ValType = SearchParam.FromTypeEnum(typeEnum), Values = value,
        NodeType = string.Equals(searchType, "AllNodes", StringComparison.OrdinalIgnoreCase) ? SearchNodeType.AllNodes : SearchNodeType.Store
      };
      if (typeEnum == TypeEnum.Decimal)
        param.Values = decimal.TryParse(value, out var number) ? number : throw new FormatException($"{label}: failed to parse value='{value}' to decimal");
      else if (typeEnum == TypeEnum.DateTime)
        param.Values = DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : throw new FormatException($"{label}: failed to parse value='{value}' to DateTime");

      // A "DOC" field restricts the query to documents, once however many such keys come.
      if (string.Equals(searchType, "DOC", StringComparison.OrdinalIgnoreCase)
          && searchQuery.Parameters?.Any(p => p.CommonName == SearchParam.CommonNameItemType) != true)
        searchQuery.AddSearchParam(new SearchParam
        {
          CommonName = SearchParam.CommonNameItemType, Occurance = SearchOccurance.Must, Operator = SearchOperator.Equal, ValType = Nornenia.Unify.Common.Search.ValueType.Numeric, Values = ItemType.Document
        });
      searchQuery.AddSearchParam(param);
    }
  }
}
