/*
 * Describes one node of a hierarchy as a data object that both DataContract and protobuf
 * serializers can carry, and gives it value equality over its fields. Equals(TreeItem) holds the
 * comparison rules. The object overload and both operators call it, and GetHashCode hashes the
 * same fields, so a change to the compared fields must be made in all of them together.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using cyroRel.Utils;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Protobuf tags 1 to 10 fix the wire layout. NumberOfChildren and Status carry only
    /// DataMember, so protobuf leaves them out while DataContract serialization still writes them.
    /// </summary>
    [DataContract]
    [ProtoContract]
    [DebuggerDisplay("ID: {ID}, Name: {WebDavName}, ItemURI: {ItemURI}, NumOfChildren: {NumberOfChildren}, ItemStatus: {ItemStatus}")]
    public class TreeItem : IEquatable<TreeItem>
    {
        [DataMember]
        [ProtoMember(1)]
        public int ID { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public string? WebDavName { get; set; }
        [DataMember]
        [ProtoMember(3)]
        public string? ItemURI { get; set; }
        [DataMember]
        [ProtoMember(4)]
        public ElementType ElementType { get; set; }
        [DataMember]
        [ProtoMember(5)]
        public string? IconPath { get; set; }
        [DataMember]
        [ProtoMember(6)]
        public bool Deleted { get; set; }
        [Obsolete("Use HasAnyChild")]
        [DataMember]
        public int NumberOfChildren
        {
            // Derived from HasAnyChild: true gives 1 and false gives 0. The empty setter lets a
            // deserializer assign the member, but the incoming count is discarded and HasAnyChild
            // is unchanged.
            get => (HasAnyChild == true ? 1 : 0);
            set { }
        }
        [DataMember]
        [ProtoMember(7)]
        public bool HasAnyChild { get; set; }
        [Obsolete("Use flags enum ItemStatus")]
        [DataMember]
        public HashSet<HierarchyItemStatus>? Status { get; set; }
        [DataMember]
        [ProtoMember(8)]
        public int SiteId { get; set; }

        [DataMember]
        [ProtoMember(9)]
        public ItemStatuses ItemStatus { get; set; }
        [DataMember]
        [ProtoMember(10)]
        public List<string> CustomStatus { get; set; }
        
        public TreeItem()
        {
        }
        public override string ToString()
        {
            return $"{nameof(TreeItem)}: ID='{ID}', WebDavName='{WebDavName.ToStringEx()}', ItemURI='{ItemURI.ToStringEx()}', ElementType='{ElementType}', IconPath='{IconPath.ToStringEx()}', Deleted='{Deleted}', HasAnyChild='{HasAnyChild}', SiteId='{SiteId}', ItemStatus='{ItemStatus}', CustomStatus='{CustomStatus.ToStringEx()}'";
        }
        /// <summary>
        /// Compares ItemURI through ItemURIEquals rather than ==, and every other field by value.
        /// The cast to object keeps the null check from calling the overloaded == operator, which
        /// would call back into this method.
        /// </summary>
        public bool Equals(TreeItem? toCompare)
        {
            if ((object?) toCompare == null)
                return false;
            // The first two CustomStatus clauses require the list to be null on both sides or on
            // neither, so null against an empty list is unequal. The third clause then compares
            // the lists element by element in order, so ["a","b"] against ["b","a"] is unequal.
            if (ItemURI.ItemURIEquals(toCompare.ItemURI) &&
                ID == toCompare.ID &&
                WebDavName == toCompare.WebDavName &&
                ElementType == toCompare.ElementType &&
                IconPath == toCompare.IconPath &&
                Deleted == toCompare.Deleted &&
                HasAnyChild == toCompare.HasAnyChild &&
                SiteId == toCompare.SiteId &&
                ItemStatus == toCompare.ItemStatus &&
                (CustomStatus == null || toCompare.CustomStatus != null) &&
                (CustomStatus != null || toCompare.CustomStatus == null) &&
                (CustomStatus == null && toCompare.CustomStatus == null || (CustomStatus ?? new List<string>()).SequenceEqual(toCompare.CustomStatus ?? new List<string>())))
                return true;
            else
                return false;
        }
        public override bool Equals(object? obj)
        {
            if (obj == null)
                return false;

            // An argument that is not a TreeItem becomes null here, and the typed Equals then
            // returns false for it.
            var p2 = obj as TreeItem;

            return Equals(p2);
        }
        public static bool operator ==(TreeItem? emp1, TreeItem? emp2)    //compare two objects
        {
            // The casts to object make these null checks compare references instead of recursing
            // into this operator.
            if ((object?) emp1 == null && (object?) emp2 == null)     //both objects are null
                return true;
            if ((object?) emp1 == null)                               //one of them is null
                return false;
            if ((object?) emp2 == null)                               //one of them is null
                return false;
            // The same instance returns true without comparing fields.
            if ((object?) emp1 == (object?) emp2)                     //both objects are the same
                return true;

            return emp1.Equals (emp2);                            // check values
        }
        public static bool operator !=(TreeItem? emp1, TreeItem? emp2)
        {
            // Mirrors operator == with each result inverted, so the two operators always disagree
            // for the same pair.
            if ((object?) emp1 == null && (object?) emp2 == null)
                return false;
            if ((object?) emp1 == null)
                return true;
            if ((object?) emp2 == null)
                return true;
            if ((object?) emp1 == (object?) emp2)
                return false;

            return !emp1.Equals(emp2);
        }
        
        public override int GetHashCode()
        {
            // Hashing CustomStatus must agree with Equals, which compares list contents; two equal
            // items need the same hash. ItemURI is left out, because ItemURIEquals can match
            // differently written URIs.
            return
                ID.GetHashCode() ^
                WebDavName.SafeHashCodeIfNotNull() ^
                ElementType.GetHashCode() ^
                IconPath.SafeHashCodeIfNotNull() ^
                Deleted.GetHashCode() ^
                HasAnyChild.GetHashCode() ^
                SiteId.GetHashCode() ^
                ItemStatus.GetHashCode() ^
                CustomStatus.SafeHashCodeIfNotNull();
        }
    }
}
