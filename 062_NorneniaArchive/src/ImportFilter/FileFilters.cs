/*
 * Decides whether an imported file is allowed by running its name and size through an ordered list
 * of FileTypeFilter rules. The first rule that matches sets the verdict, and AllowIfNotFound
 * applies when no rule matches. The configuration constructor merges a specific config section
 * with an optional general one, putting the specific rules first so they take precedence over the
 * general ones.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Nornenia.Archive.ImportFilter
{
    public class FileFilters
    {
        public List<FileTypeFilter> Filters;
        public bool AllowIfNotFound = true;

        public FileFilters()
        {
            AllowIfNotFound = true;
            Filters = null;
        }

        /// <summary>
        /// filterCsSpecific is dereferenced unconditionally and must not be null, while
        /// filterCsGeneral may be null. AllowIfNotFound is taken from the specific section,
        /// otherwise from the general one, and otherwise defaults to true.
        /// </summary>
        public FileFilters(NorneniaConfigSection.FileFiltersCS filterCsGeneral, NorneniaConfigSection.FileFiltersCS filterCsSpecific)
        {
            if (filterCsSpecific.AllowIfNotFound != null)
            {
                AllowIfNotFound = filterCsSpecific.AllowIfNotFound.Value;
            }
            else
            {
                if (filterCsGeneral == null)
                {
                    AllowIfNotFound = true;
                }
                else
                {
                    AllowIfNotFound = filterCsGeneral.AllowIfNotFound ?? true;
                }
            }

            Filters = new List<FileTypeFilter>();
            foreach (var filterSpecific in filterCsSpecific.FileFilters)
            {
                Filters.Add(new FileTypeFilter(filterSpecific));
            }
            if (filterCsGeneral!=null)
            {
                if (filterCsGeneral.FileFilters != null)
                {
                    foreach (var filterGeneral in filterCsGeneral.FileFilters)
                    {
                        Filters.Add(new FileTypeFilter(filterGeneral));
                    }
                }
            }
        }

        /// <summary>
        /// True only while Filters is null, which only the parameterless constructor leaves; an
        /// empty list built from config does not count as default.
        /// </summary>
        public bool IsDefault { get { return AllowIfNotFound && Filters == null; } }
        
        public bool IsAllowed(string fileName, long fileSize, out FileTypeFilter matchingFilter)
        {
            matchingFilter = null;
            if (Filters == null)
            {
                return AllowIfNotFound;
            }

            // Each filter's Match overwrites allowed only when that filter applies, so with no
            // match the default survives. Example: a deny rule for exe followed by an allow-all
            // rule gives false for "a.exe" and true for "a.txt".
            bool allowed = AllowIfNotFound;
            foreach (var filter in Filters)
            {
                if (filter.Match(ref allowed, fileName, fileSize))
                {
                    matchingFilter = filter;
                    break;
                }
            }
            return allowed;
        }

        public bool IsAllowed(string fileName, long fileSize)
        {
            if (Filters == null)
            {
                return AllowIfNotFound;
            }

            // Same first-match loop as the overload above, but without reporting which filter
            // decided.
            bool allowed = AllowIfNotFound;
            foreach (var filter in Filters)
            {
                if (filter.Match(ref allowed, fileName, fileSize))
                {
                    break;
                }
            }
            return allowed;
        }
    }
}
