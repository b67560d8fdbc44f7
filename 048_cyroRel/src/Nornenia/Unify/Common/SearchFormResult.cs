/*
 * Defines two serializable search types: a result layout with its list of form attributes, and a
 * lookup field. The lookup field has value equality and builds a search lookup value from its own
 * three members. Both types carry protobuf tags, and the lookup field also carries data-contract
 * attributes.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
    [ProtoContract]
    [DebuggerDisplay("{Layout} with {Fields} items")]
    public class SearchFormResult
    {
        /// <summary>
        /// The tag numbers, not the declaration order, fix the wire layout, so renumbering them
        /// breaks data that is already serialized.
        /// </summary>
        [ProtoMember(2)]
        public SearchResultLayout Layout { get; set; }

        [ProtoMember(1)]
        public List<SearchResultFormAttribute> Fields { get; set; }
        /// <summary>
        /// Returns true only for the List layout with no fields; for example, List with a null
        /// Fields gives true and List with one field gives false.
        /// </summary>
        public bool IsDefault()
        {
            if (Layout != SearchResultLayout.List)
                return false;
            // A null Fields makes Any() yield null, which GetValueOrDefault turns into false, so
            // null counts as empty.
            return !(Fields?.Any()).GetValueOrDefault();
        }
    }

    [DataContract]
    [ProtoContract]
    public class SearchLookupField : System.IEquatable<SearchLookupField>
    {
        [DataMember]
        [ProtoMember(1)]
        public int LookupId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string KeyName { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string ValueName { get; set; }

        public bool Equals(SearchLookupField other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // The static string.Equals is ordinal and null-tolerant, so two null names compare
            // equal.
            return LookupId == other.LookupId && string.Equals(KeyName, other.KeyName) && string.Equals(ValueName, other.ValueName);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            return obj is SearchLookupField && Equals((SearchLookupField)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same three members that Equals compares, so equal instances get equal
            // hash codes in sets and dictionaries.
            return System.HashCode.Combine(LookupId, KeyName, ValueName);
        }

        public override string ToString()
        {
            return $"LookupId={LookupId}, KeyName={KeyName}, ValueName={ValueName}";
        }

        /// <summary>
        /// The given values object is stored as is, beside this field's id and names.
        /// </summary>
        public Search.SearchLookupValue CreateSearchValue(object values)
        {
            return new Search.SearchLookupValue
            {
                LookupId = LookupId,
                KeyName = KeyName,
                ValueName = ValueName,
                Values = values
            };
        }
    }
}
