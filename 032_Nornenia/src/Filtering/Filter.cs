/*
 * Evaluates an ordered list of filter elements where the first match wins. Each Match overload
 * walks the list in order and returns the first element whose conditions all hold, or null if none
 * do. Each Include overload turns that result into the element's Include flag, or into the
 * caller's default when nothing matched. Values come either from a name-to-object dictionary or
 * from a GetValueByName delegate.
 */
using System;
using System.Collections.Generic;

namespace Nornenia.Filtering
{
    public class Filter
    {
        /// <summary>
        /// Only the reference is stored. The list's own order decides which element wins, and the
        /// elements' Order field is not consulted here.
        /// </summary>
        private IList<FilterElement> filterList;

        public Filter(IList<FilterElement> filterList)
        {
            this.filterList = filterList;
        }

        /// <summary>
        /// Search through string->object dictionary for a filter matching the value
        /// </summary>
        /// <param name="values">Dictionary<String,Object></param>
        /// <returns>first matched FilterElement</returns>
        public FilterElement Match(IDictionary<string, object> values)
        {
            foreach (FilterElement element in filterList)
            {
                if (element.Match(values))
                    return element;
            }
            return null;
        }

        /// <summary>
        /// Search through filter config for filter matching string->object returned by delegate
        /// </summary>
        /// <param name="valueGetter">FilterElement.ValueGetter</param>
        /// <returns>first matched FilterElement</returns>
        public FilterElement Match(FilterElement.GetValueByName valueGetter)
        {
            // Each element calls valueGetter itself, so the delegate can be invoked repeatedly for
            // the same name across elements.
            foreach (FilterElement element in filterList)
            {
                if (element.Match(valueGetter))
                    return element;
            }
            return null;
        }

        public bool Include( IDictionary<string, object> values, bool defaultIfNotFound )
        {
            // Example: if the first matching element has Include false, the result is false even
            // when a later element would include. With no match at all, defaultIfNotFound is
            // returned.
            FilterElement element = Match(values);
            if (element != null)
                return element.Include;
            else
                return defaultIfNotFound;
        }

        public bool Include(FilterElement.GetValueByName valueGetter, bool defaultIfNotFound)
        {
            FilterElement element = Match(valueGetter);
            if (element != null)
                return element.Include;
            else
                return defaultIfNotFound;
        }
    }
}
