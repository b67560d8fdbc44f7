/*
 * Feature filter, aliased "Client", that decides per request whether a feature is on, using
 * ClientFilterSettings read from the filter's parameters. The checks run in order: a current
 * HttpContext, a detectable browser when browsers are listed, an allowed browser, then an allowed
 * remote IP. After those come the user-related settings. Each failing check logs the feature name
 * and returns false. An empty list means that dimension is unrestricted.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Common.Utils.IP;
using cyroRel.Web.Domain.ConfigDTO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using Serilog.Extensions.Logging;
using Shyjus.BrowserDetection;
using Microsoft.FeatureManagement;

namespace cyroRel.Web.Server.Helpers.FeatureFilters;

/// <summary>
///     https://learn.microsoft.com/en-us/azure/azure-app-configuration/howto-feature-filters-aspnet-core
///     https://learn.microsoft.com/en-us/azure/azure-app-configuration/feature-management-isolation-sibling-apps-aspnet-core-tutorial
/// </summary>
[FilterAlias("Client")]
public class ClientFilter : IFeatureFilter
{
    private readonly IBrowserDetector browserDetector;
    private readonly IHttpContextAccessor httpContextAccessor;
    private readonly IConfiguration configuration;
    private readonly IIPCheckService ipCheckService;
    private readonly IOptions<ForwardedHeadersOptions> forwardedHeadersOptions;
    /// <summary>
    /// Static Serilog logger shared by all instances; for IP resolution it is also wrapped into a
    /// Microsoft ILogger.
    /// </summary>
    private static readonly ILogger logger = Log.ForContext<ClientFilter>();

    public ClientFilter(IBrowserDetector browserDetector,
        IConfiguration configuration,
        IOptions<ForwardedHeadersOptions> forwardedHeadersOptions,
        IIPCheckService ipCheckService,
        IHttpContextAccessor httpContextAccessor)
    {
        this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        this.forwardedHeadersOptions = forwardedHeadersOptions ?? throw new ArgumentNullException(nameof(forwardedHeadersOptions));
        this.ipCheckService = ipCheckService ?? throw new ArgumentNullException(nameof(ipCheckService));
        this.httpContextAccessor = httpContextAccessor ?? throw new ArgumentNullException(nameof(httpContextAccessor));
        this.browserDetector = browserDetector ?? throw new ArgumentNullException(nameof(browserDetector));
    }

    /// Receives a context with the name of the feature being evaluated and a key-value dictionary of values that can be used to calculate feature availability. For example
    /// for a browser target filter, the context will contain user agent value.
    public Task<bool> EvaluateAsync(FeatureFilterEvaluationContext context)
    {
        ArgumentNullException.ThrowIfNull(context);

        // Missing parameters give default settings with empty lists and null AllowOnlyAdmins.
        // Every later check then passes, so the result is true whenever a request is in progress.
        var settings = context.Parameters.Get<ClientFilterSettings>() ?? new ClientFilterSettings();

        // Evaluation outside an HTTP request has no context to inspect, so the feature is reported
        // off.
        if (httpContextAccessor.HttpContext == null)
        {
            logger.Information("Failed FeatureManagement:{featureName} ClientFilter since HttpContext is empty",
                context.FeatureName);
            return Task.FromResult(false);
        }

        // When an allow list exists but no browser name is detected, this fails early.
        // isBrowserAllowed then only compares a name that was actually found.
        if (settings.AllowBrowsers?.Any() == true)
            if (string.IsNullOrEmpty(browserDetector?.Browser?.Name))
            {
                logger.Information("Failed CFeatureManagement:{featureName} ClientFilter since Browser could not be detected",
                    context.FeatureName);
                return Task.FromResult(false);
            }

        // The || short-circuits, so the remote IP is resolved only after the browser check has
        // passed.
        if (!isBrowserAllowed(settings) || !isRemoteIpAllowed(settings))
        {
            logger.Information("Failed FeatureManagement:{featureName} ClientFilter since Client is not allowed",
                context.FeatureName);
            return Task.FromResult(false);
        }

        // We might not have gotten passed the Action's authorization attribute yet, meaning we don't always know if User is authenticated or not :(
        if (requiresAuthenticatedUser(settings))
        {
            // Any of AllowOnlyAdmins, AllowUsers or AllowGroups requires a signed-in user. An
            // anonymous request fails, except for the offline feature.
            if (httpContextAccessor.HttpContext!.User.Identity!.IsAuthenticated == false)
            {
                // The "offline" toggle is compared case-insensitively and stays enabled for
                // anonymous users instead of failing.
                if (context.FeatureName.Equals(FeatureToggle.offline.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    logger.Information(
                        "FeatureManagement/offline can apply certain filters only when User is authenticated (allowGroups, allowUsers or allowOnlyAdmins); enabling feature toggle until user is authenticated.");
                    return Task.FromResult(true);
                }

                logger.Information("Failed FeatureManagement:{featureName} ClientFilter since user is not authenticated",
                    context.FeatureName);
                return Task.FromResult(false);
            }

            throw new InvalidOperationException("User/Group Filters currently disabled.");
        }

        return Task.FromResult(true);
    }

    private bool isBrowserAllowed(ClientFilterSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);

        // Example: AllowBrowsers ["Chrome"] with detected "Firefox" gives false. For a
        // List<string>, Contains compares case-sensitively.
        return !settings.AllowBrowsers.Any()
               || settings.AllowBrowsers.Contains(browserDetector.Browser.Name);
    }

    private bool isRemoteIpAllowed(ClientFilterSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);

        // With neither single IPs nor ranges configured, every address is allowed and no lookup is
        // done.
        if (settings.AllowIPs.Count == 0 && settings.AllowIPRanges.Count == 0)
            return true;

        // The provider adapts the Serilog logger for GetRemoteIp. Its false argument leaves that
        // logger undisposed when the using scope ends the provider.
        using var slp = new SerilogLoggerProvider(logger, false);

        var remoteIp = RemoteIpAddress.GetRemoteIp(
            configuration["Web:useProxy"]?.Equals("true", StringComparison.OrdinalIgnoreCase) ?? false,
            slp.CreateLogger($"{nameof(ClientFilter)}"), httpContextAccessor.HttpContext!, forwardedHeadersOptions.Value);

        // An address that cannot be determined denies access rather than allowing it.
        if (remoteIp == null)
        {
            logger.Warning("Cannot figure out remote IP address: {ip}", remoteIp);
            return false;
        }

        // The address passes if it matches any listed IP or falls in any listed range, as judged
        // by the IP check service.
        return ipCheckService.Contains(remoteIp, settings.AllowIPs.ToList(), settings.AllowIPRanges.ToList());
    }

    /// <summary>
    ///     UserFilter and GroupFilter will need to be enabled in appsettings
    ///     via FeatureFilters section under ClientFilter:feature:...:parameters:Filters
    /// </summary>
    private bool requiresAuthenticatedUser(ClientFilterSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);

        // HasValue means AllowOnlyAdmins set to false still requires authentication. Only null
        // leaves it out.
        return settings.AllowOnlyAdmins.HasValue || settings.AllowUsers.Count > 0 ||
               settings.AllowGroups.Count > 0;
    }
}

/// <summary>
/// Parameters bound from the feature's filter configuration. Every list defaults to empty, meaning
/// no restriction on that dimension.
/// </summary>
public class ClientFilterSettings
{
    public bool? AllowOnlyAdmins { get; set; }

    public IList<string> AllowBrowsers { get; set; } =
        new List<string>();

    public IList<string> AllowIPs { get; set; } = new List<string>();

    public IList<string> AllowIPRanges { get; set; } = new List<string>();

    public IList<int> AllowUsers { get; set; } = new List<int>();

    public IList<int> AllowGroups { get; set; } = new List<int>();
}
