using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Text.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.IdentityModel.Tokens;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;

namespace cyroRel.Web.IdentityServer.Tests;

public class IdentityServerTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture server;

    public IdentityServerTests(ServerFixture server) { this.server = server; }

    private static async Task<JsonElement> json(HttpResponseMessage r) =>
        JsonDocument.Parse(await r.Content.ReadAsStringAsync()).RootElement;

    private Task<HttpResponseMessage> token(HttpClient client, params (string, string)[] form) =>
        client.PostAsync("/connect/token", new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2))));

    [Fact]
    public async Task Serves_discovery_document_and_signing_key_on_loopback()
    {
        using var client = server.CreateClient();
        Assert.Equal("127.0.0.1", server.BaseAddress.Host);

        var doc = await json(await client.GetAsync("/.well-known/openid-configuration"));
        Assert.Equal(server.BaseAddress.ToString().TrimEnd('/'), doc.GetProperty("issuer").GetString());
        Assert.Contains("impersonation", doc.GetProperty("grant_types_supported").EnumerateArray().Select(e => e.GetString()));

        var jwks = await client.GetStringAsync(doc.GetProperty("jwks_uri").GetString());
        Assert.Single(new JsonWebKeySet(jwks).Keys);
    }

    [Fact]
    public async Task Issues_signed_client_credentials_token_and_refuses_wrong_secret()
    {
        using var client = server.CreateClient();
        var ok = await token(client, ("grant_type", "client_credentials"), ("client_id", ServerFixture.AdminClient), ("client_secret", ServerFixture.AdminSecret));
        Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
        var accessToken = (await json(ok)).GetProperty("access_token").GetString();

        var keys = new JsonWebKeySet(await client.GetStringAsync("/.well-known/openid-configuration/jwks")).GetSigningKeys();
        var principal = new JwtSecurityTokenHandler { MapInboundClaims = false }.ValidateToken(accessToken, new TokenValidationParameters
        {
            ValidIssuer = server.BaseAddress.ToString().TrimEnd('/'),
            ValidAudience = "cyroRel.Core.AdminAPI",
            IssuerSigningKeys = keys
        }, out _);
        Assert.Equal(ServerFixture.AdminClient, principal.FindFirst("client_id")!.Value);
        Assert.Equal(new[] { "cyroRel.Core.API", "cyroRel.Core.AdminAPI" }, principal.FindAll("scope").Select(c => c.Value).OrderBy(s => s, StringComparer.Ordinal));

        var bad = await token(client, ("grant_type", "client_credentials"), ("client_id", ServerFixture.AdminClient), ("client_secret", "wrong"));
        Assert.Equal(HttpStatusCode.Unauthorized, bad.StatusCode);
    }

    [Fact]
    public async Task Workflow_client_is_known_by_its_configured_secret_only()
    {
        using var client = server.CreateClient();
        // The client passes authentication and is then refused the grant it does not have.
        var known = await json(await token(client, ("grant_type", "client_credentials"), ("client_id", "cyroRel.WF"), ("client_secret", ServerFixture.WfSecret)));
        Assert.Equal("unauthorized_client", known.GetProperty("error").GetString());

        var byId = await token(client, ("grant_type", "client_credentials"), ("client_id", "cyroRel.WF"), ("client_secret", "cyroRel.WF"));
        Assert.Equal(HttpStatusCode.Unauthorized, byId.StatusCode);
    }

    private static string antiforgery(string html) =>
        Regex.Match(html, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;

    private async Task<HttpResponseMessage> login(HttpClient client, string user, string password, string returnUrl = "")
    {
        var page = await client.GetStringAsync("/Account/Login");
        return await post(client, "/Account/Login", page, ("Username", user), ("Password", password), ("button", "login"), ("ReturnUrl", returnUrl));
    }

    /// <summary>Posts a form of the page (with its antiforgery token).</summary>
    private static Task<HttpResponseMessage> post(HttpClient client, string path, string page, params (string, string)[] fields) =>
        client.PostAsync(path, new FormUrlEncodedContent(fields.Append(("__RequestVerificationToken", antiforgery(page)))
            .Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2))));

    private Uri location(HttpResponseMessage response) => new Uri(server.BaseAddress, response.Headers.Location!);

    private static string parameter(string queryOrFragment, string name) => QueryHelpers.ParseQuery(queryOrFragment.TrimStart('#'))[name].ToString();

    [Fact]
    public async Task Login_with_wrong_password_is_refused_and_counted()
    {
        using var client = server.CreateClient();
        server.Repository.Infos[1].AccessFailedCount = 0;

        var refused = await login(client, "alice@example.test", "wrong");
        Assert.Equal(HttpStatusCode.OK, refused.StatusCode);
        Assert.False(refused.Headers.Contains("Set-Cookie") && refused.Headers.GetValues("Set-Cookie").Any(c => c.StartsWith(".AspNetCore.Identity.Application")));
        Assert.Equal(1, server.Repository.Infos[1].AccessFailedCount);

        var accepted = await login(client, "alice@example.test", ServerFixture.Password);
        Assert.Equal(HttpStatusCode.Redirect, accepted.StatusCode);
        Assert.Contains(accepted.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".AspNetCore.Identity.Application"));
        Assert.Equal(0, server.Repository.Infos[1].AccessFailedCount);
    }

    [Fact]
    public async Task Impersonation_grant_issues_token_for_user_and_refuses_locked_out_user()
    {
        using var client = server.CreateClient();
        (string, string)[] request(string user) => new[] { ("grant_type", "impersonation"), ("client_id", ServerFixture.ImpClient),
            ("client_secret", ServerFixture.ImpSecret), ("username", user) };

        var ok = await token(client, request("alice"));
        Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
        var jwt = new JwtSecurityTokenHandler().ReadJwtToken((await json(ok)).GetProperty("access_token").GetString());
        Assert.Equal("1", jwt.Subject);
        Assert.Equal("alice", jwt.Claims.First(c => c.Type == "name").Value);

        var locked = await json(await token(client, request("bob")));
        Assert.Equal("invalid_request", locked.GetProperty("error").GetString());
        Assert.Equal("user locked out", locked.GetProperty("error_description").GetString());
    }

    private const string WpfRedirect = "http://localhost/cyroRel.Client.WPF";

    /// <summary>
    /// The desktop client's login: 003 IdentityLogin's OidcClient options (code flow with PKCE), its browser here
    /// signing in through the login form, then IdentityLogin's own refresh request.
    /// </summary>
    [Fact]
    public async Task Desktop_client_login_issues_refreshable_tokens()
    {
        using var client = server.CreateClient();
        var oidcClient = new OidcClient(new OidcClientOptions
        {
            Authority = server.BaseAddress.ToString(),
            ClientId = "cyroRel.Client",
            RedirectUri = WpfRedirect,
            Scope = "openid offline_access cyroRel.Core.API",
            FilterClaims = false,
            Browser = new FormLoginBrowser(async returnUrl => await login(client, "alice@example.test", ServerFixture.Password, returnUrl), client),
            BackchannelHandler = new HttpClientHandler { ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator }
        });

        var loginResult = await oidcClient.LoginAsync(new LoginRequest());
        Assert.False(loginResult.IsError, loginResult.Error);
        Assert.Equal("1", new JwtSecurityTokenHandler().ReadJwtToken(loginResult.AccessToken).Subject);

        var refreshed = await json(await token(client, ("grant_type", "refresh_token"), ("refresh_token", loginResult.RefreshToken),
            ("client_id", "cyroRel.Client"), ("redirect_uri", WpfRedirect)));
        client.DefaultRequestHeaders.Authorization = new("Bearer", refreshed.GetProperty("access_token").GetString());
        Assert.Equal("1", (await json(await client.GetAsync("/connect/userinfo"))).GetProperty("sub").GetString());
    }

    /// <summary>Opens the authorize URL, signs in on the login page it leads to and returns the redirect to the client.</summary>
    private sealed class FormLoginBrowser(Func<string, Task<HttpResponseMessage>> signIn, HttpClient client) : IBrowser
    {
        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            var toLogin = (await client.GetAsync(options.StartUrl, cancellationToken)).Headers.Location!;
            var returnUrl = parameter(new Uri(client.BaseAddress!, toLogin).Query, "returnUrl");
            await signIn(returnUrl);
            var answer = (await client.GetAsync(returnUrl, cancellationToken)).Headers.Location!.OriginalString;
            return answer.StartsWith(options.EndUrl)
                ? new BrowserResult { ResultType = BrowserResultType.Success, Response = answer }
                : new BrowserResult { ResultType = BrowserResultType.UnknownError, Error = answer };
        }
    }

    [Fact]
    public async Task Registered_user_confirms_email_sets_first_password_and_signs_in()
    {
        using var client = server.CreateClient();
        Assert.True((await json(await client.GetAsync("/Account/Register?userId=3"))).GetProperty("success").GetBoolean());
        var link = server.Repository.Mails.Single(m => m.User.Id == 3).Link;

        var form = location(await client.GetAsync(link));
        Assert.Equal("/Account/ResetPassword", form.AbsolutePath);
        Assert.True(server.Repository.Infos[3].EmailConfirmed);
        var saved = await post(client, "/Account/ResetPassword", await client.GetStringAsync(form), ("Email", "carol@example.test"),
            ("Password", "First-Pass1"), ("ConfirmPassword", "First-Pass1"), ("Code", parameter(form.Query, "code")), ("IsNewUser", "true"));
        Assert.Equal(HttpStatusCode.Redirect, saved.StatusCode);

        using var browser = server.CreateClient();
        Assert.Equal(HttpStatusCode.Redirect, (await login(browser, "carol@example.test", "First-Pass1")).StatusCode);
    }

    [Fact]
    public async Task Forgotten_password_is_reset_from_the_mailed_link()
    {
        using var client = server.CreateClient();
        var sent = await post(client, "/Account/ForgotPassword", await client.GetStringAsync("/Account/ForgotPassword"),
            ("Email", "dave@example.test"), ("button", "send"));
        Assert.Equal("/Account/ForgotPasswordConfirmation", sent.Headers.Location!.OriginalString);
        var link = new Uri(server.Repository.Mails.Single(m => m.User.Id == 4).Link);

        var reset = await post(client, "/Account/ResetPassword", await client.GetStringAsync(link), ("Email", "dave@example.test"),
            ("Password", "New-Pass2"), ("ConfirmPassword", "New-Pass2"), ("Code", parameter(link.Query, "code")));
        Assert.Equal(HttpStatusCode.Redirect, reset.StatusCode);

        using var browser = server.CreateClient();
        Assert.Equal(HttpStatusCode.OK, (await login(browser, "dave@example.test", ServerFixture.Password)).StatusCode);
        Assert.Equal(HttpStatusCode.Redirect, (await login(browser, "dave@example.test", "New-Pass2")).StatusCode);
    }

    [Fact]
    public async Task Enabled_two_factor_sign_in_asks_for_the_authenticator_code()
    {
        using var client = server.CreateClient();
        await login(client, "erin@example.test", ServerFixture.Password);
        var setup = await client.GetStringAsync("/Authenticator/EnableAuthenticator");
        var key = Regex.Match(setup, "<code id=\"sharedKey\">([^<]+)</code>").Groups[1].Value;
        await post(client, "/Authenticator/EnableAuthenticator", setup, ("Code", totp(key)));
        Assert.True(server.Repository.Infos[5].TwoFactorEnabled);
        Assert.Equal(key, server.Repository.Infos[5].TwoFactorKey);

        using var browser = server.CreateClient();
        var second = await login(browser, "erin@example.test", ServerFixture.Password);
        Assert.Equal("/Authenticator/Login", location(second).AbsolutePath);
        Assert.DoesNotContain(second.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".AspNetCore.Identity.Application"));
        var signedIn = await post(browser, "/Authenticator/Login", await browser.GetStringAsync(location(second)), ("Code", totp(key)));
        Assert.Equal(HttpStatusCode.Redirect, signedIn.StatusCode);
        Assert.Contains(signedIn.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".AspNetCore.Identity.Application"));
    }

    /// <summary>The code an authenticator app shows now for the base32 key (RFC 6238: HMAC-SHA1, 30 s, 6 digits).</summary>
    private static string totp(string key)
    {
        var bits = string.Concat(key.TrimEnd('=').Select(c => Convert.ToString("ABCDEFGHIJKLMNOPQRSTUVWXYZ234567".IndexOf(c), 2).PadLeft(5, '0')));
        var secret = Enumerable.Range(0, bits.Length / 8).Select(i => Convert.ToByte(bits.Substring(i * 8, 8), 2)).ToArray();
        var step = BitConverter.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30);
        if (BitConverter.IsLittleEndian) Array.Reverse(step);
        var hash = HMACSHA1.HashData(secret, step);
        int o = hash[^1] & 15;
        return ((((hash[o] & 0x7f) << 24) | (hash[o + 1] << 16) | (hash[o + 2] << 8) | hash[o + 3]) % 1000000).ToString("D6");
    }
}
