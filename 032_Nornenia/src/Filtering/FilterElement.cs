/*
 * An element matches only when each of its FilterConditions accepts the value looked up under that
 * condition's Name. Checking stops at the first failure, and an empty condition list matches
 * anything.
 */
using System.Collections.Generic;

namespace Nornenia.Filtering
{
    public class FilterElement
    {
        public delegate object GetValueByName(string name);

        public bool Include;
        public int Order;
        public List<FilterCondition> FilterConditions;

        public FilterElement()
        {
        }

        public bool Match(IDictionary<string,object> values)
        {
            foreach (FilterCondition condition in FilterConditions)
            {
                // The dictionary indexer throws when a condition's name is absent, rather than
                // counting that as a failed match.
                if (!condition.Match(values[condition.Name]))
                    return false;
            }
            return true;
        }

        public bool Match(GetValueByName valueGetter)
        {
            foreach (FilterCondition condition in FilterConditions)
            {
                // Whatever the delegate returns, null included, is handed to the condition
                // unchanged.
                object value = valueGetter(condition.Name);
                if (!condition.Match(value))
                    return false;
            }
            return true;
        }
    }
}
