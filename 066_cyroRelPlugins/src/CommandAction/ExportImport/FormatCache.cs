/*
 * Caches lists of ElementFormatInfo per site and hierarchy in a two-level dictionary. An indexer
 * reads entries and, on assignment, adds, replaces or (given null) removes them. A flat view
 * exposes every cached item.
 */
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
    public class FormatCache
    {
        /// <summary>
        /// The outer key is the site ID and the inner key is the hierarchy ID.
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, List<ElementFormatInfo>>> _cache = new Dictionary<int, Dictionary<int, List<ElementFormatInfo>>>();

        public bool TryGetValue(int siteId, int hierarchyId, out List<ElementFormatInfo> formats)
        {
            if(_cache.TryGetValue(siteId, out var dictionary) && 
                dictionary.TryGetValue(hierarchyId, out formats))
            {
                return true;   
            }
            formats = null;
            return false;
        }

        public List<ElementFormatInfo> this[int siteId, int hierarchyId]
        {
            get
            {
                // A missing entry reads as null, the same value that removes an entry when
                // assigned.
                if (TryGetValue(siteId, hierarchyId, out var formats))
                {
                    return formats;
                }
                else
                {
                    return null;
                }
            }
            // Assigning a list adds or replaces it and creates the site's inner dictionary on
            // first use. Assigning null removes the entry, and the site is dropped once its last
            // hierarchy goes, so no empty inner dictionary stays behind. For example, if site 1
            // holds only hierarchy 2, this[1, 2] = null removes site 1 entirely.
            set
            {
                if (value != null)
                {
                    // Add or create
                    if (_cache.TryGetValue(siteId, out var dictionary) == false)
                    {
                        _cache[siteId] = dictionary = new Dictionary<int, List<ElementFormatInfo>>();
                    }

                    dictionary[hierarchyId] = value;
                }
                else
                {
                    // Remove
                    if (_cache.TryGetValue(siteId, out var dictionary))
                    {
                        dictionary.Remove(hierarchyId);
                        if(dictionary.Any() == false)
                        {
                            _cache.Remove(siteId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every cached list is flattened into one lazy sequence, read again from the dictionaries
        /// on each enumeration.
        /// </summary>
        public IEnumerable<ElementFormatInfo> Items => _cache.Values.SelectMany(a => a.Values).SelectMany(a => a);
    }
}
