using Nornenia.API;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Share
{
    /// <summary>
    /// A share info read from the server carries its permissions keyed by UnifyUser/UnifyGroup; the share UI and the
    /// share notifications count and compare the Nornenia.API UserDetails/GroupDetails maps, so FixMaps fills those
    /// from the Unify maps (entries already there are kept).
    /// </summary>
    public static class ShareInfoExtensions
    {
        public static GroupDetails ToGroupDetails(this UnifyGroup group)
        {
            if (group == null)
                return null;
            return new GroupDetails
            {
                Id = group.ID,
                Name = group.Name,
                GroupName = group.Name,
                DisplayName = group.DisplayName,
                PrincipalSource = (PrincipalSource)(int)group.Type,
                PrincipalType = PrincipalType.Group,
                TenantId = group.TenantId,
                Guid = group.Guid == Guid.Empty ? null : group.Guid,
                LdapPath = group.LdapPath,
            };
        }

        public static void FixMaps(this DocumentShareInfo info) =>
            Fix(info.UserPermissions, info.GroupPermissions, info.UserDetailsPermissions ??= new(), info.GroupDetailsPermissions ??= new());

        public static void FixMaps(this ElementShareInfo info) =>
            Fix(info.UserPermissions, info.GroupPermissions, info.UserDetailsPermissions ??= new(), info.GroupDetailsPermissions ??= new());

        private static void Fix<T>(Dictionary<UnifyUser, T> users, Dictionary<UnifyGroup, T> groups,
                                   Dictionary<UserDetails, T> userDetails, Dictionary<GroupDetails, T> groupDetails)
        {
            foreach (var kv in users ?? new Dictionary<UnifyUser, T>())
                if (kv.Key != null && !userDetails.Keys.Any(u => u.Id == kv.Key.ID))
                    userDetails.Add(kv.Key.ToUserDetails(), kv.Value);
            foreach (var kv in groups ?? new Dictionary<UnifyGroup, T>())
                if (kv.Key != null && !groupDetails.Keys.Any(g => g.Id == kv.Key.ID))
                    groupDetails.Add(kv.Key.ToGroupDetails(), kv.Value);
        }
    }
}
