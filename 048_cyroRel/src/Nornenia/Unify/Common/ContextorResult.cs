/*
 * Carries search results grouped by category as data-contract types: ContextorResult pairs a
 * category with its value entries, and each entry snapshots a count and a value from a
 * SearchContextorResultValues along with its category.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
    [DataContract]
    public class ContextorResult
    {

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public List<SearchContextorResultValueViewModel> Values { get; set; }

        public override string ToString()
        {
            return $"{nameof(ContextorResult)}: {nameof(Category)}='{Category.ToStringEx()}', {nameof(Values)}='{Values.ToStringEx()}'";
        }
    }

    [DataContract]
    public class SearchContextorResultValueViewModel
    {
        /// <summary>
        /// scrv must not be null, because its Count and Value are read here. They are read only
        /// once, so later changes to scrv do not reach this entry.
        /// </summary>
        public SearchContextorResultValueViewModel(SearchContextorResultValues scrv, string category)
        {
            Count = scrv.Count;
            Value = scrv.Value;
            Category = category;
        }

        [DataMember]
        public int Count { get; set; }

        /// <summary>
        /// Because this is typed as object, a value type stored here is boxed.
        /// </summary>
        [DataMember]
        public object Value { get; set; }

        [DataMember]
        public string Category { get; set; }

        public override string ToString()
        {
            return $"{nameof(SearchContextorResultValueViewModel)}: {nameof(Count)}='{Count}', {nameof(Value)}='{Value.ToStringEx()}', {nameof(Category)}='{Category.ToStringEx()}'";
        }
    }
}
