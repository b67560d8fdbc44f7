/*
 * Represents one navigable site as a serializable value, made of a WebDav name, an item URI, a
 * site type and a hierarchy id, and the same four members drive both equality and hashing. The
 * class supports both DataContract and protobuf serialization, and the private parameterless
 * constructor stops outside code from creating an empty instance. Of the two public constructors,
 * one works out HierarchyId by parsing itemUri and the other takes it as given.
 */
using cyroRel.Utils;
using ProtoBuf;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Identifies a 'site' - anything you can navigate to in the tree such as the Root, a Site column,
    /// or one of the main folders. It also contains the site type, as well as the data parameters
    /// - the 'ItemURI' for the selected item.
    /// </summary>
    [DataContract]
    [ProtoContract]
    [DebuggerDisplay("WebDavName: {WebDavName}, SiteType: {SiteType}, ItemUri: {ItemUri}, HierarchyId: {HierarchyId}")]    
    public class SiteItem : IEquatable<SiteItem>
    {
        public const string WebDavPathGlobalSites = "GLOBALSITE";
        public const string WebDavPathMySites = "MYSITE";
        public const string WebDavPathSharedSites = "SHARESITE";
        public const string WebDavPathMailBox = "MAILBOX";
        public const string WebDavPathRecycleBin = "RECYCLEBIN";

        #region constructors & destructors

        private SiteItem()
        {
        }

        public SiteItem(string webDavName, string itemUri, HierarchySiteType type)
        {
            WebDavName = webDavName;
            ItemUri = itemUri;
            SiteType = type;
            // HierarchyId is read from the parsed itemUri, so it matches ItemUri; when the id is
            // already known, use the four-argument constructor instead.
            HierarchyId = new CommonItemURI.ItemURI(itemUri).HierarchyID;
        }

        public SiteItem(string webDavName, string itemUri, HierarchySiteType type, int hierarchyId)
        {
            WebDavName = webDavName;
            ItemUri = itemUri;
            SiteType = type;
            HierarchyId = hierarchyId;
        }

        #endregion

        #region other functions

        public override String ToString()
        {
            // Null strings are shown as <null>, so a missing value can be told apart from an empty
            // one.
            return $"{nameof(SiteItem)}: WebDavName='{WebDavName ?? "<null>"}', ItemUri='{ItemUri ?? "<null>"}', SiteType='{SiteType}', HierarchyId='{HierarchyId}'";
        }

        /// <summary>
        /// Equal only when all four members match; strings are compared by value with ==, so two
        /// null names count as equal.
        /// </summary>
        public bool Equals(SiteItem toCompare)
        {
            if (toCompare is null)
                return false;

            return WebDavName == toCompare.WebDavName &&
                   ItemUri == toCompare.ItemUri &&
                   SiteType == toCompare.SiteType && 
                   HierarchyId == toCompare.HierarchyId;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // For an object of another type, as gives null, which the typed Equals turns into
            // false.
            var other = obj as SiteItem;

            return Equals(other);
        }

        public static bool operator ==(SiteItem emp1, SiteItem emp2)
        {
            if (emp1 is null && emp2 is null)
                return true;

            if (emp1 is null)
                return false;
            
            if (emp2 is null)
                return false;
            
            // When both sides are the same instance, this returns true without comparing any
            // members.
            if (ReferenceEquals(emp1, emp2))
                return true;

            return emp1.Equals(emp2);
        }

        /// <summary>
        /// Mirrors == case by case and returns the opposite result in every case.
        /// </summary>
        public static bool operator !=(SiteItem emp1, SiteItem emp2)
        {
            if (emp1 is null && emp2 is null)
                return false;

            if (emp1 is null)
                return true;

            if (emp2 is null)
                return true;

            if (ReferenceEquals(emp1, emp2))
                return false;

            return !emp1.Equals(emp2);
        }

        /// <summary>
        /// The hash XORs the four member hashes; the properties are settable, so changing one after
        /// the item is stored in a hash set or dictionary key makes it unfindable.
        /// </summary>
        public override int GetHashCode()
        {
            // GetHashCode for strings won't throw exceptions when null
            // ReSharper disable once NonReadonlyMemberInGetHashCode
            var webDavNameHash = WebDavName.SafeHashCodeIfNotNull();
            // ReSharper disable once NonReadonlyMemberInGetHashCode
            var itemUriHash = ItemUri.SafeHashCodeIfNotNull();
            return ((webDavNameHash ^ itemUriHash) ^ SiteType.GetHashCode()) ^ HierarchyId.GetHashCode() ;
        }


        #endregion

        #region properties


        /// <summary>
        /// webDavPath is the webDav name of the folder where this site is stored.
        /// </summary>

        [DataMember]
        [ProtoMember(4)]
        public string WebDavName { get; set; }

        /// <summary>
        /// The protobuf tags (1 HierarchyId, 2 ItemUri, 3 SiteType, 4 WebDavName) identify the
        /// fields on the wire, so renumbering them makes data serialized earlier unreadable.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public string ItemUri { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public HierarchySiteType SiteType { get; set; }

        [DataMember]
        [ProtoMember(1)]
        public int HierarchyId { get; set; }

        #endregion
    }
}
