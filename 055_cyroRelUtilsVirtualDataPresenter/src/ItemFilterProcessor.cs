using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter
{
    /// <summary>
    /// Applies request filters, sorts and paging to rows in memory. The results are lazy LINQ
    /// sequences, so each one is evaluated every time it is enumerated.
    /// </summary>
    public class ItemFilterProcessor : IItemFilterProcessor, IItemFilterProcessorInternal
    {
        private readonly ILogger _log;
        private readonly IItemFilterProcessorInternal _me;
        public IItemFilterProcessorCore ItemFilterProcessorCore { get; }
        
        /// <summary>
        /// (Optional) A hint to handle broken filters that may arise from wide variety of sources. If true, treat filters that produce error or exception during application to respective item, as matching.
        /// </summary>
        public bool MatchOnInvalidFilter { get; }
        
        /// <summary>
        /// By default, filters that cannot be evaluated count as matches, so a broken filter keeps
        /// rows instead of hiding them.
        /// </summary>
        public ItemFilterProcessor(IItemFilterProcessorCore itemFilterProcessorCore, ILogger log, bool matchOnInvalidFilter = true) : this(itemFilterProcessorCore, log, matchOnInvalidFilter, null)
        {
        }

        internal ItemFilterProcessor(IItemFilterProcessorCore itemFilterProcessorCore, ILogger log, bool matchOnInvalidFilter, IItemFilterProcessorInternal meForTest)
        {
            ItemFilterProcessorCore = itemFilterProcessorCore ?? throw new ArgumentNullException(nameof(itemFilterProcessorCore));
            MatchOnInvalidFilter = matchOnInvalidFilter;
            _log = log;
            // Filter calls are routed through _me, which lets a test replace the per-row and
            // per-filter matching. The default is this instance.
            _me = meForTest ?? this;
        }

        /// <summary>
        /// filter <paramref name="items"/> and produce a new collection with items that match the supplied <paramref name="filter"/>. A item match is implemented by <see cref="IItemFilterProcessorInternal.FilterMatches(List{VirtualPresenterFilter},Dictionary{string,object})"/>. Single filter match logic is implemented by <see cref="IItemFilterProcessorInternal.FilterMatches(VirtualPresenterFilter,Dictionary{string,object})"/>
        /// </summary>
        public IEnumerable<Dictionary<string, object>> Filter(List<VirtualPresenterFilter> filter, IEnumerable<Dictionary<string, object>> items)
        {
            // A null input gives null, while a null or empty filter list returns the same sequence
            // unchanged.
            if (items == null){ return null; }
            // A filter list that is null or empty means no filtering.
            if (filter?.Any() != true){ return items;}
            return items.Where(i=>_me.FilterMatches(filter, i)); 
        }
        
        /// <summary>
        /// Produce the indices of the <paramref name="items"/> that match the supplied <paramref name="filter"/>. A item match is implemented by <see cref="IItemFilterProcessorInternal.FilterMatches(List{VirtualPresenterFilter},Dictionary{string,object})"/>.
        /// </summary>
        /// <param name="afterIndex">Only indices greater than <paramref name="afterIndex"/> are returned.</param>
        /// <param name="numberOfItems">Limit results to n number of matches, for efficancy purposes. Note that only first n matches found will be returned.</param>
        public IEnumerable<int> IndexOf(List<VirtualPresenterFilter> filter, IEnumerable<Dictionary<string, object>> items, int afterIndex = -1, int numberOfItems = 1)
        {
            if (items == null){ return Array.Empty<int>(); }
            // Indices are positions in the original sequence, not in the filtered one. For
            // example, if rows 1 and 4 match, the result is 1 and 4.
            var itemsToFilter = filter?.Any() == true ? items.Select((m, i) => new { index = i, isMatch = _me.FilterMatches(filter, m) }).Where(i => i.isMatch).Select(i => i.index) : items.Select((_, i) => i);  // Ignore unused warnings as we only need the index value to project to, and use _ in the code to silence the warning. 
            // The afterIndex test is strict, so the default of -1 lets index 0 through.
            itemsToFilter = itemsToFilter.Where(i => i > afterIndex);
            // A numberOfItems of zero or less means there is no limit on the number of results.
            if (numberOfItems > 0)
            {
                itemsToFilter = itemsToFilter.Take(numberOfItems);
            }

            return itemsToFilter;
        }

        bool IItemFilterProcessorInternal.FilterMatches(List<VirtualPresenterFilter> filter, Dictionary<string, object> item)
        {
            if (filter == null) { return true; }
            // The filters combine with AND. A null result from a single filter, meaning it could
            // not be evaluated, is replaced by MatchOnInvalidFilter. For an empty list, All
            // returns true.
            if (filter.All(i => _me.FilterMatches(i, item) ?? MatchOnInvalidFilter)) { return true; }
            return false;
        }

        bool? IItemFilterProcessorInternal.FilterMatches(VirtualPresenterFilter filter,
            Dictionary<string, object> item)
        {
            // A missing column gives null, and the core matcher then decides how null compares.
            var valueOfProperty = GetValue(item, filter.PropertyName);
            return ItemFilterProcessorCore.FilterMatches(valueOfProperty, filter);
        }

        /// <summary>
        /// Extracts value of the item by property name. Logs a warning and returns null when the item has no such entry.
        /// </summary>
        private object GetValue(Dictionary<string, object> item, string propertyName)
        {
            // A null name or a missing key both lead to the warning and a null value. This happens
            // once per row per lookup, so sorting can log many times for one absent column.
            if (propertyName != null && 
                item.TryGetValue(propertyName, out var valueOfField))
            {
                return valueOfField;
            }
            _log.WithWarning("Item {item} of type {itemType} does not have a field or property with name {name}")
                .Args(item, item?.GetType(), propertyName).Log();
            return null;
        }

        /// <summary>
        /// Sorts item with optional multiple additive sort sources.
        /// </summary>
        public IEnumerable<Dictionary<string, object>> Sort(List<VirtualPresenterSort> sort, IEnumerable<Dictionary<string, object>> items)
        {
            if (items == null) { return null; }
            // A null or empty sort list keeps the input order.
            if (sort?.Any() != true) { return items; }

            IOrderedEnumerable<Dictionary<string, object>> orderedItems = null;
            
            // The first entry sets the primary order, and each later entry only breaks ties left
            // by the earlier ones.
            foreach (var sortItem in sort)
            {
                if (sortItem.Direction == System.ComponentModel.ListSortDirection.Descending)
                {
                    if (orderedItems == null)
                    {
                        // Each key selector captures the sortItem from its own loop iteration,
                        // because a foreach variable is new on each pass.
                        orderedItems = items.OrderByDescending(i => GetValue(i, sortItem.PropertyName));
                    }
                    else
                    {
                        orderedItems = orderedItems.ThenByDescending(i => GetValue(i, sortItem.PropertyName));
                    }
                }
                else
                {
                    if (orderedItems == null)
                    {
                        orderedItems = items.OrderBy(i => GetValue(i, sortItem.PropertyName));
                    }
                    else
                    {
                        orderedItems = orderedItems.ThenBy(i => GetValue(i, sortItem.PropertyName));
                    }
                }
            }

            // Rows with a missing column sort with a null key. Under the default comparer, null
            // comes before other values when ascending.
            return orderedItems;
        }

        public IEnumerable<Dictionary<string, object>> Page(int startIndex, int pageSize,
            IEnumerable<Dictionary<string, object>> items)
        {
            if (items == null) { return null; }
            
            IEnumerable<Dictionary<string, object>> pagedResults = items;
            // Only the exact all-records shape, PageSize -1 with startIndex 0, skips paging.
            if (pageSize != -1 || startIndex != 0)
            {
                // Here startIndex is a page number, not a row index. For example, pageSize 10 with
                // startIndex 2 skips 20 rows and returns rows 20 to 29.
                pagedResults = pagedResults.Skip(pageSize*startIndex).Take(pageSize);
            }

            return pagedResults;
        }
    }
}
