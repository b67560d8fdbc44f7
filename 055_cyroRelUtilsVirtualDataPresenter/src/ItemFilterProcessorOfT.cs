/*
 * Applies filter lists, sort keys and paging to sequences of T. Each named member is read by
 * reflection and its value handed to the core processor for judging. A filter list matches only
 * when every filter matches, and a filter the core can't judge counts as MatchOnInvalidFilter.
 * Member lookups are cached per name, and filtering, index search and sorting stay lazy, so member
 * values are read while the result is enumerated.
 */
using static cyroRel.Utils.FluentLoggerExtensions;
using System.ComponentModel;
using System.Reflection;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter;

public class ItemFilterProcessor<T> : IItemFilterProcessor<T>, IItemFilterProcessorInternal<T> {
    private readonly ILogger?                          _log;
    private readonly IItemFilterProcessorInternal<T>   _me;
    /// <summary>
    /// Only members that were found are cached, so an unknown name is looked up again on every
    /// call.
    /// </summary>
    private readonly Dictionary<string, PropertyInfo?> _propMap  = new Dictionary<string, PropertyInfo?>();
    private readonly Dictionary<string, FieldInfo? >   _fieldMap = new Dictionary<string, FieldInfo?>();

    public  IItemFilterProcessorCore ItemFilterProcessorCore { get; }
    public  bool                     MatchOnInvalidFilter    { get; }

    public ItemFilterProcessor(
        IItemFilterProcessorCore itemFilterProcessorCore,
        ILogger? log,
        bool matchOnInvalidFilter = true)
        : this(itemFilterProcessorCore, log, matchOnInvalidFilter, null) {
    }
    
    internal ItemFilterProcessor(
        IItemFilterProcessorCore itemFilterProcessorCore,
        ILogger? log,
        bool matchOnInvalidFilter,
        IItemFilterProcessorInternal<T>? meForTest) {
        ItemFilterProcessorCore = itemFilterProcessorCore ?? throw new ArgumentNullException(nameof(itemFilterProcessorCore));
        MatchOnInvalidFilter    = matchOnInvalidFilter;
        _log = log;
        _me = meForTest ?? this;
    }

    public IEnumerable<T>? DoFilter(List<VirtualPresenterFilter>? filter, IEnumerable<T>? items) {
        if (items == null)
            return null;

        // A null or empty filter list returns the input sequence itself.
        return filter?.Any() != true ? items : items.Where(i => _me.FilterMatches(filter, i));
    }

    public IEnumerable<int> IndexOf(List<VirtualPresenterFilter>? filter, IEnumerable<T>? items, int afterIndex = -1, int numberOfItems = 1) {
        if (items == null)
            return Array.Empty<int>();

        // Indices are positions in the unfiltered sequence. For example, matches at 1, 4 and 7
        // with afterIndex 1 and numberOfItems 1 give just 4. A numberOfItems of 0 or less returns
        // all later matches.
        var res = (filter?.Any() == true ? items.Select((m,i) => new {i, m = _me.FilterMatches(filter, m)}).Where(i => i.m).Select(i => i.i) : items.Select((_,i) => i)).Where(i => i > afterIndex);

        if (numberOfItems > 0) res = res.Take(numberOfItems);

        return res;
    }

    bool IItemFilterProcessorInternal<T>.FilterMatches(List<VirtualPresenterFilter>? filter, T item) {
        if (filter == null)
            return true;

        // All stops at the first filter that fails. A null answer from the core is replaced by
        // MatchOnInvalidFilter.
        return filter.All(i => _me.FilterMatches(i, item) is { } res ? res : MatchOnInvalidFilter);
    }
    
    bool? IItemFilterProcessorInternal<T>.FilterMatches(VirtualPresenterFilter filter, T item) {
        var value = GetValue(item, filter.PropertyName);
        return ItemFilterProcessorCore.FilterMatches(value, filter);
    }

    /// <summary>
    /// A property wins over a field of the same name. GetProperty and GetField called with only a
    /// name see public members only. An unknown name is logged and read as null, which the core
    /// then judges like any other null value.
    /// </summary>
    private object? GetValue(T item, string? propertyName) {
        var prop = GetProperty(propertyName);
        if (prop is not null) return prop.GetValue(item);
        
        var field = GetField(propertyName);
        if (field is not null) return field.GetValue(item);

        _log
            .WithWarning("Item {item} of type {itemType} does not have a field or property with name {name}")
            .Args(item, item?.GetType(), propertyName)
            .Log();

        return null;
    }
    private PropertyInfo? GetProperty(string? propertyName) {
        if (propertyName == null) return null;

        if (_propMap.TryGetValue(propertyName, out var existingProp)) return existingProp;

        var prop = typeof(T).GetProperty(propertyName);
        if (prop is null) return null;

        _propMap[propertyName] = prop;

        return prop;
    }
    private FieldInfo? GetField(string? fieldName) {
        if (fieldName == null) return null;

        if (_fieldMap.TryGetValue(fieldName, out var existingField)) return existingField;

        var field = typeof(T).GetField(fieldName);
        if (field is null) return null;

        _fieldMap[fieldName] = field;

        return field;
    }

    public IEnumerable<T>? DoSort(List<VirtualPresenterSort>? sort, IEnumerable<T?> items) {
        if (items == null)
            return null;

        if (sort?.Any() != true)
            return items;

        // The first sort entry starts the ordering, and each later entry breaks ties, so [A
        // ascending, B descending] becomes OrderBy(A).ThenByDescending(B). Keys are compared as
        // objects by the default comparer, which relies on IComparable, and this happens when the
        // result is enumerated.
        IOrderedEnumerable<T?>? res = null;
        foreach (var sortItem in sort) {
            if (sortItem.Direction == ListSortDirection.Descending) {
                res = res is null
                    ? items.OrderByDescending(i => GetValue(i, sortItem.PropertyName))
                    : res.ThenByDescending(i => GetValue(i, sortItem.PropertyName));
            } else {
                res = res is null
                    ? items.OrderBy(i => GetValue(i, sortItem.PropertyName))
                    : res.ThenBy(i => GetValue(i, sortItem.PropertyName));
            }
        }

        return res;
    }

    public IEnumerable<T>? DoPaging(int startIndex, int pageSize, IEnumerable<T?> items) {
        if (items == null)
            return null;

        IEnumerable<T?>? res = items;

        // startIndex counts pages, not items: pageSize 20 with startIndex 2 skips 40 items and
        // takes 20. A pageSize of -1 or 0 on the first page returns the whole sequence.
        if (!((pageSize == -1 && startIndex == 0) || (pageSize == 0 && startIndex == 0))) {
            res = items.Skip(pageSize * startIndex).Take(pageSize);
        }

        return res;
    }
}
