/*
 * Turns an incoming HTTP request into an impersonation token by checking three sources in a fixed
 * order: a Salesforce canvas signed_request form field, a configured request header, then an
 * encrypted "sp" query parameter. A source is only tried when its auth config section is enabled.
 * The first source found decides the outcome, and later sources are not tried even if that one
 * yields null. Each path checks its own preconditions, then asks the token client service for a
 * token for a user name using configured client credentials; errors from that request are logged
 * and become null. An extension method registers the service with its IP check service and a typed
 * HTTP client.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Common.Utils.IP;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.Salesforce;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.Secure;
using cyroRel.Web.Secure.DI;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Serilog;

namespace cyroRel.Web.Server.Services;

/// <summary>
/// Service that is able to resolve an Impersonation token from a Request
/// </summary>
public class ImpersonationService : IImpersonationService
{
    /// <summary>
    /// Static, so a single logger tagged with this class serves all instances.
    /// </summary>
    static readonly ILogger logger = Log.ForContext<ImpersonationService>();

    readonly IConfigService configService;
    readonly IIPCheckService ipCheckService;
    readonly IOptions<Microsoft.AspNetCore.Builder.ForwardedHeadersOptions> forwardedHeadersOptions;
    readonly IImpersonationTokenClientService tokenClientService;
    readonly ISecureParamsHandler secureParamsHandler;

    /// <exception cref="ArgumentNullException"></exception>
    public ImpersonationService(IConfigService configService, IIPCheckService ipCheckService, IOptions<Microsoft.AspNetCore.Builder.ForwardedHeadersOptions> forwardedHeadersOptions, IImpersonationTokenClientService tokenClientService, ISecureParamsHandler secureParamsHandler)
    {
        // Each dependency is required, so a missing registration fails when the service is built
        // rather than on the first request.
        this.configService = configService ?? throw new ArgumentNullException(nameof(configService));
        this.ipCheckService = ipCheckService ?? throw new ArgumentNullException(nameof(ipCheckService));
        this.forwardedHeadersOptions = forwardedHeadersOptions ?? throw new ArgumentNullException(nameof(forwardedHeadersOptions));
        this.tokenClientService = tokenClientService ?? throw new ArgumentNullException(nameof(tokenClientService));
        this.secureParamsHandler = secureParamsHandler ?? throw new ArgumentNullException(nameof(secureParamsHandler));
    }

    /// <inheritdoc />
    public async Task<TokenResult?> GetToken(HttpRequest request, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(request);
        // HasFormContentType is tested before Form because ASP.NET Core throws when Form is read
        // on a request that is not form-encoded.
        if (configService.AuthConfig.Salesforce.Enabled && request.HasFormContentType && request.Form.ContainsKey(@"signed_request"))
        {
            return await getTokenFromSalesforce(request, cancellationToken);
        }
        // A missing HttpImpersonation section counts as disabled, and short-circuiting means
        // HeaderName is only read when the section exists and is enabled.
        if ((configService.AuthConfig.HttpImpersonation?.Enabled ?? false) && request.Headers.ContainsKey(configService.AuthConfig.HttpImpersonation.HeaderName))
        {
            return await getTokenFromHttpImpersonation(request, cancellationToken);
        }
        if ((configService.AuthConfig.SecureParamsImpersonation?.Enabled ?? false) && request.Query.ContainsKey(@"sp"))
        {
            return await getTokenFromSecureParams(request, cancellationToken);
        }
        // Null means no impersonation source matched the request.
        return null;
    }

    async Task<TokenResult?> getTokenFromSalesforce(HttpRequest request, CancellationToken cancellationToken)
    {
        logger.LogDebug(@"Found SF SignedRequest, decoding...");
        var signedAuthentication = new SignedAuthentication(configService.AuthConfig.Salesforce.ConsumerSecret, (string)request.Form[@"signed_request"]!);
        if (!signedAuthentication.IsAuthenticatedCanvasUser)
        {
            // Unlike the other failure paths, a signed request that does not verify throws to the
            // caller instead of returning null.
            throw new ArgumentException(@"Invalid Salesforce signed_request - is the ConsumerSecret correctly configured?");
        }

        logger.LogTrace(@"SF Signed Request: ", signedAuthentication.ToString()!);

        TokenResult? tokenResult = null;
        try
        {
            logger.LogDebug($"Found SF SignedRequest, requesting Identity Token for {{email}}", signedAuthentication.CanvasContextObject!.context.user.email);
            // The user is referenced by email, and the client id and secret come from the
            // HttpImpersonation section, not the Salesforce one. Any exception in this block,
            // including one from reading that config, is caught below and yields null.
            tokenResult = await tokenClientService.GetToken(signedAuthentication.CanvasContextObject.context.user.email!, configService.AuthConfig.HttpImpersonation!.ClientId!, configService.AuthConfig.HttpImpersonation.ClientSecret!, ImpersonationTokenUsernameReferenceType.email, cancellationToken);
            logger.LogDebug("Token received!");
        }
        catch (Exception ex)
        {
            logger.LogError(LoggingEvents.IdentityTokenRequestFailed, ex, $"SalesforceImpersonation failed while requesting from Identity.TokenEndpoint");
        }

        return tokenResult;
    }

    async Task<TokenResult?> getTokenFromHttpImpersonation(HttpRequest request, CancellationToken cancellationToken)
    {
        var httpImpersonation = configService.AuthConfig.HttpImpersonation!;
        // Starts from the direct connection address, which is replaced by the forwarded client
        // address when the host sits behind a proxy.
        var ipAddress = request.HttpContext.Connection.RemoteIpAddress!;
        if (configService.WebHostConfig.UseProxy)
        {
            // When a proxy is configured, a missing forwarded header rejects the request instead
            // of falling back to the proxy's own address.
            if (!request.Headers.TryGetValue(forwardedHeadersOptions.Value.OriginalForHeaderName, out StringValues value))
            {
                logger.LogError($"{{ip}} requested HttpImpersonation and useProxy is true but there is no {forwardedHeadersOptions.Value.OriginalForHeaderName} HTTP header", ipAddress.ToString());
                return null;
            }
            try
            {
                // If the header value cannot be parsed, a FormatException is thrown; it is logged
                // and the request is rejected.
                ipAddress = IPAddressExtensions.ParseIp(value.ToString());
            }
            catch (FormatException)
            {
                logger.LogError($"{{ip}} requested HttpImpersonation but cannot parse '{{proxy_ip}}' from {forwardedHeadersOptions.Value.OriginalForHeaderName} HTTP header", ipAddress.ToString(), value.ToString());
                return null;
            }
        }

        // The resolved address must match one of the allowed single IPs or IP ranges before any
        // token is requested.
        if (!ipCheckService.Contains(ipAddress, httpImpersonation.AllowIPs, httpImpersonation.AllowIPRanges))
        {
            logger.LogError($@"{{ip}} requested HttpImpersonation but requestor not allowed in httpImpersonation:allowIPs/allowIPRanges whitelist", ipAddress.ToString());
            return null;
        }

        TokenResult? tokenResult = null;
        try
        {
            // The header value itself is the user to impersonate, sent as an fqdn reference.
            tokenResult = await tokenClientService.GetToken(request.Headers[httpImpersonation.HeaderName].ToString(), httpImpersonation.ClientId!, httpImpersonation.ClientSecret!, ImpersonationTokenUsernameReferenceType.fqdn, cancellationToken);
        }
        catch (Exception ex)
        {
            logger.LogError(LoggingEvents.IdentityTokenRequestFailed, ex, $"HttpImpersonation failed while requesting from Identity.TokenEndpoint");
        }

        return tokenResult;
    }

    async Task<TokenResult?> getTokenFromSecureParams(HttpRequest request, CancellationToken cancellationToken)
    {
        try
        {
            // Parsing decrypts the parameter; a CryptographicException from it is caught at the
            // end of this method and gives null.
            var sp = secureParamsHandler.Parse(request.Query[@"sp"].ToString())!;
            var remote = request.HttpContext.Connection.RemoteIpAddress!.MapToIPv4().ToString();
            if (!sp.IsValidIP(remote))
            {
                logger.LogError($"SecureParams specifies {sp.IP} which does not match request {request.HttpContext.Connection.RemoteIpAddress.MapToIPv4()}");
                return null;
            }

            // Valid parameters without an impersonation target give null without logging.
            if (string.IsNullOrEmpty(sp.Impersonate))
            {
                return null;
            }

            // The allowed age comes from config, so TimeoutSeconds set to 60 rejects parameters
            // created more than a minute earlier.
            if (sp.IsExpired(configService.AuthConfig.SecureParamsImpersonation!.TimeoutSeconds))
            {
                logger.LogError($"SecureParams older than {configService.AuthConfig.SecureParamsImpersonation!.TimeoutSeconds} seconds - cannot use for impersonating {{impersonation}}", sp.Impersonate);
                return null;
            }

            // we must have a dedicated SecureParams signing secret configured
            if (string.IsNullOrEmpty(configService.GeneralConfig.SecureParamsSecret))
            {
                logger.LogError(@"SecureParamsImpersonation requires a appsettings/General/SecureParamsSecret");
                return null;
            }

            TokenResult? tokenResult = null;
            try
            {
                // Client credentials here come from the SecureParamsImpersonation section.
                var httpImpersonation = configService.AuthConfig.SecureParamsImpersonation!;
                tokenResult = await tokenClientService.GetToken(sp.Impersonate, httpImpersonation.ClientId!, httpImpersonation.ClientSecret!, ImpersonationTokenUsernameReferenceType.fqdn, cancellationToken);
            }
            catch (Exception ex)
            {
                logger.LogError(LoggingEvents.IdentityTokenRequestFailed, ex, $"SecureParamsImpersonation failed while requesting from Identity.TokenEndpoint");
            }

            return tokenResult;
        }
        catch (System.Security.Cryptography.CryptographicException)
        {
            // Only decryption failures are handled here; other exceptions from parsing reach the
            // caller.
            logger.LogError($"Cannot decrypt SecureParams - is SecureParamsSecret correctly configured?");
        }

        return null;
    }
}

/// <summary>
/// Extensions to configure the default IImpersonationService to IServiceCollection
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public static class ImpersonationServiceExtension
{
    /// <summary>
    /// Registers the default ImpersonationService in this IServiceCollection
    /// </summary>
    public static void AddImpersonationService(this Microsoft.Extensions.DependencyInjection.IServiceCollection services)
    {
        services.AddSingleton<IIPCheckService, IPCheckService>();
        // Registers the token client as a typed HTTP client, so it receives an HttpClient from the
        // client factory.
        services.AddHttpClient<IImpersonationTokenClientService, ImpersonationTokenClientService>();
        // As a singleton, the service receives its dependencies once and keeps them for the
        // application's lifetime.
        services.AddSingleton<IImpersonationService, ImpersonationService>();
    }
}
