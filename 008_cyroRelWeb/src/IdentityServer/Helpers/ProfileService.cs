/*
 * Supplies IdentityServer with a user's claims and active status by loading the user from the
 * subject ID through ASP.NET Core Identity.
 */
using System.Linq;
using System.Threading.Tasks;
using IdentityServer4.Extensions;
using IdentityServer4.Models;
using IdentityServer4.Services;
using cyroRel.Core.AdminAPI.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;

namespace cyroRel.Web.IdentityServer.Helpers
{
    public class ProfileService : IProfileService
    {
        private readonly IUserClaimsPrincipalFactory<NorneniaUser> claimsFactory;
        private readonly UserManager<NorneniaUser> userManager;

        public ProfileService(
            UserManager<NorneniaUser> userManager,
            IUserClaimsPrincipalFactory<NorneniaUser> claimsFactory, IHttpContextAccessor httpContextAccessor)
        {
            this.userManager = userManager;
            this.claimsFactory = claimsFactory;
        }

        public async Task GetProfileDataAsync(ProfileDataRequestContext context)
        {
            var sub = context.Subject.GetSubjectId();
            var user = await userManager.FindByIdAsync(sub);
            var principal = await claimsFactory.CreateAsync(user);
            var claims = principal.Claims.ToList();
            // Subject claims are added only for types the store principal lacks, so store values
            // win. For example, the host claim added at login survives, while a subject name claim
            // gives way to the store's.
            claims.AddRange(context.Subject.Claims.Where(claim => !principal.Claims.Any(c => c.Type == claim.Type)));

            // Only claim types the request asked for are issued.
            context.IssuedClaims = claims.Where(claim => context.RequestedClaimTypes.Contains(claim.Type)).ToList();
        }

        public async Task IsActiveAsync(IsActiveContext context)
        {
            var sub = context.Subject.GetSubjectId();
            var user = await userManager.FindByIdAsync(sub);
            // A subject is active only while a user with that ID still exists.
            context.IsActive = user != null;
        }
    }
}
