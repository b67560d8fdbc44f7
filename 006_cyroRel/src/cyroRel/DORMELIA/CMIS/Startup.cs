using System.Text.Json;
using System.Text.Json.Serialization;
using cyroRel.DORMELIA.CMIS.Common;
using Microsoft.AspNetCore.HttpLogging;
using Microsoft.OpenApi.Models;
using cyroRel.DORMELIA.CMIS.Authentication;
using cyroRel.DORMELIA.CMIS.DB;
using cyroRel.DORMELIA.CMIS.Query;
using cyroRel.DORMELIA.CMIS.Security;
using cyroRel.Web.Common.Config.HostCertificate;
using cyroRel.Web.Common.Utils.Config;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Server.Kestrel.Core;

namespace cyroRel.DORMELIA.CMIS
{
    /// <summary>
    /// Startup class.
    /// </summary>
    public partial class Startup
    {
        /// <summary>
        /// The configuration of the application.
        /// </summary>
        public IConfiguration Configuration { get; init; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Startup"/> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public Startup(IConfiguration configuration)
        {
            this.Configuration = configuration;
        }

        /// <summary>
        /// Registers the services the code asks for: controllers
        /// with the CMIS JSON options and exception filter, Swagger, HTTP logging, Basic
        /// authentication, the settings, the query parser, the repository database factory, the
        /// WCF access, the virus scanner, the memory cache and the Core/Admin API clients.
        /// </summary>
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddControllers(options => options.Filters.Add<CmisExceptionFilterAttribute>())
                    .AddJsonOptions(ConfigureJsonOptions);
            services.AddEndpointsApiExplorer();
            services.AddSwaggerGen(c =>
            {
                c.SwaggerDoc("v1", new OpenApiInfo { Title = "cyroRel.DORMELIA.CMIS", Version = "v1" });
                // Several actions share a route and differ only by cmisselector/cmisaction.
                c.ResolveConflictingActions(descriptions => descriptions.First());
                // Public helpers without an HTTP method attribute are not API operations.
                c.DocInclusionPredicate((_, description) => description.HttpMethod != null);
            });
            services.AddHttpLogging(options => options.LoggingFields = HttpLoggingFields.RequestPropertiesAndHeaders | HttpLoggingFields.ResponseStatusCode);

            services.AddAuthentication(BasicAuthenticationHandler.AuthenticationScheme)
                    .AddScheme<AuthenticationSchemeOptions, BasicAuthenticationHandler>(BasicAuthenticationHandler.AuthenticationScheme, null);
            services.AddAuthorization();
            services.AddSingleton<IBasicAuthenticationService, BasicAuthenticationService>();

            // AppSettings.Settings is bound from the section "cyroRel.DORMELIA.CMIS".
            services.Configure<AppSettings>(Configuration);

            services.AddTransient<IQueryParser, QueryParser>();
            services.AddSingleton<IRepositoryDatabaseFactory, RepositoryDatabaseFactory>();
            AddWcfAccess(services);
            services.AddSingleton<IVirusScanner, AmsiScanner>();
            services.AddMemoryCache();
            services.AddCoreApiClients(Configuration);
            services.AddAdminApiClients(Configuration);

            // A development certificate made at start ("Host:Certificates:Default:Ephemeral") is
            // unknown to Kestrel's own configuration: HTTPS gets it here.
            if (Configuration.GetSection(ConfigurationUtils.DefaultCertificateSection).Get<HostCertificateConfig>()?.Ephemeral == true)
            {
                services.Configure<KestrelServerOptions>(options =>
                    options.ConfigureHttpsDefaults(https => https.ServerCertificate ??= ConfigurationUtils.GetEphemeralCertificate()));
            }
        }

        /// <summary>
        /// Configures the specified application.
        /// </summary>
        /// <param name="app">The application.</param>
        /// <param name="environment">The environment.</param>
        public static void Configure(IApplicationBuilder app, IWebHostEnvironment environment)
        {
            app.UseHttpLogging();

            app.UseRouting();

            app.UseSwagger();
            app.UseSwaggerUI(s =>
            {
                s.ConfigObject.AdditionalItems.Add("requestSnippetsEnabled", "true"); // Initialize with tab "Example Requests"
            });

            app.UseAuthentication();
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
                endpoints.MapGet("/", context =>
                {
                    context.Response.Redirect("/swagger");
                    return Task.CompletedTask;
                });
            });
        }

        private void ConfigureJsonOptions(JsonOptions opts)
        {
            opts.JsonSerializerOptions.ReadCommentHandling = JsonCommentHandling.Skip;
            opts.JsonSerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.Never;
            opts.JsonSerializerOptions.Converters.Add(new JsonStringEnumConverterEx<BaseObjectTypeId>(useDefaultMember: false));
            opts.JsonSerializerOptions.Converters.Add(new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, true));
            opts.JsonSerializerOptions.Converters.Add(new JsonBoolNullHandlingConverter());
            opts.JsonSerializerOptions.Converters.Add(new JsonDateTimeNoFractionsConverter());
            opts.JsonSerializerOptions.MaxDepth = 128;
            opts.JsonSerializerOptions.WriteIndented = Configuration.Get<AppSettings>()?.Settings?.JsonWriteIndented ?? false;

        }
    }
}
