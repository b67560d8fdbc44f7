/*
 * Serializable group record with value equality, plus the comparers that define that equality for
 * groups and their users. UnifyGroup forwards Equals and GetHashCode to a shared
 * UnifyGroupComparer, which compares every field and delegates each member user to an
 * IEqualityComparer of UnifyUser, by default UnifyUserComparer. Static helpers build timestamped
 * group names and pull ID lists. Both DataContract and protobuf attributes are present, so the
 * ProtoMember numbers are part of the stored binary format.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
    [DataContract]
    [ProtoContract]
    public class UnifyGroup : IEquatable<UnifyGroup>
    {
        /// <summary>
        /// Prefixes used by the name builders below; the name part and a tick count follow after an
        /// underscore.
        /// </summary>
        private const string SiteOwnerGroupPrefix = "owners_";
        private const string ShareGroupPrefix = "share_";

        [DataMember]
        [ProtoMember(1)]
        public Guid Guid { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string LdapPath { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public int ID { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public string Name { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public string DisplayName { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public UserType Type { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public List<UnifyUser> Users { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public int TenantId { get; set; }

        public UnifyGroup()
        {
        }

        public UnifyGroup(int id, string name, string displayName)
        {
            ID = id;
            Name = name;
            DisplayName = displayName;
        }

        public UnifyGroup(int id, string name)
        {
            ID = id;
            Name = name;
            DisplayName = name;
        }

        /// <summary>
        /// Example: siteName "hr" gives "owners_hr_" followed by the current DateTime.Now.Ticks, so
        /// names built at different moments differ.
        /// </summary>
        public static string SiteOwnerGroupName(string siteName)
        {
            return SiteOwnerGroupPrefix + siteName + "_" + DateTime.Now.Ticks;
        }

        public static string ShareGroupName(int elementId)
        {
            return ShareGroupName(elementId.ToString());
        }

        public static string ShareGroupName(string itemId)
        {
            return ShareGroupPrefix + itemId + "_" + DateTime.Now.Ticks;
        }

        /// <summary>
        /// Null or empty input yields a new empty list rather than null; otherwise IDs are copied
        /// in list order, duplicates kept.
        /// </summary>
        public static List<int> GroupIdsFromGroupList(List<UnifyGroup> groupList)
        {
            if (groupList == null || groupList.Count < 1)
            {
                return new List<int>();
            }

            List<int> result = new List<int>(groupList.Count);
            foreach (var user in groupList)
            {
                result.Add(user.ID);
            }
            return result;
        }

        public override string ToString()
        {
            return $"{nameof(UnifyGroup)}: {nameof(Guid)}='{Guid.ToStringEx()}', {nameof(LdapPath)}='{LdapPath.ToStringEx()}', {nameof(ID)}='{ID}'"
                + $", {nameof(Name)}='{Name.ToStringEx()}', {nameof(DisplayName)}='{DisplayName.ToStringEx()}', {nameof(Type)}='{Type}', {nameof(Users)}='{Users.ToStringEx()}', {nameof(TenantId)}='{TenantId}'";
        }

        public bool Equals(UnifyGroup other)
        {
            return _comparer.Equals(this, other);
        }

        public override bool Equals(object obj)
        {
            // Requires the exact runtime type, so an instance of a subclass never equals a
            // UnifyGroup through this overload.
            return obj?.GetType() == typeof(UnifyGroup) && _comparer.Equals(this, (UnifyGroup)obj);
        }

        public override int GetHashCode()
        {
            return _comparer.GetHashCode(this);
        }

        /// <summary>
        /// One shared comparer using the default UnifyUserComparer for member users.
        /// </summary>
        private static readonly UnifyGroupComparer _comparer = new UnifyGroupComparer();
    }

    public class UnifyUserComparer : IEqualityComparer<UnifyUser>
    {
        public bool Equals(UnifyUser x, UnifyUser y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // Every field takes part, including Deleted, so a user and its deleted copy are
            // unequal.
            return x.Guid == y.Guid
                && x.LdapPath == y.LdapPath
                && x.ID == y.ID
                && x.Name == y.Name
                && x.DisplayName == y.DisplayName
                && x.Deleted == y.Deleted
                && x.Type == y.Type
                && x.TenantId == y.TenantId;
        }

        public int GetHashCode(UnifyUser obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // XOR of field hashes, with null fields counting as 0. Equal users give equal hashes
            // because the same fields feed both methods.
            return getSafeHashCode(obj.Guid)
                   ^ getSafeHashCode(obj.LdapPath)
                   ^ getSafeHashCode(obj.ID)
                   ^ getSafeHashCode(obj.Name)
                   ^ getSafeHashCode(obj.DisplayName)
                   ^ getSafeHashCode(obj.Deleted)
                   ^ getSafeHashCode(obj.Type)
                   ^ getSafeHashCode(obj.TenantId);
        }

        private int getSafeHashCode(object obj)
        {
            return obj?.GetHashCode() ?? 0;
        }
    }

    public class UnifyGroupComparer : IEqualityComparer<UnifyGroup>
    {
        /// <summary>
        /// Comparer applied to each member user; the constructor falls back to the shared
        /// UnifyUserComparer when none is given.
        /// </summary>
        public readonly IEqualityComparer<UnifyUser> BaseComparer;

        public UnifyGroupComparer(IEqualityComparer<UnifyUser> baseComparer = null)
        {
            BaseComparer = baseComparer ?? _defaultBaseComparer;
        }

        public bool Equals(UnifyGroup x, UnifyGroup y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return x.Guid == y.Guid
                && x.LdapPath == y.LdapPath
                && x.ID == y.ID
                && x.Name == y.Name
                && x.DisplayName == y.DisplayName
                && x.Type == y.Type
                && equals(x.Users, y.Users)
                && x.TenantId == y.TenantId;
        }

        /// <summary>
        /// Null and empty user lists count as equal. Non-empty lists must have the same length and
        /// match position by position, so the same users in a different order are unequal.
        /// </summary>
        private bool equals(List<UnifyUser> x, List<UnifyUser> y)
        {
            bool xIsNullOrEmpty = x == null || x.Count == 0;
            bool yIsNullOrEmpty = y == null || y.Count == 0;
            if (xIsNullOrEmpty && yIsNullOrEmpty)
            {
                return true;
            }
            if (xIsNullOrEmpty || yIsNullOrEmpty)
            {
                return false;
            }

            // Length must match before the pairwise pass, because it indexes y with x's positions.
            if (x?.Count != y?.Count)
            {
                return false;
            }

            return x.Select((a, i) => BaseComparer.Equals(a, y[i])).All(a => a);
        }

        public int GetHashCode(UnifyGroup obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // Hash for Users comes from the list overload below, not from List's reference hash,
            // so groups with equal user lists hash alike.
            return getSafeHashCode(obj.Guid)
                   ^ getSafeHashCode(obj.LdapPath)
                   ^ getSafeHashCode(obj.ID)
                   ^ getSafeHashCode(obj.Name)
                   ^ getSafeHashCode(obj.DisplayName)
                   ^ getSafeHashCode(obj.Type)
                   ^ getSafeHashCode(obj.Users)
                   ^ getSafeHashCode(obj.TenantId);
        }

        private int getSafeHashCode(object obj)
        {
            return obj?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Null users are skipped and user hashes are XORed, so order does not matter; null and
        /// empty lists both give 0, matching the equality rule. Two identical users cancel: h ^ h =
        /// 0.
        /// </summary>
        private int getSafeHashCode(List<UnifyUser> obj)
        {
            return obj?.Where(a => a != null).Select(a => BaseComparer.GetHashCode(a)).Aggregate(0, (x, y) => x ^ y) ?? 0;
        }

        private static readonly UnifyUserComparer _defaultBaseComparer = new UnifyUserComparer();
    }
}
