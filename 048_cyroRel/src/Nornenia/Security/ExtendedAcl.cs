/*
 * Holds the ACL of one tenant item, identified by type and URI, together with its list of
 * per-principal extended rights. The list is created in the constructor and again after
 * deserialization if it is null, so it is normally non-null. Entries are added through
 * AddOrUpdatePrincipalRights, which validates them and keeps one entry per (GroupId, UserId) pair.
 * A replacement only goes through when its PrincipalType is not higher than the existing one.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics;
using ProtoBuf;

using System.Collections.Generic;
using System.Linq;

namespace Nornenia.Security
{
    [Serializable]
    [DataContract]
    [DebuggerDisplay("Id={Id} TenantId={TenantId} ItemType={ItemType} ItemUri={ItemUri}")]
    [ProtoContract]
    public class ExtendedAcl
    {
        public ExtendedAcl()
        {
            this.PrincipalRights = new List<ExtendedPrincipalRights>();
        }

        /// <summary>
        /// Chains to the parameterless constructor so PrincipalRights is created before the item
        /// fields are set.
        /// </summary>
        public ExtendedAcl(int tenantId, ItemType itemType, string itemUri = null)
            : this()
        {
            this.TenantId = tenantId;
            this.ItemType = itemType;
            this.ItemUri = itemUri;
        }

        [DataMember]
        [ProtoMember(1)]
        public int Id { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int TenantId { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public ItemType ItemType { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public string ItemUri { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public int CreatedBy { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public DateTime CreatedAt { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public List<ExtendedPrincipalRights> PrincipalRights { get; internal set; }

        /// <summary>
        /// Restores an empty list when deserialization skipped the constructor or left the list
        /// null.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            if (this.PrincipalRights == null)
            {
                this.PrincipalRights = new List<ExtendedPrincipalRights>();
            }
        }

        /// <summary>
        /// The list is assigned back because the static overload returns it; when the list is
        /// non-null, that is the same instance.
        /// </summary>
        public void AddOrUpdatePrincipalRights(ExtendedPrincipalRights extendedPrincipalRights)
        {
            extendedPrincipalRights.Validate();
            this.PrincipalRights = AddOrUpdatePrincipalRights(this.PrincipalRights, extendedPrincipalRights);
        }

        public static List<ExtendedPrincipalRights> AddOrUpdatePrincipalRights(List<ExtendedPrincipalRights> extendedPrincipalRightsList, ExtendedPrincipalRights extendedPrincipalRights)
        {
            // A null list is passed through as null instead of throwing, so the new entry is
            // neither validated nor stored.
            if (extendedPrincipalRightsList == null)
            {
                return null;
            }

            extendedPrincipalRights.Validate();

            var existing = extendedPrincipalRightsList.FirstOrDefault(a => a.GroupId == extendedPrincipalRights.GroupId && a.UserId == extendedPrincipalRights.UserId);

            // A new principal is simply appended. For an existing pair, the new entry replaces the
            // old one only if its PrincipalType compares lower or equal. Otherwise the existing
            // entry stays, the new one is dropped without an error, and the list is returned
            // unchanged.
            if (existing == null)
            {
                extendedPrincipalRightsList.Add(extendedPrincipalRights);
            }
            else if (extendedPrincipalRights.PrincipalType <= existing.PrincipalType)  
            {
                extendedPrincipalRightsList.RemoveAll(a => a.GroupId == extendedPrincipalRights.GroupId
                                                  && a.UserId.Equals(extendedPrincipalRights.UserId));
                extendedPrincipalRightsList.Add(extendedPrincipalRights);
            }

            return extendedPrincipalRightsList;
        }
    }
}
