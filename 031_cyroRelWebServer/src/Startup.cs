/*
 * Configures the ASP.NET Core web host in two passes that the runtime makes in order:
 * ConfigureServices, then Configure. ConfigureServices builds one ConfigService from
 * configuration, logs runtime and configuration details, and registers services: proxy handling, a
 * CORS policy, MVC with Newtonsoft converters, caches, domain, workflow and enterprise services,
 * tus uploads, antiforgery, HSTS, secure parameters and SignalR notifications. Configure receives
 * that same ConfigService from the container and builds the request pipeline. Its middleware order
 * matters: forwarded headers and rewrites come before the path base, and routing, CORS,
 * authentication and authorization come before static files, tus and the endpoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.AspNetCore.HttpsPolicy;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Rewrite;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Serilog;
using Serilog.Events;
using tusdotnet;
using JSNLog;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.Helpers.Converters;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.Secure;
using cyroRel.Web.Secure.DI;
using cyroRel.Web.Server.Enterprise.Helpers;
using cyroRel.Web.Server.Helpers;
using cyroRel.Web.Server.Services;
using cyroRel.Web.Server.Services.Notification;
using cyroRel.Web.Server.Services.Salesforce;
using cyroRel.Web.Server.Tus;
using cyroRel.Web.Server.Tus.Abstractions;
using cyroRel.Web.Common.Utils.Services;
using Destructurama;
using Microsoft.AspNetCore.SignalR;
using cyroRel.Web.Common.Utils.IP;
using cyroRel.Web.Server.Extensions;
using Microsoft.Extensions.Caching.Memory;

namespace cyroRel.Web.Server
{
    /// <summary>
    /// Host startup class: the constructor runs first, then ConfigureServices registers services,
    /// then Configure builds the middleware pipeline from them.
    /// </summary>
    public class Startup
    {
        #region Constructors

        public Startup(IWebHostEnvironment env, IConfiguration configuration)
        {
            ArgumentNullException.ThrowIfNull(env);
            ArgumentNullException.ThrowIfNull(configuration);

            // Overrides the host's content root, so relative paths resolved later, such as the
            // wwwroot fallback in Configure, are based on Program.PathToContentRoot.
            env.ContentRootPath = Program.PathToContentRoot;
            Configuration = configuration;
        }

        #endregion Constructors

        #region Public Properties

        public IConfiguration Configuration { get; }

        #endregion Public Properties

        #region Public Methods

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            // Register Config Service
            var configService = new ConfigService(Configuration);
            // The same instance is read directly for the rest of ConfigureServices and is the
            // singleton that Configure later receives as a parameter.
            services.AddSingleton<IConfigService>(configService);

            // Log infrastructure details
            _logger.LogInformation("Framework: " + RuntimeInformation.FrameworkDescription);
            _logger.LogInformation("OS: " + Environment.OSVersion.VersionString);
            _logger.LogInformation("OSDescription: " + RuntimeInformation.OSDescription);
            _logger.LogInformation($"OSArchitecture: {RuntimeInformation.OSArchitecture}");
            _logger.LogInformation($"ProcessArchitecture: {RuntimeInformation.ProcessArchitecture}");

            // Log configuration
            _logger.LogInformation("Identity Authority: " + configService.AuthConfig.Authority);
            // Because of the null-conditional call, a missing cyroRelWeb URL logs the label with
            // nothing after it instead of throwing.
            _logger.LogInformation("Self hosting on: " + configService.UrlsConfig.cyroRelWeb?.ToString());
            _logger.LogInformation("Behind Proxy: " + configService.WebHostConfig.UseProxy.ToString());
            _logger.LogInformation("Basename: " + (string.IsNullOrEmpty(configService.WebHostConfig.Basename) ? "(root)" : configService.WebHostConfig.Basename));
            _logger.LogInformation("API at: " + configService.GeneralConfig.Api);
            // ExpandEnvironmentVariables replaces %NAME% tokens in the setting. The same expansion
            // is applied to TusTempDir below, so the logged path matches the upload directory.
            _logger.LogInformation("Temp Upload: " + Environment.ExpandEnvironmentVariables(configService.GeneralConfig.UploadTemp));

            if (configService.WebHostConfig.UseProxy)
            {
                // Configure the app to use proxy headers
                services.Configure<ForwardedHeadersOptions>(options =>
                {
                    // Only client IP and scheme are taken from proxy headers; X-Forwarded-Host is
                    // not applied. The middleware honours these headers only from addresses in
                    // KnownProxies or KnownNetworks.
                    options.ForwardedHeaders = ForwardedHeaders.XForwardedFor | ForwardedHeaders.XForwardedProto;
                    if (configService.WebHostConfig.ProxyIPs.Count > 0)
                    {
                        // IPAddress.Parse throws on a malformed entry. This lambda runs when the
                        // options are first resolved, so a bad ProxyIPs value fails then, not when
                        // the service is registered.
                        configService.WebHostConfig.ProxyIPs.Select(ip =>
                        {
                            return System.Net.IPAddress.Parse(ip);
                        }).ToList().ForEach(ip =>
                        {
                            options.KnownProxies.Add(ip);
                        });
                    }
                    if (configService.WebHostConfig.ProxyIPRanges.Count > 0)
                    {
                        foreach (var ipRange in configService.WebHostConfig.ProxyIPRanges)
                        {
                            // Each configured range string is parsed into an address and a mask
                            // bit count, which together form one trusted network.
                            var range = CIDRNotation.Parse(ipRange);
                            options.KnownNetworks.Add(new IPNetwork(range.Address, range.MaskBits));
                        }
                    }
                });
            }
            //assign referer url to cors policy
            UriBuilder host = new UriBuilder(configService.AuthConfig.RedirectUrl) { Path = string.Empty };

            // The allowed origin is RedirectUrl with its path cleared and the trailing slash
            // trimmed, leaving scheme, host and port. A single explicit origin is required because
            // AllowCredentials cannot be combined with any-origin. The tus exposed headers let
            // browser upload clients read tus response headers.
            services.AddCors(options =>
            {
                options.AddPolicy("CorsPolicy",
                    builder => builder
                    .WithOrigins(host.Uri.AbsoluteUri.TrimEnd('/'))
                    .AllowCredentials()
                    .AllowAnyMethod()
                    .AllowAnyHeader()
                    .WithExposedHeaders(tusdotnet.Helpers.CorsHelper.GetExposedHeaders())
                );
            });

            services.AddSingleton<SecurityHeadersAttribute>();

            services.AddMvc(options =>
            {
                // The code base builds with nullable annotations on; as in the code's own (nullable-free)
                // setting, a non-nullable reference property is not implicitly a required field.
                options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true;
                // These four filters are global and apply to every MVC action, in addition to any
                // filters declared on individual controllers.
                options.Filters.Add(new Microsoft.AspNetCore.Mvc.TypeFilterAttribute(typeof(EncryptedUriActionFilter)));
                options.Filters.Add(typeof(ApiExceptionFilter));
                options.Filters.Add<SecurityHeadersAttribute>();
                // RequireHttpsAttribute redirects plain-HTTP GET requests to HTTPS and rejects
                // other plain-HTTP methods. This acts at the MVC level, on top of
                // UseHttpsRedirection in the pipeline.
                options.Filters.Add(new RequireHttpsAttribute());
            }).AddNewtonsoftJson(options =>
            {
                // These converters affect only MVC request and response bodies, not direct
                // JsonConvert calls.
                options.SerializerSettings.Converters.Add(new ItemNoteExtrasJsonConverter());
                options.SerializerSettings.Converters.Add(new PdfShapeJsonConverter());
                options.SerializerSettings.Converters.Add(new PrincipalJsonConverter());
                options.SerializerSettings.Converters.Add(new SharePrincipalJsonConverter());
                options.SerializerSettings.Converters.Add(new LookupValueJsonConverter());
                options.SerializerSettings.Converters.Add(new SearchTextJsonConverter());
            });

            // JsonConvert.DefaultSettings is process-wide and used by any JsonConvert call that
            // passes no settings of its own. It carries only two of the six MVC converters, plus
            // camelCase names. The factory runs on each call, so every call gets new converter
            // instances.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings()
            {
                Converters = new List<JsonConverter> // Added these manually because the JSON is not serialized using the IMvcBuilder
							{
                    new PdfShapeJsonConverter(),
                    new SearchTextJsonConverter()
                },
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
            };

            services.AddAuthorization();

            services.AddControllers();

            services.AddDistributedMemoryCache();
            services.AddSingleton<IMemoryCache, MemoryCache>();

            // Register Domain Services
            services.AddScoped<IUserResolverService, DomainServices.UserResolverService>();
            services.AddSingleton<IOneTimeTokenService, OneTimeTokenService>();

            services.AddLicenseVerify(Configuration.GetSection("General"));

            // Register Enterprise Services

            if (((UrlsConfig)configService.UrlsConfig)?.cyroRelWF != null)
            {
                // Runs only when a cyroRelWF URL is configured; a null UrlsConfig also skips the
                // whole workflow block.
                services.AddWfApiClients(Configuration);

                services.AddScoped<DomainServices.cyroRelWorkflowProvider>();
                // Both interfaces forward to the scoped concrete registration, so within one scope
                // IWorkflowProvider and IWebHookClientProvider are the same object.
                services.AddScoped<IWorkflowProvider>(sp => sp.GetRequiredService<DomainServices.cyroRelWorkflowProvider>());
                services.AddScoped<IWebHookClientProvider>(sp => sp.GetRequiredService<DomainServices.cyroRelWorkflowProvider>());
            }

            // Registered whether or not the workflow block above ran.
            services.AddScoped<IWorkflowProviderAggregatorService, DomainServices.WorkflowProviderAggregatorService>();

            services.AddScoped<ILocalizationService, Services.LocalizationService>();

            services.AddEnterpriseServices(configService);

            services.AddFeatureToggles(Configuration);

            // Registered as an IHostedService, so the host starts it with the application and
            // stops it on shutdown.
            services.AddSingleton<Microsoft.Extensions.Hosting.IHostedService, Services.WebHookManagerService>();
            // The webhook secret is read from the config service each time the filter is created
            // for a scope.
            services.AddScoped(sp => new cyroRel.Web.Hooks.Client.WebHookVerifySignatureFilter(sp.GetRequiredService<IConfigService>().GeneralConfig.WebHookSecret));

            services.AddHttpClient();

            // UploadRoute prefixes the base name: Basename "/docs" gives "/docs/__up", and an
            // empty Basename gives "/__up".
            var tusOptions = new TusOptions
            {
                UploadRoute = configService.WebHostConfig.Basename + "/__up",    // The route to where the Tus library forwards requests
                TusTempDir = Environment.ExpandEnvironmentVariables(configService.GeneralConfig.UploadTemp), // The absolute path to the temp directory for files uploaded to temp location
                ExpirationMinutes = configService.GeneralConfig.UploadTempExpirationMin,
                UseAmsi = configService.GeneralConfig.UploadScanAmsi,
                SkipAmsiTest = configService.GeneralConfig.UploadSkipAmsiTest
            };

            services.AddTusServices(tusOptions);
            services.AddScoped<ITusDocumentHandler, Services.TusDocumentHandler>();
            services.AddSingleton<IDirectory, DirectoryWrapper>();

            services.AddAntiforgery(options =>
            {
                // Only set this option for embedded mode to attempt workaround for Defect 7991
                if (configService.GeneralConfig.AllowEmbedding)
                {
                    // When embedding is allowed, antiforgery stops emitting X-Frame-Options so
                    // pages can be framed. Its cookie uses SameSite=None, which browsers accept
                    // only on Secure cookies, hence SecurePolicy Always.
                    options.SuppressXFrameOptionsHeader = true;
                    options.Cookie.SameSite = SameSiteMode.None;
                    options.Cookie.SecurePolicy = CookieSecurePolicy.Always;
                }
            });

            // -1 turns HSTS off. Configure tests the same value before UseHsts, so both checks
            // must stay in step.
            if (configService.WebHostConfig.HstsMaxAgeDays != -1)
            {
                services.AddHsts(options =>
                {
                    options.Preload = false;
                    options.IncludeSubDomains = true;
                    // For example, 365 days gives a max-age of 31,536,000 seconds in the
                    // Strict-Transport-Security header.
                    options.MaxAge = TimeSpan.FromDays(configService.WebHostConfig.HstsMaxAgeDays);
                });
            }

            services.AddSecureParamsHandler(options =>
            {
                options.Secret = configService.GeneralConfig.SecureParamsSecret;
            });

            services.AddSingleton<IOnlineClientStore, InMemoryOnlineClientStore>();
            services.AddSingleton<IOnlineClientManager, OnlineClientManager>();
            services.AddSingleton<INotificationService, NotificationService>();
            // Replaces SignalR's default mapping from a connection's user to the user id used for
            // targeting hub messages.
            services.AddSingleton<IUserIdProvider, NotificationUserIdProvider>();
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app,
            IWebHostEnvironment env,
            IHostApplicationLifetime appLifetime,
            IConfigService configService)
        {
            ArgumentNullException.ThrowIfNull(env);
            ArgumentNullException.ThrowIfNull(appLifetime);
            ArgumentNullException.ThrowIfNull(configService);

            // Added first so the Server header is handled for every response, including error
            // responses produced further down.
            app.UseMiddleware<RemoveServerHeaderMiddleware>();
            // Flushes buffered Serilog events once the application has stopped.
            appLifetime.ApplicationStopped.Register(Log.CloseAndFlush);
            app.UseCorrelationId();

            if (configService.WebHostConfig.UseProxy)
            {
                // Runs before the rewriter and HTTPS redirection, so those see the client's
                // original scheme and IP rather than the proxy's.
                app.UseForwardedHeaders();
            }

            // Runs before UsePathBase, so the patterns see the full path without its leading
            // slash. With Basename "/docs", "^docs$" sends "/docs" to "/docs/home" with a 302.
            // With an empty Basename, "^$" sends the root to "/home". "mini/x" is rewritten to
            // Basename + "/x", and later rules are skipped.
            app.UseRewriter(new RewriteOptions()
                    .AddRedirect("^" + configService.WebHostConfig.Basename.TrimStart('/') + "$", configService.WebHostConfig.Basename + "/home", 302)
                    .Add(new RedirectSalesforceRequests(configService.AuthConfig.Salesforce.ConsumerSecret))
                    .AddRewrite("mini/(.*)", configService.WebHostConfig.Basename + "/$1", true));

            app.UseMiddleware<PerformanceMiddleware>();
            // Requests whose path starts with Basename have that prefix moved from Path to
            // PathBase, so routes and static files match without it.
            app.UsePathBase(configService.WebHostConfig.Basename);

            //Mini view page
            app.UseMiniView();

            // The developer exception page is used only in Development. HSTS is sent only outside
            // Development and only when HstsMaxAgeDays is not -1.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseCustomExceptionHandler();
                if (configService.WebHostConfig.HstsMaxAgeDays != -1)
                {
                    app.UseHsts();
                }
            }

            app.UseHttpsRedirection();
            // ASP.NET Core requires this order: routing, then CORS, then authentication, then
            // authorization, all before endpoints run. The license check follows, so it can see
            // the authenticated user.
            app.UseRouting();
            app.UseCors("CorsPolicy");
            app.UseAuthentication();
            app.UseAuthorization();
            app.UseLicenseVerify();

            // Note: Default files must be served before static files
            app.UseDefaultFiles();
            // Auto-set default wwwroot folder
            if (string.IsNullOrWhiteSpace(env.WebRootPath))
            {
                // When no wwwroot was found at startup, the content root is used as the
                // fallback root.
                env.WebRootPath = System.IO.Path.Combine(env.ContentRootPath, "wwwroot");
            }

            // Serves files from the resolved web root. With ServeUnknownFileTypes on, files whose
            // extension has no known MIME type are still served, as application/octet-stream.
            app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = new PhysicalFileProvider(env.WebRootPath),
                ServeUnknownFileTypes = true,
            });

            var requestLocalizationOptions = app.ApplicationServices.GetService<Microsoft.Extensions.Options.IOptions<RequestLocalizationOptions>>();
            app.UseRequestLocalization(requestLocalizationOptions?.Value);

            var generalConfig = configService.GeneralConfig;
            // A null GeneralConfig counts as false, so browser log forwarding stays off.
            if (generalConfig?.BrowserLoggingForwardToServer ?? false)
            {
                var jsnlogConfiguration = new JSNLog.JsnlogConfiguration
                {
                    serverSideMessageFormat = "{ Logger:'%logger', URL:'%url', Message: %jsonmessage }"
                };

                app.UseJSNLog(new Helpers.CustomLoggingAdapter(), jsnlogConfiguration);

                // The handler is attached to a static event. It resolves IHttpContextAccessor per
                // message, and GetRequiredService throws if that accessor is not registered.
                JSNLog.JavascriptLogging.OnLogging += (loggingEventArgs) =>
                {
                    // Skip logging if user is not logged in
                    var httpContextAccessor = app.ApplicationServices.GetRequiredService<Microsoft.AspNetCore.Http.IHttpContextAccessor>();
                    // A message logged outside a request has no HttpContext, so it also counts as
                    // unauthenticated and is cancelled.
                    var isAuthenticated = httpContextAccessor.HttpContext?.User?.Identity?.IsAuthenticated ?? false;
                    if (!isAuthenticated)
                    {
                        loggingEventArgs.Cancel = true;
                    }
                };
            }

            //tus dotnet initalization
            app.UseTus(httpContext => httpContext.UseTusConfiguration());

            // Controllers and the notification hub are mapped here. The hub path is HubBaseUrl
            // followed by HubNotificationsUrl, under the path base.
            app.UseEndpoints(endpoints =>
            {
                // New endpoint for all api endpoints
                endpoints.MapControllers();

                // Hub
                endpoints.MapHub<Services.Notification.GlobalHub>(Domain.ConfigDTO.GeneralConfigDefaults.HubBaseUrl + Services.Notification.GlobalHub.HubNotificationsUrl);
            });
        }

        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// Log.ForContext captures whatever Log.Logger is current when Startup's static fields
        /// initialise. The global Serilog logger must therefore be set before Startup is first
        /// used, or these startup messages are lost.
        /// </summary>
        private static readonly Serilog.ILogger _logger = Log.ForContext<Startup>();

        #endregion Private Fields
    }
}
