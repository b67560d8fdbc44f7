namespace Nornenia.Unify.Common.Search;

/// <summary>
/// Condition groups in a parameter list, with the group markers SearchQuery.AddSearchParamWithGrouping knows: a
/// nameless GroupBegin marker carrying the group's occurrence, the group's parameters, a nameless GroupEnd marker. The
/// web server's free-text search adds its AnyWords this way, as one group with Should occurrence; the client's
/// contextor search its selected values, as one group with Must occurrence.
/// </summary>
public static class SearchParamListExtensions
{
    /// <summary>Appends <paramref name="group"/> as one condition group with occurrence <paramref name="occurance"/>; an empty group adds nothing.</summary>
    public static void AddGroup(this List<SearchParam> parameters, SearchOccurance occurance, IEnumerable<SearchParam> group)
    {
        ArgumentNullException.ThrowIfNull(parameters);
        var items = group?.ToList() ?? new List<SearchParam>();
        if (items.Count == 0)
            return;
        parameters.Add(new SearchParam { Operator = SearchOperator.GroupBegin, Occurance = occurance });
        parameters.AddRange(items);
        parameters.Add(new SearchParam { Operator = SearchOperator.GroupEnd, Occurance = occurance });
    }
}
