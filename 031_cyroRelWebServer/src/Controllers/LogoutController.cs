/*
 * Accepts an anonymous form POST carrying a "logout_token" and ends the matching session by
 * invalidating its cached access token. jwtService validates the logout token into a principal and
 * extracts the access token from it. cacheService then drops that token from its cache. The
 * endpoint answers 200 when validation succeeds, even if no access token was found, and answers
 * 400 when any step throws.
 */
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Serilog;

namespace cyroRel.Web.Server.Controllers {
    /// <summary>
    /// Обработка запросов на выход из системы
    /// </summary>
    [ApiController]
    [Route("__api/[controller]")]
    [EnableCors("CorsPolicy")]
    [Produces("application/json")]
    public class LogoutController: Controller {

        private static readonly Serilog.ILogger logger = Log.ForContext<LogoutController>();

        private readonly IJwtService jwtService;
        private readonly ICacheService cacheService;


        public LogoutController(IJwtService jwtService, ICacheService cacheService) {
            this.jwtService = jwtService;
            this.cacheService = cacheService;
        }
        
        /// <summary>
        /// Anonymous, because the caller reaches this endpoint with a logout token, not an
        /// authenticated session.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public async Task<IActionResult> Index([FromForm] string logout_token) {

            // Prevents responses to logout calls from being cached by clients or intermediaries.
            Response.Headers.Add("Cache-Control", "no-cache, no-store");
            Response.Headers.Add("Pragma", "no-cache");
            IActionResult result;
            try {
                // An invalid token makes validation throw, which leads to the 400 branch.
                var principal = await jwtService.ValidateLogoutToken(logout_token);
                var token = jwtService.GetAccessToken(principal);
                // An empty access token skips invalidation, but the request still succeeds.
                if (!String.IsNullOrEmpty(token)) {
                    logger.LogInformation("Logout request received");
                    cacheService.InvalidateTokenCache(token);
                }
                result = Ok();
            }
            catch (Exception ex) {
                logger.LogWarning(ex, "Error while trying to process logout request");
                result = BadRequest();
            }
            return result;
        }
    }
}
