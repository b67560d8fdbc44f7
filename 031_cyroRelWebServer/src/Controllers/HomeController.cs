/*
 * Serves the browser application's HTML shell and two utility endpoints. For a fixed set of client
 * routes, and for a POST to "sf", Index reads index.react from the web root and builds a
 * ConfigResultDTO from the licensing, configuration, identity, feature and optional impersonation
 * services. It serializes that DTO as camelCase JSON and puts it in place of the quoted
 * "__SERVER_CONFIG__" placeholder. An optional IHomeService may rewrite the config before
 * serialization and the HTML after substitution. Ping returns a fixed reply, and an authorized
 * endpoint lists every route endpoint registered in the application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.Server.Services.Notification;
using log4net.Config;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.FeatureManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Serilog;

namespace cyroRel.Web.Server.Controllers
{
    [EnableCors("CorsPolicy")]
    public class HomeController : Controller
    {
        /// <summary>
        /// One static logger, tagged with this controller's type, shared by all instances.
        /// </summary>
        private static readonly Serilog.ILogger logger = Log.ForContext<HomeController>();
        private readonly IIdentityService identityService;
        private readonly IWebHostEnvironment hostingEnvironment;
        private readonly ILicensingService licensingService;
        private readonly IConfigService configService;
        private readonly IFeatureManager featureManager;
        private readonly IImpersonationService impersonationService;
        private readonly IHomeService homeService;
        private readonly IEnumerable<EndpointDataSource> _endpointSources;

        /// <summary>
        /// The first five dependencies are required and throw ArgumentNullException when null;
        /// impersonationService and homeService default to null and are null-checked before each
        /// use.
        /// </summary>
        public HomeController(IIdentityService identityService, IWebHostEnvironment hostingEnvironment, ILicensingService licensingService, IConfigService configService, IFeatureManager featureManager, IEnumerable<EndpointDataSource> endpointSources,
            IImpersonationService impersonationService = null, IHomeService homeService = null)
        {
            this.identityService = identityService ?? throw new ArgumentNullException(nameof(identityService)); ;
            this.hostingEnvironment = hostingEnvironment ?? throw new ArgumentNullException(nameof(hostingEnvironment));
            this.licensingService = licensingService ?? throw new ArgumentNullException(nameof(licensingService));
            this.configService = configService ?? throw new ArgumentNullException(nameof(configService));
            this.featureManager = featureManager ?? throw new ArgumentNullException(nameof(featureManager));
            this.impersonationService = impersonationService;
            this.homeService = homeService;
            this._endpointSources = endpointSources;
        }

        /// <summary>
        /// A POST to "sf" runs the same logic as the GET routes, so a form post returns the same
        /// page.
        /// </summary>
        [Route("sf")]
        [HttpPost]
        public Task<IActionResult> SalesforceRequest(CancellationToken cancellationToken = default(CancellationToken))
            => this.Index(cancellationToken);

        /// <summary>
        /// Each client-side route returns the same shell, so a reload or a deep link to any of
        /// these paths loads the app.
        /// </summary>
        [Route("")]
        [Route("home")]
        [Route("index.html")]
        [Route("mini")]
        [Route("folder")]
        [Route("doc")]
        [Route("about")]
        [Route("search")]
        [Route("searchResult")]
        [Route("flat")]
        [Route("mail")]
        [Route("upload")]
        [Route("wf")]
        [Route("callback")]
        [Route("news")]
        [Route("review")]
        [HttpGet]
        public async Task<IActionResult> Index(CancellationToken cancellationToken = default(CancellationToken))
        {
            logger.LogMethodTrace("Home.Index");
            try
            {
                // With no web root configured there is no index.react to serve, so a warning with
                // the path is logged and an empty result is returned.
                if (string.IsNullOrEmpty(this.hostingEnvironment.WebRootPath))
                {
                    logger.LogWarning(this.Request.Path + " => Unknown Path");
                    return new EmptyResult();
                }

                // ContentResult falls back to the response's content type when it has none of its
                // own, so setting it here makes this.Content(text) go out as text/html.
                this.Response.ContentType = "text/html";
                var config = await this.GetConfigResultDTO(cancellationToken);
                // Config rewriting happens before serialization so that any changes reach the
                // embedded JSON.
                if (this.homeService != null)
                    config = await homeService.RewriteMainConfig(config, cancellationToken);
                // Null properties are left out, for example Token when no impersonation service
                // exists, and names are camelCased for the client script.
                var configJson = JsonConvert.SerializeObject(config, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new CamelCasePropertyNamesContractResolver() });
                var file = Path.Combine(this.hostingEnvironment.WebRootPath, "index.react");
                // The template is read from disk on every request.
                using (var stream = System.IO.File.OpenRead(file))
                using (StreamReader reader = new StreamReader(stream))
                {
                    var text = await reader.ReadToEndAsync(cancellationToken);
                    // The quotes are part of the search text, so the JSON object takes the place
                    // of a string literal rather than being nested inside one.
                    text = text.Replace("\"__SERVER_CONFIG__\"", configJson, StringComparison.OrdinalIgnoreCase); // no need to replace internally since this is the outer json
                    // The HTML rewrite runs after substitution, so it sees the page with the final
                    // config in it.
                    if (this.homeService != null)
                        text = await homeService.RewriteMainHtml(text, cancellationToken);

                    return this.Content(text);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Error on Index page while requesting {url}", this.Request.Path);
                return new EmptyResult();
            }
        }

        /// <summary>
        /// Awaits each service call in turn while filling the initializer. The secure flag passed
        /// to GeneralConfig.GetPublic is true for a connection that IsSecure reports as secure, or
        /// when the query has an "sp" key; the null-conditional chain turns a missing context,
        /// request or query into false. Branding falls back to a new BrandingConfig. TargetUrl
        /// comes from the response headers, so it is filled only if something earlier in the
        /// pipeline set X-cyroRel-Location. The notifications URL joins the web base URL (empty
        /// when null), HubBaseUrl with its leading slash trimmed, and the hub path.
        /// </summary>
        private async Task<ConfigResultDTO> GetConfigResultDTO(CancellationToken cancellationToken = default(CancellationToken))
        {
            var config = new ConfigResultDTO
            {
                Api_version = Program.GetVersionNumber(),
                Environment = this.hostingEnvironment.EnvironmentName,
                LicenseIsValid = await this.licensingService.IsValid(null, cancellationToken),
                LicenseAllowEdit = await this.licensingService.AllowEdit(null, cancellationToken),
                CorrelationId = this.HttpContext.TraceIdentifier,
                BrowserLoggingLevel = this.configService.GeneralConfig.BrowserLoggingLevel,
                BrowserLoggingForwardToServer = this.configService.GeneralConfig.BrowserLoggingForwardToServer,
                Host = this.configService.WebHostConfig.GetPublic(),
                General = await this.configService.GeneralConfig.GetPublic(this.featureManager, this.HttpContext.IsSecure() || (this.HttpContext?.Request?.Query?.ContainsKey("sp")).GetValueOrDefault(), cancellationToken),
                Branding = this.configService.BrandingConfig ?? new Common.Config.BrandingConfig(),
                Auth = this.configService.AuthConfig.GetPublic(this.identityService),
                Token = this.impersonationService == null ? null : await this.impersonationService.GetToken(this.Request, cancellationToken),
                TargetUrl = this.HttpContext.Response.Headers["X-cyroRel-Location"],
                NotificationsUrl = new Dictionary<string, string> { { "global", this.configService.UrlsConfig.cyroRelWeb?.ToString() + GeneralConfigDefaults.HubBaseUrl.TrimStart('/') + GlobalHub.HubNotificationsUrl } }
            };
            return config;
        }

        /// <summary>
        /// Needs no authorization and touches no service.
        /// </summary>
        [HttpGet("ping")]
        public IActionResult Ping()
        {
            return Ok("Pong!");
        }

        /// <summary>
        /// Flattens every endpoint source, keeps only RouteEndpoint entries and reports the first
        /// HTTP method of each. The route is normalized to one leading slash, so
        /// "__api/Folder/tree" becomes "/__api/Folder/tree". Action and Controller are null for
        /// endpoints without a ControllerActionDescriptor.
        /// </summary>
        [Authorize]
        [HttpGet("endpoints")]
        public ActionResult ListAllEndpoints()
        {
            var routes = _endpointSources.SelectMany(es => es.Endpoints).OfType<RouteEndpoint>();
            var output = routes.Select(
                e =>
                {
                    var controllerActionDescriptor = e.Metadata.OfType<Microsoft.AspNetCore.Mvc.Controllers.ControllerActionDescriptor>().FirstOrDefault();
                    var action = controllerActionDescriptor != null ? $"{controllerActionDescriptor.ControllerName}.{controllerActionDescriptor.ActionName}" : null;
                    var controller = controllerActionDescriptor != null ? controllerActionDescriptor.ControllerTypeInfo.FullName + ":" + controllerActionDescriptor.MethodInfo.Name : null;
                    return new {Method = e.Metadata.OfType<HttpMethodMetadata>().FirstOrDefault()?.HttpMethods?[0], Route = $"/{e.RoutePattern.RawText.TrimStart('/')}", Action = action, Controller = controller };
                });
            return Json(output);
        }
    }
}
