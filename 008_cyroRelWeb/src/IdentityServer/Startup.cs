/*
 * Registers the services of the sign-in server and sets up its request pipeline. ConfigureServices
 * creates a single ConfigService and reads proxy, password, lockout and certificate settings from
 * it while registering; that same instance is registered as a singleton and injected into
 * Configure. Identity users come through the Admin API clients and repository, IdentityServer
 * signs in with the Identity application cookie, and the account pages are served by MVC
 * controllers on the default route.
 */
using System;
using System.Net;
using cyroRel.Core.AdminAPI.ClientSDK;
using cyroRel.Core.AdminAPI.Model;
using cyroRel.Web.Common.Config.HostCertificate;
using cyroRel.Web.Common.Utils.Config;
using cyroRel.Web.Common.Utils.IP;
using cyroRel.Web.Identity.Services;
using cyroRel.Web.IdentityServer.Config;
using cyroRel.Web.IdentityServer.Helpers;
using IdentityModel;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;

namespace cyroRel.Web.IdentityServer
{
    /// <summary>
    /// Joins the parts of the sign-in server: ConfigService (settings and signing certificate),
    /// the IdentityServer registration (ClientStore, ResourcesStore, ProfileService,
    /// ImpersonationGrantValidator), ASP.NET Identity over the Admin API (NorneniaUserStore,
    /// 033 AdminRepository), and the MVC account pages.
    /// </summary>
    public class Startup
    {
        public Startup(IConfiguration configuration, IWebHostEnvironment environment)
        {
            Configuration = configuration;
            Environment = environment;
        }

        public IConfiguration Configuration { get; }
        public IWebHostEnvironment Environment { get; }

