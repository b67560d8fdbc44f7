using Api = Nornenia.API;
using Svc = cyroRel.API.Service;

namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
    /// <summary>
    /// The revisioning configuration lists users and groups from IUserGroupProvider.UserGroup_ListAsync (Nornenia.API
    /// principals) in UserOrGroupVisual, whose constructors take the principals of the WCF service contract
    /// (cyroRel.API.Service, the same data contract "Nornenia.API" by name). These copy the members UserOrGroupVisual
    /// reads (id, names, source, type, tenant, deletion state; the enums share their numbers) from one to the other.
    /// </summary>
    internal static class ServicePrincipals
    {
        public static Svc.UserDetails ToServiceUserDetails(this Api.UserDetails user)
            => user == null ? null : Fill(new Svc.UserDetails(), user);

        public static Svc.GroupDetails ToServiceGroupDetails(this Api.GroupDetails group)
            => group == null ? null : Fill(new Svc.GroupDetails(), group);

        private static T Fill<T>(T target, Api.PrincipalInfo source) where T : Svc.PrincipalInfo
        {
            target.Id = source.Id;
            target.Name = source.Name;
            target.DisplayName = source.DisplayName;
            target.LogonName = source.LogonName;
            target.Hidden = source.Hidden;
            target.TenantId = source.TenantId;
            target.Deleted = (Svc.UserDeletionState)(int)source.Deleted;
            target.PrincipalSource = (Svc.PrincipalSource)(int)source.PrincipalSource;
            target.PrincipalType = (Svc.PrincipalType)(int)source.PrincipalType;
            return target;
        }
    }
}
