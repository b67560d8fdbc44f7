using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// User record with value equality over all serialized members, delegated to UnifyUserComparer
    /// so Equals and GetHashCode always agree.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class UnifyUser : IEquatable<UnifyUser>
    {
        //Remark: ProtoMember IDs are very important in regards to binary serialization!
        //They must not be changed for entries that might be still available in the
        //active database, since after the change it won't deserialize anymore!!
        //When new properties need to be added, they should always have a greater ID
        //than all existing ones. And if old entries are removed, their IDs must
        //NEVER EVER EVER be reused!

        [DataMember]
        [ProtoMember(3)]
        public Guid Guid { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public string LdapPath { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public int ID { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public string Name { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string DisplayName { get; set; }

        [DataMember]
        [ProtoMember(1)]
        public bool Deleted { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public UserType Type { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public int TenantId { get; set; }

        public UnifyUser()
        {
        }

        public UnifyUser(int id, string name, string displayName)
        {
            ID = id;
            Name = name;
            DisplayName = displayName;
        }

        /// <summary>
        /// With no display name given, the name is copied into DisplayName so DisplayName is never
        /// left null by this constructor.
        /// </summary>
        public UnifyUser(int id, string name)
        {
            ID = id;
            Name = name;
            DisplayName = name;
        }

        /// <summary>
        /// Null or empty input gives a new empty list, never null. Order follows the input list and
        /// duplicates are kept.
        /// </summary>
        public static List<int> UserIdsFromUserList(List<UnifyUser> userList)
        {
            if (userList == null || userList.Count < 1)
            {
                return new List<int>();
            }

            List<int> result = new List<int>(userList.Count);
            foreach (var user in userList)
            {
                result.Add(user.ID);
            }
            return result;
        }

        public override string ToString()
        {
            return $"{nameof(UnifyUser)}: {nameof(Guid)}='{Guid.ToStringEx()}', {nameof(LdapPath)}='{LdapPath.ToStringEx()}', {nameof(ID)}='{ID}'"
                + $", {nameof(Name)}='{Name.ToStringEx()}', {nameof(DisplayName)}='{DisplayName.ToStringEx()}', {nameof(Deleted)}='{Deleted}', {nameof(Type)}='{Type}', {nameof(TenantId)}='{TenantId}'";
        }

        public bool Equals(UnifyUser other)
        {
            return _comparer.Equals(this, other);
        }

        public override bool Equals(object obj)
        {
            // The exact type must match, so a subclass instance never equals a UnifyUser even with
            // identical fields.
            return obj?.GetType() == typeof(UnifyUser) && _comparer.Equals(this, (UnifyUser)obj);
        }

        public override int GetHashCode()
        {
            return _comparer.GetHashCode(this);
        }

        /// <summary>
        /// Objects used as dictionary keys or set members must not have their properties changed,
        /// because the hash covers every field.
        /// </summary>
        private static readonly UnifyUserComparer _comparer = new UnifyUserComparer();
    }
}
