using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using cyroRel.Utils;

namespace cyroRel.Utils.VirtualDataPresenter
{
    /// <summary>
    /// The implementation of the transfer object to query the data presenter service.
    /// Contains the sorting information.
    /// </summary>
    [DataContract]
    public class VirtualPresenterSort: IEquatable<VirtualPresenterSort>
    {
        public VirtualPresenterSort()
        {
        }

        /// <summary>
        /// Implement a copy constructor due to known problems of serializers handling read only properties.
        /// </summary>
        public VirtualPresenterSort(VirtualPresenterSort template)
        {
            // A null template leaves PropertyName null and Direction at its default value,
            // Ascending.
            if (template != null)
            {
                PropertyName = template.PropertyName;
                Direction = template.Direction;
            }
        }

        /// <summary>
        /// Represents a property name using the same string contant as used in <see cref="VirtualPresenterSchema.PropertyNames"/>.
        /// </summary>
        [DataMember]
        public string PropertyName { get; set; }

        /// <summary>
        /// The direction of the sort. "ASCENDING" is the default, "DESCENDING" is the alternative.
        /// </summary>
        [DataMember]
        public ListSortDirection Direction { get; set; }

        public override string ToString()
        {
            return FormatExtensions.FormatToString(this, new { PropertyName, Direction });
        }

        public bool Equals(VirtualPresenterSort other)
        {
            if (other == null)
            {return false;}
            // Unlike VirtualPresenterFilter, the property name comparison here is ordinal and
            // case-sensitive.
            return PropertyName == other.PropertyName && Direction == other.Direction;
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {return false;}
            VirtualPresenterSort otherConverted = other as VirtualPresenterSort;
            return Equals(otherConverted);
        }

        public override int GetHashCode()
        {
            // XOR of the name hash (null-safe) and the direction hash.
            return
                CommonHelper.SafeHashCodeIfNotNull((object)PropertyName)^ 
                Direction.GetHashCode();
        }

        public static bool operator ==(VirtualPresenterSort left, VirtualPresenterSort right) 
        {
            //check if left is null (object doesn't exist). if so then return default checking functions.
            if (ReferenceEquals(left, right)) {return true;}
            if (left is null) {return false;}
            if (right is null) {return false;}
            return left.Equals(right);
        }

        public static bool operator !=(VirtualPresenterSort left, VirtualPresenterSort right) 
        {
            //check if left is null (object doesn't exist). if so then return default checking functions.
            if (ReferenceEquals(left, right)){ return false;}
            if (left is null){ return true; }
            if (right is null){ return true; }
            return !left.Equals(right);
        }
    }
}
