using System.Text.Json;
using System.Text.Json.Serialization;
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.Web.Common.Logging.Serilog;
using cyroRel.Web.Common.ServiceRegistration;
using Microsoft.AspNetCore.HttpLogging;
using Microsoft.OpenApi.Models;

namespace cyroRel.DORMELIA.CMIS
{
    /// <summary>
    /// Startup class.
    /// </summary>
    public class Startup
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
