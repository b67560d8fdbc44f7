using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using cyroRel.Utils;

namespace cyroRel.Utils.VirtualDataPresenter
{
    /// <summary>
    /// The implementation of the transfer object to query the data presenter service.
    /// Contains the filtering information.
    /// </summary>
    [DataContract]
    [KnownType(typeof(List<int>))]
    [KnownType(typeof(List<string>))]
    [KnownType(typeof(List<DateTimeOffset>))]
    [KnownType(typeof(List<long>))]
    [KnownType(typeof(List<DateTime>))]
    [KnownType(typeof(List<TimeSpan>))]
    [KnownType(typeof(List<double>))]
    [KnownType(typeof(List<decimal>))]
    [KnownType(typeof(List<short>))]
    [KnownType(typeof(List<uint>))]
    [KnownType(typeof(List<ulong>))]
    [KnownType(typeof(List<ushort>))]
    [KnownType(typeof(List<byte>))]
    [KnownType(typeof(List<sbyte>))]
    [KnownType(typeof(List<float>))]
    public class VirtualPresenterFilter : IEquatable<VirtualPresenterFilter>
    {
        public VirtualPresenterFilter()
        {
        }

        /// <summary>
        /// Implement a copy constructor due to known problems of serializers handling read only properties.
        /// </summary>
        public VirtualPresenterFilter(VirtualPresenterFilter template)
        {
            // A null template leaves every member at its default, so Operator is Equal and Not is
            // false.
            if (template != null)
            {
                PropertyName = template.PropertyName;
                Operator = template.Operator;
                // Value and Not are copied by reference, so the copy and the template share the
                // same Value instance.
                Value = template.Value;
                Not = template.Not;
            }
        }

        /// <summary>
        /// Requires a client to provide readable property name.
        /// </summary>
        [DataMember]
        public string PropertyName { get; set; }

        /// <summary>
        /// Defines the type of filter matching. Defaults to <see cref="VirtualPresenterFilterOperator.Equal"/>
        /// </summary>
        [DataMember]
        public VirtualPresenterFilterOperator Operator { get; set; }

        /// <summary>
        /// provides filter reference value that matches <see cref="VirtualPresenterSchema"/>
        /// </summary>
        [DataMember]
        public object Value { get; set; }

        /// <summary>
        /// Represents the inverse of <see cref="Operator"/>.
        /// </summary>
        [DataMember]
        public bool Not { get; set; }

        public override string ToString()
        {
            // Only these four members appear in the text, so the result matches what Equals
            // compares.
            return FormatExtensions.FormatToString(this, new { PropertyName, Operator, Value, Not });
        }

        public bool Equals(VirtualPresenterFilter other)
        {
            if (other == null)
            {return false;}
            // Property names compare without regard to case under the current culture. Value goes
            // through CommonHelper.ObjectValueEquals rather than reference equality, so two
            // filters built separately with the same reference value count as equal.
            return string.Equals(PropertyName, other.PropertyName, StringComparison.CurrentCultureIgnoreCase) && Operator == other.Operator && CommonHelper.ObjectValueEquals(Value, other.Value) && Not == other.Not;
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {return false;}
            // A non-filter argument becomes null here, and the typed Equals then returns false.
            VirtualPresenterFilter otherConverted = other as VirtualPresenterFilter;
            return Equals(otherConverted);
        }

        public override int GetHashCode()
        {
            // The four member hashes are combined with XOR. Null members go through
            // CommonHelper.SafeHashCodeIfNotNull instead of being dereferenced.
            return
                CommonHelper.SafeHashCodeIfNotNull((object)PropertyName) ^
                Operator.GetHashCode() ^
                CommonHelper.SafeHashCodeIfNotNull(Value) ^
                Not.GetHashCode();
        }

        public static bool operator ==(VirtualPresenterFilter left, VirtualPresenterFilter right) 
        {
            //check if left is null (object doesn't exist). if so then return default checking functions.
            if (ReferenceEquals(left, right)) {return true;}
            if (left is null) {return false;}
            if (right is null) {return false;}
            return left.Equals(right);
        }

        public static bool operator !=(VirtualPresenterFilter left, VirtualPresenterFilter right) 
        {
            //check if left is null (object doesn't exist). if so then return default checking functions.
            if (ReferenceEquals(left, right)){ return false;}
            if (left is null){ return true; }
            if (right is null){ return true; }
            return !left.Equals(right);
        }
    }
}
