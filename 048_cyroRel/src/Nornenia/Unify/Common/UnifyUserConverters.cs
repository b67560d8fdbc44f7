using System;
using Nornenia.API;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// UnifyUser to Nornenia.API.UserDetails (HierarchyProviderCache.SetUnifyUser stores users as UserDetails). The
    /// other direction and the group converter are cyroRel.API.PrincipalInfoConverters. PrincipalSource and UserType
    /// carry the same values (NotSet, database, AD, External).
    /// </summary>
    public static class UnifyUserConverters
    {
        public static UserDetails ToUserDetails(this UnifyUser unifyUser)
        {
            if (unifyUser == null)
                return null;
            return new UserDetails
            {
                Id = unifyUser.ID,
                Name = unifyUser.Name,
                DisplayName = unifyUser.DisplayName,
                Deleted = unifyUser.Deleted ? UserDeletionState.Deleted : UserDeletionState.Active,
                PrincipalSource = (PrincipalSource)(int)unifyUser.Type,
                PrincipalType = PrincipalType.User,
                TenantId = unifyUser.TenantId,
                Guid = unifyUser.Guid == Guid.Empty ? null : unifyUser.Guid,
                LdapPath = unifyUser.LdapPath,
            };
        }
    }
}
