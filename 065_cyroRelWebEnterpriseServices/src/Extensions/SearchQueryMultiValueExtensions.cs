// SearchQuery.HandleMultiValueParams, called by SearchQueryConversion.CreateSearchQuery after all parameters are in
// place. Right after it, a quick search leaves "in list" parameters (SearchOperator.In, "the result belongs to a list
// of values") with their own node type, and DecimalSearchParam already sends an equality over several values as In.
// Filters with several values (StringSearchParam's arrays, FixJArray's lists of favourites/recents) otherwise keep
// Equal with a list; here they get the same rule.
using System.Collections;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Web.EnterpriseServices.Extensions;

public static class SearchQueryMultiValueExtensions
{
    /// <summary>An Equal parameter whose value is a list of values becomes In; other parameters are left as they are.</summary>
    public static void HandleMultiValueParams(this SearchQuery searchQuery)
    {
        foreach (var p in searchQuery.Parameters ?? new List<SearchParam>())
        {
            if (p.Operator == SearchOperator.Equal && p.Values is IList { Count: > 1 })
            {
                p.Operator = SearchOperator.In;
            }
        }
    }
}
