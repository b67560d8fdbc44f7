/*
 * Holds a user's identity as an Id, Name and TenantId that can be serialized with DataContract,
 * plus constant names for the default service accounts. Equals, ==, GetHashCode and CompareTo all
 * use those same three fields, so instances work as dictionary keys and sort keys.
 */
using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive.API
{
    [Serializable]
    [DataContract]
    public class PAUser : IComparable<PAUser>, IEquatable<PAUser>
    {
        #region default users for various NORNENIA services

        public const string SysRoot = "root@ip";
        public const string SysJobs = "sysjobs@ip";
        public const string SysCold = "syscold@ip";
        public const string SysConverter = "sysconverter@ip";

        #endregion

        public PAUser(int id, string name, int tenantId)
        {
            this.Id = id;
            this.Name = name;
            this.TenantId = tenantId;            
        }

        [DataMember]
        public int Id { get; private set; }
        [DataMember]
        public string Name { get; private set; }
        [DataMember]
        public int TenantId { get; private set; }

        public bool IsValid
        {
            // Only the Id is checked: a user with Id 0 is invalid whatever its name or tenant.
            get { return (this.Id != 0); }
        }

        public override string ToString()
        {
            return $"[{Name}|{Id}|{TenantId}]";
        }

        public override int GetHashCode()
        {
            // XORs the hashes of all three fields and leaves out a null Name, so two users that
            // are equal under Equals get the same hash.
            var res = this.Id.GetHashCode() ^ TenantId.GetHashCode();
            if (this.Name != null)
                res ^= Name.GetHashCode();
            return res;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as PAUser);
        }

        #region implementation of IComparable

        public int CompareTo(PAUser other)
        {
            if (other == null)
                return 1;

            // Sorts by Name first, then Id, then TenantId; for example, ("b", 1) sorts after ("a",
            // 9) even though its Id is lower.
            var tmp = string.Compare(this.Name, other.Name);
            if (tmp != 0)
                return tmp;

            tmp = this.Id.CompareTo(other.Id);
            if (tmp != 0)
                return tmp;

            return this.TenantId.CompareTo(other.TenantId);
            
        }
        #endregion

        #region implementation of IEquatable

        public bool Equals(PAUser other)
        {
            // The cast to object keeps this check from calling the overloaded == operator, which
            // would call back into Equals.
            if ((object)other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if ((Id == other.Id) && (TenantId == other.TenantId) 
                && string.Equals(this.Name, other.Name))
                return true;

            return false;
        }

        public static bool operator ==(PAUser a, PAUser b)
        {
            if (ReferenceEquals(a, b))
                return true;

            if (((object)a == null) || ((object)b == null))
                return false;

            return a.Equals(b);
        }

        public static bool operator !=(PAUser a, PAUser b)
        {
            return !(a == b);
        }
        #endregion
    }
}
