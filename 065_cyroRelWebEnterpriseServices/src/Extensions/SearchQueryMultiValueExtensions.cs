using System.Collections;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Web.EnterpriseServices.Extensions;

/// <summary>
/// SearchQueryConversion.CreateSearchQuery calls HandleMultiValueParams once all parameters are in place. "In list"
/// parameters (SearchOperator.In: the result belongs to a list of values) have their own node type in a quick search,
/// and DecimalSearchParam already sends an equality over several values as In; filters with several values
/// (StringSearchParam's arrays, FixJArray's lists of favourites and recents) would otherwise keep Equal with a list, so
/// they get the same rule.
/// </summary>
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
