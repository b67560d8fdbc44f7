/*
 * Builds and copies the lookup, search and sort option objects used for queries. The Create
 * methods fill new objects straight from their arguments, and the Clone methods make deep copies.
 * CloneLookupOptions copies the filter string, gives SearchInColumns a new list, and hands
 * SearchOptions to CloneSearchOptions. CloneSearchOptions copies each sort entry through
 * CloneSortOptionsNotNull. A null template gives null at every level instead of an empty object.
 */
using Nornenia.API;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace cyroRel.API;

public static class LookupOptionsHelper
{
    /// <summary>
    /// A null lookupOptions leaves FilterString and SearchOptions null. Otherwise the same
    /// SearchOptions instance is assigned, not a copy, so changes through either object are seen by
    /// both.
    /// </summary>
    public static LookupOptionsWithFilters CreateLookupOptionsWithFilters(LookupOptions lookupOptions, Dictionary<string, List<object>> filters)
    {
        return new LookupOptionsWithFilters
        {
            FilterString = lookupOptions?.FilterString,
            SearchOptions = lookupOptions?.SearchOptions,
            Filters = filters
        };
    }
    /// <summary>
    /// Returns null rather than an empty dictionary for a null value; otherwise the result has one
    /// "VALUE" key whose list holds just that value.
    /// </summary>
    public static Dictionary<string, List<object>> CreateValueFilter(object valueFilter)
    {
        if (valueFilter != null)
        {
            return new Dictionary<string, List<object>>
            {
                ["VALUE"] = new List<object> { valueFilter }
            };
        }
        return null;
    }
    /// <summary>
    /// The pageSize default of -1 is passed on unchanged, and the sort list always starts empty
    /// rather than null.
    /// </summary>
    public static LookupOptions CreateLookupOptions(string filterString = null, int page = 1, int pageSize = -1)
    {
        return new LookupOptions
        {
            FilterString = filterString,
            SearchOptions = CreateSearchOptions(page, pageSize)
        };
    }
    public static LookupOptions CreateLookupOptions(string filterString, SearchOptions searchOptions)
    {
        return new LookupOptions
        {
            FilterString = filterString,
            SearchOptions = searchOptions
        };
    }
    /// <summary>
    /// SearchInColumns gets a new list, so adding or removing columns on the copy leaves the
    /// template's list untouched.
    /// </summary>
    public static LookupOptions CloneLookupOptions(LookupOptions template = null)
    {
        if (template != null)
        {
            return new LookupOptions
            {
                FilterString = template.FilterString,
                SearchOptions = CloneSearchOptions(template.SearchOptions),
                SearchInColumns = template.SearchInColumns?.ToList()
            };
        }
        return null;
    }
    static SearchOptions CreateSearchOptions(int page = 1, int pageSize = -1)
    {
        return new SearchOptions
        {
            Page = page,
            PageSize = pageSize,
            SortedColumns = new List<SortOptions>()
        };
    }
    /// <summary>
    /// PageSize is not set here and keeps its default value, and the caller's sortedColumns list is
    /// stored as is, not copied.
    /// </summary>
    public static SearchOptions CreateSearchOptions(int page, List<SortOptions> sortedColumns)
    {
        return new SearchOptions
        {
            Page = page,
            SortedColumns = sortedColumns
        };
    }
    static SearchOptions CloneSearchOptions(SearchOptions template = null)
    {
        if (template != null)
        {
            return new SearchOptions
            {
                Page = template.Page,
                PageSize = template.PageSize,
                SortedColumns = template.SortedColumns?.Select(CloneSortOptionsNotNull).ToList()
            };
        }
        return null;
    }
    public static SortOptions CreateSortOptions(ListSortDirection sortDirection, string columnName)
    {
        return new SortOptions
        {
            SortDirection = sortDirection,
            ColumnName = columnName
        };
    }
    /// <summary>
    /// Null-tolerant wrapper that returns null for a null template and otherwise makes the same
    /// copy as CloneSortOptionsNotNull.
    /// </summary>
    static SortOptions CloneSortOptions(SortOptions template = null)
    {
        if (template != null)
        {
            return CloneSortOptionsNotNull(template);
        }
        return null;
    }
    static SortOptions CloneSortOptionsNotNull(SortOptions template)
    {
        return new SortOptions
        {
            ColumnName = template.ColumnName,
            SortDirection = template.SortDirection,
        };
    }
}
