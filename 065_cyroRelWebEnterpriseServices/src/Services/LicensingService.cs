/*
 * Answers licence and permission questions by reading the injected licence verifier and wrapping
 * the values in completed tasks. Editing is allowed exactly when the licence is valid. Feature and
 * create checks return true for any arguments, and the principal and cancellation arguments are
 * not consulted by any method.
 */
namespace cyroRel.Web.EnterpriseServices.Services
{
    using System;
    using System.Security.Claims;
    using System.Threading;
    using System.Threading.Tasks;
    using Domain.ConfigDTO;
    using Domain.Services;
    using Microsoft.Extensions.Options;
    using Server.Services;

    /// <summary>Licensing service.</summary>
    public class LicensingService : ILicensingService
    {
        /// <summary>
        /// Source of the licence state; IsValid and LicenseId are read again at each call, so every
        /// answer reflects the verifier's current values rather than a snapshot taken at
        /// construction.
        /// </summary>
        private readonly ILicenseVerifyService licenseVerifyService;


        /// <inheritdoc />
        public LicensingService(ILicenseVerifyService licenseVerifyService)
        {
            this.licenseVerifyService = licenseVerifyService;
        }

        /// <inheritdoc />
        public Task<bool> IsValid(ClaimsPrincipal principal = null, CancellationToken cancellationToken = default)
            => Task.FromResult(licenseVerifyService.IsValid);

        /// <inheritdoc />
        public Task<Guid> GetLicenseId(CancellationToken cancellationToken = default)
            => Task.FromResult(licenseVerifyService.LicenseId);

        /// <inheritdoc />
        public Task<bool> AllowEdit(ClaimsPrincipal principal = null, CancellationToken cancellationToken = default)
            => IsValid(principal, cancellationToken);

        /// <inheritdoc />
        public Task<bool> AllowFeature(FeatureToggle featureToggles, ClaimsPrincipal principal = null, CancellationToken cancellationToken = default)
            => Task.FromResult(true);

        /// <inheritdoc />
        public Task<bool> AllowCreate(ClaimsPrincipal principal = null, long size = -1, CancellationToken cancellationToken = default)
            => Task.FromResult(true);
    }
}
