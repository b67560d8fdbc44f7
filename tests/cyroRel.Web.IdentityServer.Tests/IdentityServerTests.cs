using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.IdentityModel.Tokens;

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

    private static string antiforgery(string html) =>
        Regex.Match(html, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;

    private async Task<HttpResponseMessage> login(HttpClient client, string user, string password)
    {
        var page = await client.GetStringAsync("/Account/Login");
        return await client.PostAsync("/Account/Login", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["Username"] = user, ["Password"] = password, ["button"] = "login", ["__RequestVerificationToken"] = antiforgery(page)
        }));
    }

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
}