        public void ConfigureServices(IServiceCollection services)
        {
            // Created directly rather than resolved, because its settings are needed while
            // services are still being registered.
            var configService = new ConfigService(Configuration, Environment.ContentRootPath);
            services.AddSingleton<IConfigService>(configService);
            services.AddHttpContextAccessor();
            services.AddSingleton<IIPCheckService, IPCheckService>();

            var host = configService.IdentityHostConfig;
            // Without UseProxy no forwarded-header options are set and Configure skips the
            // middleware, so client address and scheme come from the direct connection.
            if (host.UseProxy)
            {
                services.Configure<ForwardedHeadersOptions>(options =>
                {
                    options.ForwardedHeaders = ForwardedHeaders.XForwardedFor | ForwardedHeaders.XForwardedProto;
                    // Only requests from these addresses or networks have their X-Forwarded-For
                    // and X-Forwarded-Proto applied; IPAddress.Parse throws on a malformed entry
                    // when the options are built.
                    host.ProxyIPs.ForEach(ip => options.KnownProxies.Add(IPAddress.Parse(ip)));
                    foreach (var range in host.ProxyIPRanges)
                    {
                        var cidr = CIDRNotation.Parse(range);
                        options.KnownIPNetworks.Add(new System.Net.IPNetwork(cidr.Address, cidr.MaskBits));
                    }
                });
            }

            services.AddLocalization();
            // The code base builds with nullable annotations on; as in the code's own (nullable-free)
            // setting, a non-nullable string is not implicitly a required field.
            services.AddControllersWithViews(options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true);

            // Users and their login data come from the cyroRel Admin API.
            services.AddAdminApiClients(Configuration);
            services.AddTransient<IAdminRepository, AdminRepository>();

            var local = configService.AuthConfig.Local;
            services.AddIdentityCore<NorneniaUser>(options =>
                {
                    // Claim types use the JWT short names, the same names IdentityServer uses for
                    // subject, name, role and e-mail.
                    options.ClaimsIdentity.UserIdClaimType = JwtClaimTypes.Subject;
                    options.ClaimsIdentity.UserNameClaimType = JwtClaimTypes.Name;
                    options.ClaimsIdentity.RoleClaimType = JwtClaimTypes.Role;
                    options.ClaimsIdentity.EmailClaimType = JwtClaimTypes.Email;
                    options.User.AllowedUserNameCharacters = null;
                    options.User.RequireUniqueEmail = false;
                    options.Password.RequiredLength = local.Password.RequiredLength;
                    options.Password.RequireDigit = local.Password.RequireDigit;
                    options.Password.RequireLowercase = local.Password.RequireLowercase;
                    options.Password.RequireUppercase = local.Password.RequireUppercase;
                    options.Password.RequireNonAlphanumeric = local.Password.RequireNonAlphanumeric;
                    options.Lockout.MaxFailedAccessAttempts = local.MaxFailedAccessAttempts;
                    // LockoutMinutes is taken as minutes: a value of 15 locks the account for 15
                    // minutes once MaxFailedAccessAttempts failures are reached.
                    options.Lockout.DefaultLockoutTimeSpan = TimeSpan.FromMinutes(local.LockoutMinutes);
                })
                .AddUserStore<NorneniaUserStore>()
                .AddSignInManager()
                .AddDefaultTokenProviders();
            // Replace swaps the normalizer AddIdentityCore registered, so user and e-mail lookups
            // go through NorneniaLookupNormalizer.
            services.Replace(ServiceDescriptor.Scoped<ILookupNormalizer, NorneniaLookupNormalizer>());

            services.AddIdentityServer(options =>
                {
                    // Same paths as the application cookie below, so IdentityServer's interaction
                    // redirects and cookie challenges reach the same pages.
                    options.UserInteraction.LoginUrl = "/Account/Login";
                    options.UserInteraction.LogoutUrl = "/Account/Logout";
                })
                .AddSigningCredential(configService.Certificate)
                .AddInMemoryIdentityResources(ResourcesStore.GetIdentityResources())
                .AddInMemoryApiScopes(ResourcesStore.GetApiScopes())
                .AddInMemoryApiResources(ResourcesStore.GetApiResources())
                .AddClientStore<ClientStore>()
                .AddProfileService<ProfileService>()
                .AddExtensionGrantValidator<ImpersonationGrantValidator>();

            // The sign-in cookie is ASP.NET Identity's application cookie (as with IdentityServer's
            // ASP.NET Identity integration); the multi-user wizard keeps its own cookie.
            services.AddAuthentication(options =>
                {
                    // Every default points at the Identity application cookie, so sign-in, reading
                    // the user and challenges all go through it, and a challenge redirects to
                    // LoginPath.
                    options.DefaultScheme = IdentityConstants.ApplicationScheme;
                    options.DefaultSignInScheme = IdentityConstants.ApplicationScheme;
                    options.DefaultChallengeScheme = IdentityConstants.ApplicationScheme;
                })
                .AddCookie(LoginConstants.MultiUserSchemeName)
                .AddIdentityCookies();
            services.ConfigureApplicationCookie(options =>
            {
                options.LoginPath = "/Account/Login";
                options.LogoutPath = "/Account/Logout";
            });

            services.AddTransient<AccountService>();
            services.AddTransient<LoginService>();
        }

        public void Configure(IApplicationBuilder app, IConfigService configService)
        {
            // Forwarded headers run first so the path base and IdentityServer's issuer URLs see
            // the client's scheme and address.
            if (configService.IdentityHostConfig.UseProxy)
            {
                app.UseForwardedHeaders();
            }
            if (!String.IsNullOrEmpty(configService.IdentityHostConfig.Basename))
            {
                // Trim('/') normalises the setting: "sso/" and "/sso" both give the path base
                // "/sso".
                app.UsePathBase("/" + configService.IdentityHostConfig.Basename.Trim('/'));
            }
            // Detailed error pages in every environment except Production.
            if (!Environment.IsProduction())
            {
                app.UseDeveloperExceptionPage();
            }

            app.UseStaticFiles();
            app.UseRouting();
            // UseIdentityServer also runs the authentication middleware, so it must sit after
            // UseRouting and before UseAuthorization.
            app.UseIdentityServer();
            app.UseAuthorization();
            app.UseEndpoints(endpoints => endpoints.MapDefaultControllerRoute());
        }
    }
}
