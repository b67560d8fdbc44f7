/*
 * A hierarchy item field holding one string, serialised by protobuf and DataContract, that hands
 * the string out through GetValue and compares by value.
 */
using System;
using System.Runtime.Serialization;
using cyroRel.Utils;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// A text field value of a hierarchy item, beside DateTimeExtraField and NumberExtraField (listed in
    /// HierarchyItemExtraField's ProtoInclude 200 / KnownType).
    /// </summary>
    [ProtoContract]
    [DataContract]
    public class TextExtraField : HierarchyItemExtraField, IEquatable<TextExtraField>
    {
        public TextExtraField() : base()
        {
        }

        public TextExtraField(string value) : base()
        {
            Value = value;
        }

        [DataMember, ProtoMember(1)]
        public string Value { get; set; }

        public override object GetValue()
        {
            return Value;
        }

        public override string ToString()
        {
            return String.Format("{0}: Value='{1}'", "TextExtraField", Value.ToStringEx());
        }

        public bool Equals(TextExtraField toCompare)
        {
            if (toCompare == null)
                return false;
            // String == is an ordinal comparison, and two fields with null values count as equal.
            return Value == toCompare.Value;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a TextExtraField, null included, gives false.
            return Equals(obj as TextExtraField);
        }

        public override int GetHashCode()
        {
            // Built from Value alone, matching Equals, so equal fields give the same hash.
            return Value.SafeHashCodeIfNotNull();
        }
    }
}
