using System.Net;
using System.Security.Claims;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.Server.Services;
using cyroRel.Web.Server.Tus;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using tusdotnet.Models.Configuration;

namespace cyroRel.Web.Server.Tests;

[Collection(nameof(ServerCollection))]
public class ServerTests
{
    private readonly ServerFixture server;

    public ServerTests(ServerFixture server)
    {
        this.server = server;
    }

    [Fact]
    public async Task Ping_answers_Pong()
    {
        var response = await server.Client.GetAsync("/ping");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("Pong!", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task OpenSearch_description_document_is_served()
    {
        var response = await server.Client.GetAsync("/__api/OpenSearch/osdx");
        var body = await response.Content.ReadAsStringAsync();

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Contains("OpenSearchDescription", body);
        Assert.Contains("http://a9.com/-/spec/opensearch/1.1/", body);
    }

    [Fact]
    public async Task Authorized_action_refuses_an_anonymous_call()
    {
        var response = await server.Client.GetAsync("/__api/User/user");

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
    }

    [Fact]
    public async Task Licence_verify_refuses_without_a_licence()
    {
        var licensing = server.Host.Services.CreateScope().ServiceProvider.GetRequiredService<ILicensingService>();

        Assert.False(await licensing.IsValid());
        Assert.False(await licensing.AllowEdit());
        Assert.Equal(Guid.Empty, await licensing.GetLicenseId());
    }

    [Fact]
    public void A_licence_file_that_cannot_be_verified_is_refused()
    {
        var file = Path.Combine(server.TempDir, "some.license");
        File.WriteAllText(file, "{\"LicenseId\":\"" + Guid.NewGuid() + "\",\"Signature\":\"AAAA\"}");

        var verify = new LicenseVerifyService(file);

        Assert.False(verify.IsValid);
        Assert.Equal(Guid.Empty, verify.LicenseId);
    }

    [Fact]
    public async Task Upload_is_refused_for_a_signed_in_user_when_the_licence_is_not_valid()
    {
        using var scope = server.Host.Services.CreateScope();
        var worker = scope.ServiceProvider.GetRequiredService<ITusWorker>();
        var context = new AuthorizeContext
        {
            FileId = null,
            Intent = IntentType.CreateFile,
            HttpContext = new DefaultHttpContext
            {
                User = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("sub", "7") }, "Bearer"))
            }
        };

        await worker.OnAuthorizeAsync(context);

        Assert.True(context.HasFailed);
        Assert.Equal(HttpStatusCode.Unauthorized, context.StatusCode);
    }

    [Fact]
    public async Task Tus_endpoint_refuses_an_anonymous_upload()
    {
        var request = new HttpRequestMessage(HttpMethod.Post, "/__up");
        request.Headers.Add("Tus-Resumable", "1.0.0");
        request.Headers.Add("Upload-Length", "5");
        request.Headers.Add("Upload-Metadata", "name " + Convert.ToBase64String("a.txt"u8.ToArray()));

        var response = await server.Client.SendAsync(request);

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Empty(Directory.Exists(Path.Combine(server.TempDir, "tus")) ? Directory.GetFiles(Path.Combine(server.TempDir, "tus")) : Array.Empty<string>());
    }
}
