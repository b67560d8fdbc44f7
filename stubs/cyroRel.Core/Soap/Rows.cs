// Stand-in for the cyroRel.Core server's document services: filtering, sorting and paging of the rows of the
// element and document lists (DocListFilter, DocListSort, DocListPageRequest of the contracts).
using System.Globalization;
using System.Text.RegularExpressions;
using Nornenia.Unify.Common;

namespace cyroRel.Core.Soap;

/// <summary>A list row: property name → value, as the lists hand them out.</summary>
public static class Rows
{
    /// <summary>The rows that match every filter, sorted by the sorts (then by the default property).</summary>
    public static List<Dictionary<string, object?>> Query(IEnumerable<Dictionary<string, object?>> rows, IEnumerable<DocListFilter>? filters,
        IEnumerable<DocListSort>? sorts, string defaultSort)
    {
        var matching = rows.Where(row => filters?.All(f => Matches(row, f)) != false);
        IOrderedEnumerable<Dictionary<string, object?>>? ordered = null;
        foreach (var sort in (sorts ?? Enumerable.Empty<DocListSort>()).Append(new DocListSort { PropertyName = defaultSort }))
        {
            var key = Key(sort.PropertyName);
            var descending = sort.Direction == System.ComponentModel.ListSortDirection.Descending;
            ordered = ordered == null
                ? (descending ? matching.OrderByDescending(key, ValueComparer.Instance) : matching.OrderBy(key, ValueComparer.Instance))
                : (descending ? ordered.ThenByDescending(key, ValueComparer.Instance) : ordered.ThenBy(key, ValueComparer.Instance));
        }
        return (ordered ?? matching).ToList();
    }

    /// <summary>The requested page (RequestedIndex = page number from 0; no paging: every row).</summary>
    public static List<T> Page<T>(List<T> rows, DocListPageRequest request)
    {
        if (!request.Paging || request.PageSize <= 0)
            return rows;
        return rows.Skip(Math.Max(request.RequestedIndex, 0) * request.PageSize).Take(request.PageSize).ToList();
    }

    /// <summary>The 1-based position of the row whose property has the value (ignoring case), 0 when none has it.</summary>
    public static int PositionOf(List<Dictionary<string, object?>> rows, string property, string? value) =>
        rows.FindIndex(r => string.Equals(Text(r.GetValueOrDefault(property)), value, StringComparison.OrdinalIgnoreCase)) + 1;

    private static Func<Dictionary<string, object?>, object?> Key(string property) =>
        row => row.FirstOrDefault(p => string.Equals(p.Key, property, StringComparison.OrdinalIgnoreCase)).Value;

    private static bool Matches(Dictionary<string, object?> row, DocListFilter filter)
    {
        var value = Key(filter.PropertyName)(row);
        bool result = filter.Operator switch
        {
            DocListFilterOperator.Equal => ValueComparer.Instance.Compare(value, filter.Value) == 0,
            DocListFilterOperator.Greater => ValueComparer.Instance.Compare(value, filter.Value) > 0,
            DocListFilterOperator.GreaterOrEqual => ValueComparer.Instance.Compare(value, filter.Value) >= 0,
            DocListFilterOperator.Less => ValueComparer.Instance.Compare(value, filter.Value) < 0,
            DocListFilterOperator.LessOrEqual => ValueComparer.Instance.Compare(value, filter.Value) <= 0,
            DocListFilterOperator.Like or DocListFilterOperator.Contains => Like(Text(value), Text(filter.Value), contains: filter.Operator == DocListFilterOperator.Contains),
            DocListFilterOperator.StartsWith => Text(value).StartsWith(Text(filter.Value).Trim('%'), StringComparison.OrdinalIgnoreCase),
            DocListFilterOperator.EndsWith => Text(value).EndsWith(Text(filter.Value).Trim('%'), StringComparison.OrdinalIgnoreCase),
            DocListFilterOperator.In => filter.Value is System.Collections.IEnumerable list && filter.Value is not string
                ? list.Cast<object?>().Any(v => ValueComparer.Instance.Compare(value, v) == 0)
                : Text(filter.Value).Split(',').Any(v => ValueComparer.Instance.Compare(value, v.Trim()) == 0),
            _ => true,
        };
        return filter.Not ? !result : result;
    }

    /// <summary>SQL-like pattern: '%' any text, '_' one character; without wildcards "contains" looks for the text anywhere.</summary>
    private static bool Like(string value, string pattern, bool contains)
    {
        if (contains && !pattern.Contains('%') && !pattern.Contains('_'))
            return value.Contains(pattern, StringComparison.OrdinalIgnoreCase);
        var regex = "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
        return Regex.IsMatch(value, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
    }

    public static string Text(object? value) => value switch
    {
        null => "",
        DateTime d => d.ToString("o", CultureInfo.InvariantCulture),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString() ?? "",
    };

    /// <summary>Numbers and dates compare by value (also against their text), everything else as text ignoring case.</summary>
    private sealed class ValueComparer : IComparer<object?>
    {
        public static readonly ValueComparer Instance = new();

        public int Compare(object? x, object? y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;
            if (Number(x) is { } a && Number(y) is { } b)
                return a.CompareTo(b);
            if (Date(x) is { } c && Date(y) is { } d)
                return c.CompareTo(d);
            return string.Compare(Text(x), Text(y), StringComparison.OrdinalIgnoreCase);
        }

        private static decimal? Number(object value) => value switch
        {
            int or long or short or decimal or double or float or byte => Convert.ToDecimal(value, CultureInfo.InvariantCulture),
            string s when decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var n) => n,
            _ => null,
        };

        private static DateTime? Date(object value) => value switch
        {
            DateTime d => d,
            string s when DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) => d,
            _ => null,
        };
    }
}
