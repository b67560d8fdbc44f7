/*
 * Caches lists of ElementFormatInfo by site id and hierarchy id in a two-level dictionary. The
 * indexer reads through TryGetValue and creates a site's inner dictionary on first write.
 * Assigning null removes the entry instead of storing it.
 */
namespace cyroRel.Plugins.CommandAction.ExportImport
{
    using System.Collections.Generic;
    using System.Linq;

    using Nornenia.Unify.Common;

    public class FormatCache
    {
        private readonly Dictionary<int, Dictionary<int, List<ElementFormatInfo>>> _cache = new Dictionary<int, Dictionary<int, List<ElementFormatInfo>>>();

        public bool TryGetValue(int siteId, int hierarchyId, out List<ElementFormatInfo> formats)
        {
            if (_cache.TryGetValue(siteId, out Dictionary<int, List<ElementFormatInfo>> siteCache)
                && siteCache.TryGetValue(hierarchyId, out List<ElementFormatInfo> foundFormats))
            {
                formats = foundFormats;
                return true;
            }

            formats = null;
            return false;
        }

        public List<ElementFormatInfo> this[int siteId, int hierarchyId]
        {
            get => TryGetValue(siteId, hierarchyId, out List<ElementFormatInfo> foundFormats)
                ? foundFormats
                : null;

            set
            {
                // A non-null list is stored by reference and replaces any earlier list for the
                // same pair.
                if (value != null)
                {
                    if (!_cache.TryGetValue(siteId, out Dictionary<int, List<ElementFormatInfo>> siteCache))
                    {
                        _cache[siteId] = siteCache = new Dictionary<int, List<ElementFormatInfo>>();
                    }

                    siteCache[hierarchyId] = value;
                }
                else
                {
                    if (_cache.TryGetValue(siteId, out Dictionary<int, List<ElementFormatInfo>> siteCache))
                    {
                        siteCache.Remove(hierarchyId);
                        // Suppose hierarchy 7 is the only entry under site 5. Setting [5, 7] and
                        // then clearing [5, 7] leaves no site 5 entry at all.
                        if (!siteCache.Any())
                        {
                            _cache.Remove(siteId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The lists are flattened lazily, so changing the cache while enumerating makes the
        /// dictionary enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerable<ElementFormatInfo> Items => _cache.Values.SelectMany(a => a.Values).SelectMany(a => a);
    }
}
