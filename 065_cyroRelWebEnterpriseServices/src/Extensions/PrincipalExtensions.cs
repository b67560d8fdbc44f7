/*
 * Converts user and group details from the API into principal DTOs. ToPrincipal maps a missing
 * user tenant to -1. The summary mappings read TenantId.Value instead, so they rely on a tenant
 * being present.
 */
using cyroRel.Web.Domain.DTO;

using Nornenia.API;

using System;

namespace cyroRel.Web.EnterpriseServices.Extensions
{
    public static class PrincipalExtensions
    {
        public static UserPrincipalDTO ToPrincipal(this UserDetails userDetails)
        {
            ArgumentNullException.ThrowIfNull(userDetails);

            return new UserPrincipalDTO
            {
                Email = userDetails.Email,
                Id = userDetails.Id,
                TenantId = userDetails.TenantId ?? -1,
                DisplayName = userDetails.DisplayName,
                Description = userDetails.Description
            };
        }

        /// <summary>
        /// Same fields as ToPrincipal, but with no tenant fallback: on a null nullable TenantId,
        /// .Value throws InvalidOperationException.
        /// </summary>
        public static UserPrincipalDTO ToPrincipalSummary(this UserDetails userDetails)
        {
            ArgumentNullException.ThrowIfNull(userDetails);

            return new UserPrincipalDTO
            {
                Id = userDetails.Id,
                TenantId = userDetails.TenantId.Value,
                DisplayName = userDetails.DisplayName,
                Email = userDetails.Email,
                Description = userDetails.Description
            };
        }

        /// <summary>
        /// Reads TenantId.Value in the same way and copies only id, tenant and display name.
        /// </summary>
        public static GroupPrincipalDTO ToPrincipalSummary(this GroupDetails groupDetails)
        {
            ArgumentNullException.ThrowIfNull(groupDetails);

            return new GroupPrincipalDTO
            {
                Id = groupDetails.Id,
                TenantId = groupDetails.TenantId.Value,
                DisplayName = groupDetails.DisplayName
            };
        }
    }
}
