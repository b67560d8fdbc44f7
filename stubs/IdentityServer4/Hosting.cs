// Stand-in for IdentityServer4 4.x (not served by any registry): registration (AddIdentityServer & builder methods) and UseIdentityServer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using IdentityServer4;
using IdentityServer4.Hosting;
using IdentityServer4.Models;
using IdentityServer4.Services;
using IdentityServer4.Stores;
using IdentityServer4.Validation;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.IdentityModel.Tokens;

namespace IdentityServer4.Configuration
{
    public class IdentityServerOptions
    {
        /// <summary>Fixed issuer name; when empty the issuer is the request's scheme, host and base path.</summary>
        public string IssuerUri { get; set; }
        public bool LowerCaseIssuerUri { get; set; } = true;
        public string AccessTokenJwtType { get; set; } = "at+jwt";
        public UserInteractionOptions UserInteraction { get; set; } = new UserInteractionOptions();
    }

    public class UserInteractionOptions
    {
        public string LoginUrl { get; set; } = "/account/login";
        public string LogoutUrl { get; set; } = "/account/logout";
    }
}

namespace IdentityServer4.Hosting
{
    /// <summary>The resources (identity resources, API scopes, API resources) the server knows.</summary>
    public class InMemoryResources
    {
        public List<IdentityResource> IdentityResources { get; } = new List<IdentityResource>();
        public List<ApiScope> ApiScopes { get; } = new List<ApiScope>();
        public List<ApiResource> ApiResources { get; } = new List<ApiResource>();
    }

    /// <summary>The key that signs tokens and is published in the JWKS.</summary>
    public class SigningCredentialStore
    {
        public SigningCredentialStore(SigningCredentials credentials) { Credentials = credentials; }
        public SigningCredentials Credentials { get; }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public interface IIdentityServerBuilder
    {
        IServiceCollection Services { get; }
    }

    internal class IdentityServerBuilder : IIdentityServerBuilder
    {
        public IdentityServerBuilder(IServiceCollection services) { Services = services; }
        public IServiceCollection Services { get; }
    }

    public static class IdentityServerServiceCollectionExtensions
    {
        public static IIdentityServerBuilder AddIdentityServer(this IServiceCollection services, Action<IdentityServer4.Configuration.IdentityServerOptions> setupAction = null)
        {
            var options = new IdentityServer4.Configuration.IdentityServerOptions();
            setupAction?.Invoke(options);
            services.AddSingleton(options);
            services.AddSingleton(new InMemoryResources());
            services.TryAddTransient<IEventService, DefaultEventService>();
            services.TryAddTransient<IIdentityServerInteractionService, DefaultIdentityServerInteractionService>();
            services.TryAddSingleton<GrantStore>();
            services.TryAddTransient<TokenFactory>();
            services.TryAddTransient<TokenEndpoint>();
            services.TryAddTransient<AuthorizeEndpoint>();
            services.TryAddTransient<UserInfoEndpoint>();
            services.TryAddTransient<EndSessionEndpoint>();
            services.AddHttpContextAccessor();
            // Like IdentityServer4: a sign-in cookie and a cookie for external sign-ins.
            services.AddAuthentication(IdentityServerConstants.DefaultCookieAuthenticationScheme)
                .AddCookie(IdentityServerConstants.DefaultCookieAuthenticationScheme, o =>
                {
                    o.LoginPath = options.UserInteraction.LoginUrl;
                    o.LogoutPath = options.UserInteraction.LogoutUrl;
                })
                .AddCookie(IdentityServerConstants.ExternalCookieAuthenticationScheme);
            return new IdentityServerBuilder(services);
        }

        public static IIdentityServerBuilder AddSigningCredential(this IIdentityServerBuilder builder, X509Certificate2 certificate, string signingAlgorithm = SecurityAlgorithms.RsaSha256)
        {
            if (certificate == null) throw new ArgumentNullException(nameof(certificate));
            if (!certificate.HasPrivateKey) throw new InvalidOperationException("X509 certificate does not have a private key.");
            var key = new X509SecurityKey(certificate);
            builder.Services.AddSingleton(new SigningCredentialStore(new SigningCredentials(key, signingAlgorithm)));
            return builder;
        }

        public static IIdentityServerBuilder AddInMemoryIdentityResources(this IIdentityServerBuilder builder, IEnumerable<IdentityResource> resources)
        {
            // The lists are filled only when UseIdentityServer runs, and only if all three are
            // still empty there; IdentityServer4 registers in-memory resource stores that hold the
            // resources as soon as the services are built.
            builder.Services.AddSingleton<IConfigureResources>(new ConfigureResources(r => r.IdentityResources.AddRange(resources)));
            return builder;
        }

        public static IIdentityServerBuilder AddInMemoryApiScopes(this IIdentityServerBuilder builder, IEnumerable<ApiScope> scopes)
        {
            builder.Services.AddSingleton<IConfigureResources>(new ConfigureResources(r => r.ApiScopes.AddRange(scopes)));
            return builder;
        }

        public static IIdentityServerBuilder AddInMemoryApiResources(this IIdentityServerBuilder builder, IEnumerable<ApiResource> apiResources)
        {
            builder.Services.AddSingleton<IConfigureResources>(new ConfigureResources(r => r.ApiResources.AddRange(apiResources)));
            return builder;
        }

        public static IIdentityServerBuilder AddClientStore<T>(this IIdentityServerBuilder builder) where T : class, IClientStore
        {
            // The store is registered as given; IdentityServer4 wraps it in a
            // ValidatingClientStore that checks each client it returns before handing it out.
            builder.Services.AddTransient<IClientStore, T>();
            return builder;
        }

        public static IIdentityServerBuilder AddProfileService<T>(this IIdentityServerBuilder builder) where T : class, IProfileService
        {
            builder.Services.AddTransient<IProfileService, T>();
            return builder;
        }

        public static IIdentityServerBuilder AddExtensionGrantValidator<T>(this IIdentityServerBuilder builder) where T : class, IExtensionGrantValidator
        {
            builder.Services.AddTransient<IExtensionGrantValidator, T>();
            return builder;
        }
    }

    internal interface IConfigureResources { void Apply(InMemoryResources resources); }

    internal sealed class ConfigureResources : IConfigureResources
    {
        private readonly Action<InMemoryResources> _apply;
        public ConfigureResources(Action<InMemoryResources> apply) { _apply = apply; }
        public void Apply(InMemoryResources resources) => _apply(resources);
    }
}

namespace Microsoft.AspNetCore.Builder
{
    public static class IdentityServerApplicationBuilderExtensions
    {
        /// <summary>Adds authentication and the discovery, JWKS, token, authorize, userinfo and end-session endpoints.</summary>
        public static IApplicationBuilder UseIdentityServer(this IApplicationBuilder app)
        {
            var resources = app.ApplicationServices.GetRequiredService<InMemoryResources>();
            if (resources.IdentityResources.Count == 0 && resources.ApiScopes.Count == 0 && resources.ApiResources.Count == 0)
            {
                foreach (var c in app.ApplicationServices.GetServices<IConfigureResources>()) c.Apply(resources);
            }
            if (app.ApplicationServices.GetService<SigningCredentialStore>() == null)
            {
                throw new InvalidOperationException("No signing credential is configured (AddSigningCredential).");
            }
            app.UseAuthentication();
            app.UseMiddleware<IdentityServerMiddleware>();
            return app;
        }
    }
}
