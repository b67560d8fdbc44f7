/*
 * Checks HTTP Basic credentials for ASP.NET Core. The handler parses the Authorization header into
 * a user and password and asks the service whether the pair matches the configured account. The
 * service builds its lookup table from AppSettings when it is constructed, and builds it again
 * whenever the monitored options change. A parse failure or a mismatch sets a 401 response with a
 * Basic challenge. A match yields a principal that carries the user name under the scheme's name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Configuration;
using System.Threading.Tasks;
using System.Text.Encodings.Web;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Linq;
using System.Net.NetworkInformation;

namespace cyroRel.DORMELIA.CMIS.Authentication
{
    public class BasicAuthenticationService : IBasicAuthenticationService
    {
        private readonly AppSettings appSettings;
        private readonly ILogger<BasicAuthenticationService> logger;
        /// <summary>
        /// User names are looked up case-insensitively, while passwords are compared exactly;
        /// ReadCredentials replaces the whole table rather than editing it.
        /// </summary>
        private IDictionary<string, string> allCredentials = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public BasicAuthenticationService(IOptions<AppSettings> appSettings, IOptionsMonitor<AppSettings> options, ILogger<BasicAuthenticationService> logger)
        {
            this.appSettings = appSettings?.Value ??
                               throw new ArgumentNullException(nameof(appSettings));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));

            // Because this is registered, later configuration reloads refresh the credentials; the
            // call below fills the table from the current value.
            options.OnChange(d => ReadCredentials(d));
            ReadCredentials(options?.CurrentValue);
        }


        /// <summary>
        /// Returns true only when both values are non-empty and the user exists with an identical
        /// password; for example, "Admin"/"pw" matches a configured "admin"/"pw", but "admin"/"PW"
        /// does not.
        /// </summary>
        public bool IsValid(string user, string password)
        {
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
                return false;

            // For an unknown user p stays null, and PasswordMatches turns that into false.
            allCredentials.TryGetValue(user, out var p);
            if (!string.IsNullOrEmpty(password) && PasswordMatches(p, password))
            {
                return true;
            }

            return false;
        }

        private static bool PasswordMatches(string expected, string actual)
        {
            if (expected == null || actual == null)
                return false;

            // Compares the UTF-8 bytes so that the running time does not depend on where the two
            // values first differ.
            return CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(expected), Encoding.UTF8.GetBytes(actual));
        }

        /// <summary>
        /// Builds a new table holding at most the one configured account; null options, or an empty
        /// user or password, leave it empty, so every login is rejected.
        /// </summary>
        private void ReadCredentials(AppSettings options)
        {
            var settings = options;
            var credentials = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            var username = settings?.Settings?.User ?? "";
            var password = settings?.Settings?.Password ?? "";
            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
            {
                logger.LogInformation("Reading credentials: add user {user}", username);
                credentials.Add(username, password);
            }

            // Swapping in a new dictionary means a concurrent IsValid sees either the old table or
            // the complete new one.
            allCredentials = credentials;
        }
    }

    public class BasicAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        public const string AuthenticationScheme = "BasicAuthentication";

        private readonly IBasicAuthenticationService basicAuthenticationService;

        public BasicAuthenticationHandler(IBasicAuthenticationService basicAuthenticationService,
            IOptionsMonitor<AuthenticationSchemeOptions> options,
            ILoggerFactory logger,
            UrlEncoder encoder)
            : base(options, logger, encoder)
        {
            this.basicAuthenticationService = basicAuthenticationService ??
                                              throw new ArgumentNullException(nameof(basicAuthenticationService));
        }

        /// <summary>
        /// The challenge header and the 401 status prompt the client to send Basic credentials
        /// before the failure is reported.
        /// </summary>
        private AuthenticateResult ReturnError(string msg)
        {
            Response.Headers["WWW-Authenticate"] = "Basic";
            Response.StatusCode = 401;
            return AuthenticateResult.Fail(msg);
        }


        /// <summary>
        /// Returns (null, null) when the header is absent, does not start with "basic " in any
        /// letter case, is not valid Base64 or has no colon; otherwise it returns the user and
        /// password.
        /// </summary>
        private (string, string) ReadCredentials(string authorizationHeader)
        {
            if (authorizationHeader == null || !authorizationHeader.StartsWith("basic ", StringComparison.OrdinalIgnoreCase))
            {
                Logger.LogWarning("Unauthorized: No basic authorization header!");
                return (null, null);
            }

            try
            {
                // Get the encoded username and password
                string encodedUsernamePassword = authorizationHeader.Substring("basic ".Length).Trim();
                // Decode from Base64 to string
                string decodedUsernamePassword = Encoding.UTF8.GetString(Convert.FromBase64String(encodedUsernamePassword));
                // Split username and password
                string[] values = decodedUsernamePassword.Split(':', 2);
                // Only the first colon separates the parts, so a password may contain colons,
                // e.g. "u:a:b"; "u" gives one part. Both values are kept exactly as sent.
                if (values.Length != 2)
                {
                    Logger.LogWarning("Unauthorized: Basic authorization header is invalid (parts: {length})!", values.Length);
                    return (null, null);
                }

                return (values[0], values[1]);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is NullReferenceException)
            {
                Logger?.LogWarning(ex, "Unauthorized: Basic authorization header is invalid (format)!");
                return (null, null);
            }
        }

        protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            // A request that is already authenticated is not checked again.
            if (Request.HttpContext.User.Identity?.IsAuthenticated ?? false)
            {
                return AuthenticateResult.NoResult();
            }

            var (user, password) = ReadCredentials(Request.Headers["Authorization"].ToString());
            // Only a parse failure gives two nulls; "u:" yields an empty password, which goes on
            // to IsValid and is rejected there.
            if (user == null && password == null)
            {
                return ReturnError("Invalid Authorization Header");
            }

            if (basicAuthenticationService.IsValid(user, password))
            {
                // This is the standard name claim type, so Identity.Name returns the user; passing
                // Scheme.Name as the authentication type makes the identity count as
                // authenticated.
                var claims = new[] { new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", user) };
                var identity = new ClaimsIdentity(claims, Scheme.Name);
                var principal = new ClaimsPrincipal(identity);

                return AuthenticateResult.Success(new AuthenticationTicket(principal, Scheme.Name));
            }

            Logger.LogWarning("Unauthorized: No match for name/password");
            return ReturnError("The user name or password is incorrect");
        }
    }
}
