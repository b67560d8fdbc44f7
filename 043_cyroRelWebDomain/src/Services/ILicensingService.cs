/*
 * License checks: the license id, plus edit, create, feature and validity checks, each of which
 * can be asked for a given principal or for none.
 */
using System.Security.Claims;
using cyroRel.Web.Domain.ConfigDTO;

namespace cyroRel.Web.Domain.Services
{
    public interface ILicensingService
    {
        Task<Guid> GetLicenseId(CancellationToken cancellationToken = default);
        Task<bool> AllowEdit(ClaimsPrincipal? principal = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// A caller that omits size passes -1, so an implementation sees -1 rather than zero when
        /// no size is given.
        /// </summary>
        Task<bool> AllowCreate(ClaimsPrincipal? principal = null, long size = -1, CancellationToken cancellationToken = default);
        Task<bool> AllowFeature(FeatureToggle featureToggles, ClaimsPrincipal? principal = null, CancellationToken cancellationToken = default);
        Task<bool> IsValid(ClaimsPrincipal? principal = null, CancellationToken cancellationToken = default);
    }
}
