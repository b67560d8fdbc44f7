/*
 * AssignedRights extended with the principal type, plus factories that grant full or read-only
 * rights to users or groups. Validate runs the base checks first and then rejects a NotSet
 * principal type. GetPrincipalFullRightList maps each id through GetPrincipalFullRights, so both
 * factories produce entries of the same shape.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Security
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    [DebuggerDisplay("PrincipalType={PrincipalType} UserId={UserId} UserDisplayName={UserDisplayName}, GroupId={GroupId} GroupDisplayName={GroupDisplayName}")]
    public class ExtendedPrincipalRights : AssignedRights
    {
        public ExtendedPrincipalRights()
        {

        }
        [DataMember]
        [ProtoMember(1)]
        public AclPrincipalType PrincipalType { get; set; }

        public override void Validate()
        {
            base.Validate();
            // Runs after base.Validate, so failures from the base checks are reported first.
            if (this.PrincipalType == AclPrincipalType.NotSet)
                throw new ArgumentException("Principal type not set for the principal in the extended rights.");
        }

        public static ExtendedPrincipalRights GetPrincipalFullRights(AclPrincipalType principalType, int? userId = null, int? groupId = null, bool readOnly = false)
        {
            // A missing userId or groupId becomes 0, so a user entry carries GroupId 0 and a group
            // entry carries UserId 0.
            ExtendedPrincipalRights extendedRights = new ExtendedPrincipalRights()
            {
                PrincipalType = principalType,
                UserId = userId.GetValueOrDefault(0),
                GroupId = groupId.GetValueOrDefault(0),

                FolderRights = readOnly == true ? AssignedRights.GetReadOnlyFolderRights() : new HashSet<FolderRights> { Nornenia.Security.FolderRights.FullAccess},
                DocumentRights = readOnly == true ? AssignedRights.GetReadOnlyDocumentRights() : new HashSet<DocumentRights> { Nornenia.Security.DocumentRights.FullAccess }
            };
            return extendedRights;
        }

        public static List<ExtendedPrincipalRights> GetPrincipalFullRightList(AclPrincipalType principalType, List<int> userIds = null, List<int> groupIds = null, bool readOnly = false)
        {
            List<ExtendedPrincipalRights> rightList = new List<ExtendedPrincipalRights>();
            // User entries come first, and with both lists null the result is empty. Example:
            // userIds [3] and groupIds [7] give (UserId 3, GroupId 0) then (UserId 0, GroupId 7),
            // both with the same principalType.
            if (userIds != null)
            {
                rightList = userIds.Select(id => GetPrincipalFullRights(principalType, userId: id, readOnly: readOnly)).ToList();
            }
            if (groupIds != null)
            {
                rightList.AddRange(groupIds.Select(id => GetPrincipalFullRights(principalType, groupId: id, readOnly: readOnly)).ToList());
            }
            return rightList;
        }
    }
}
