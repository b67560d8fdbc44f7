using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using cyroRel.Utils;

namespace cyroRel.Utils.VirtualDataPresenter
{
    /// <summary>
    /// The implementation of the transfer object to represent data presenter source schema.
    /// </summary>
    [DataContract]
    public class VirtualPresenterSchema: IEquatable<VirtualPresenterSchema>
    {
        /// <summary>
        /// This is presented by the framework
        /// </summary>
        public const string PropertyItemURI = "ITEMURI";

        /// <summary>
        /// This field specifies the property names that serve as primary key for a given set. example, "EmployeeID"
        /// 
        /// It must exactly match a member of the <see cref="PropertyNames"/> collection.
        /// </summary>
        [DataMember]
        public List<string> PrimaryKey { get; set; }

        /// <summary>
        /// This field specifies the name of properties that are part of a given set. example, "EmployeeID", "FirstName"
        /// </summary>
        [DataMember]
        public List<string> PropertyNames { get; set; }

        /// <summary>
        /// This field specifies the type of properties in matching ordering to <see cref="PropertyNames"/>
        /// </summary>
        [DataMember]
        public List<VirtualPresenterPropertyType> PropertyTypes { get; set; }

        public override string ToString()
        {
            return FormatExtensions.FormatToString(this, new {PrimaryKey, PropertyNames, PropertyTypes});
        }

        public override int GetHashCode()
        {
            // The three lists are hashed as list objects and combined with XOR.
            return CommonHelper.SafeHashCodeIfNotNull((object)PrimaryKey) ^
                CommonHelper.SafeHashCodeIfNotNull((object)PropertyNames) ^
                CommonHelper.SafeHashCodeIfNotNull((object)PropertyTypes);
        }

        public override bool Equals(object other)
        {
            if (other == null) {return false;}
            // A non-schema argument becomes null here, so the result is false.
            VirtualPresenterSchema otherConverted = other as VirtualPresenterSchema;
            return Equals(otherConverted);

        }

        public bool Equals(VirtualPresenterSchema other)
        {
            if (other == null) {return false;}
            // A null PropertyTypes list is replaced by an empty one, so null and empty type lists
            // compare equal. Both are compared in order, because types match PropertyNames by
            // position.
            return CommonHelper.OrderedEquals(PrimaryKey, other.PrimaryKey) && CommonHelper.OrderedEquals(PropertyNames, other.PropertyNames) && (PropertyTypes??new List<VirtualPresenterPropertyType>()).SequenceEqual(other.PropertyTypes??new List<VirtualPresenterPropertyType>());
        }

        public static bool operator ==(VirtualPresenterSchema emp1, VirtualPresenterSchema emp2) 
        {
            //check if emp1 is null (object doesn't exist). if so then return default checking functions.
            if (ReferenceEquals(emp1, emp2)) {return true;}
            if (emp1 is null) {return false;}
            if (emp2 is null) {return false;}
            return emp1.Equals(emp2);
        }

        public static bool operator !=(VirtualPresenterSchema emp1, VirtualPresenterSchema emp2) 
        {
            //check if emp1 is null (object doesn't exist). if so then return default checking functions.
            if (ReferenceEquals(emp1, emp2)){ return false;}
            if (emp1 is null){ return true; }
            if (emp2 is null){ return true; }
            return !emp1.Equals(emp2);
        }
    }
}
