/*
 * Registers the identity services and sets up JWT bearer authentication against the configured
 * authority. JwtService, IdentityService and a discovery cache for the authority are added as
 * singletons, and the bearer handler resolves them per request through its events. On each message
 * the handler builds its validation parameters if none are set, then picks the token from a custom
 * header or, on hub paths, from the query string. After validation it accepts only "at+jwt" typed
 * tokens, can keep the raw token on the identity, and lets the identity service replace the
 * principal.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Security;
using System.Security.Claims;
using IdentityModel.Client;
using cyroRel.Web.Common;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.Server.Services;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace cyroRel.Web.EnterpriseServices.Identity;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddCyroRelIdentity(this IServiceCollection services, IConfigService configService)
    {
        // configService is captured by the lambdas below and only read when requests arrive, so a
        // null would otherwise surface much later.
        ArgumentNullException.ThrowIfNull(configService, nameof(configService));

        services.AddImpersonationService();

        services.AddSingleton<IJwtService, JwtService>();
        // The cache fetches the authority's discovery document with clients from
        // IHttpClientFactory and keeps it for one day.
        services.AddSingleton<IDiscoveryCache>(r =>
        {
            var factory = r.GetRequiredService<IHttpClientFactory>();
            return new DiscoveryCache(configService.AuthConfig.Authority, () => factory.CreateClient())
            {
                CacheDuration = TimeSpan.FromDays(1)
            };
        });
        services.AddSingleton<IIdentityService, IdentityService>();

        // This static default is read when handlers are created, so it must be set before
        // authentication runs; claim types such as "sub" then keep their token names.
        JwtSecurityTokenHandler.DefaultMapInboundClaims = false;
        services.AddAuthentication("Bearer")
            .AddJwtBearer(options =>
            {
                options.Authority = configService.AuthConfig.Authority;
                options.Events = new JwtBearerEvents
                {
                    OnMessageReceived = async context =>
                    {
                        // if the validation parameters are not provided, build them
                        if (context.Options.TokenValidationParameters.IssuerSigningKeys == null)
                        {
                            // The built parameters replace those on the shared options, so later
                            // requests skip this step once they carry signing keys.
                            var jwtService = context.HttpContext.RequestServices.GetRequiredService<IJwtService>();
                            context.Options.TokenValidationParameters = await jwtService.GetTokenValidationParameters();
                        }

                        // A token in the custom header overrides one taken from the Authorization
                        // header; the hub check below runs afterwards and wins when both apply.
                        if (configService.AuthConfig.UseCustomAuthHeader && context.Request.Headers.TryGetValue(JwtService.CUSTOM_AUTH_HEADER, out var customToken))
                        {
                            context.Token = customToken.ToString();
                        }

                        PathString path = context.HttpContext.Request.Path;
                        // The prefix joins the basename and the hub base URL, for example "/app"
                        // plus HubBaseUrl; matching is by whole path segments and ignores case.
                        if (path.StartsWithSegments(configService.WebHostConfig.Basename + GeneralConfigDefaults.HubBaseUrl, StringComparison.OrdinalIgnoreCase))
                        {
                            var accessToken = context.Request.Query["access_token"];
                            if (!string.IsNullOrEmpty(accessToken))
                            {
                                context.Token = accessToken;
                            }
                        }
                    },
                    OnTokenValidated = async context =>
                    {
                        // Throwing here fails authentication; either token class must declare typ
                        // "at+jwt", while any other token type skips this check.
                        if (context.SecurityToken is JwtSecurityToken jwtSecurityToken)
                        {
                            if (jwtSecurityToken.Header.Typ?.Equals("at+jwt", StringComparison.OrdinalIgnoreCase) != true)
                            {
                                throw new SecurityException("Token does not have the correct Typ");
                            }
                        }
                        else if (context.SecurityToken is JsonWebToken jsonWebToken)
                        {
                            if (jsonWebToken.Typ?.Equals("at+jwt", StringComparison.OrdinalIgnoreCase) != true)
                            {
                                throw new SecurityException("Token does not have the correct Typ");
                            }
                        }

                        // Only a JsonWebToken is stored, and only when the identity has no
                        // bootstrap context yet.
                        if (context.Options.TokenValidationParameters.SaveSigninToken && context != null)
                        {
                            if (context.SecurityToken is JsonWebToken jwt && context.Principal?.Identity is ClaimsIdentity identity && identity.BootstrapContext == null)
                            {
                                identity.BootstrapContext = jwt.EncodedToken;
                            }
                        }

                        // The provider lookup runs before the identity service swaps the
                        // principal, so it sees the token's own claims.
                        var provider = context.HttpContext.RequestServices.GetRequiredService<IProvider>();
                        await provider.GetProviderFor(context.Principal);

                        var identityService = context.HttpContext.RequestServices.GetRequiredService<IIdentityService>();
                        // The returned principal becomes the authenticated user for the rest of
                        // the request.
                        context.Principal = await identityService.MatchPrincipal(context.Principal);
                    }
                };
            });

        return services;
    }
}
