using System.Net;
using System.Security.Claims;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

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
    public async Task OpenSearch_search_answers_with_the_whole_feed()
    {
        var response = await server.Client.GetAsync("/__api/OpenSearch/search?term=plan");
        var body = await response.Content.ReadAsStringAsync();

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.EndsWith("</rss>", body.TrimEnd());
    }

    [Fact]
    public async Task Authorized_action_refuses_an_anonymous_call()
    {
        var response = await server.Client.GetAsync("/__api/User");

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
    }

    [Fact]
    public async Task Workflow_providers_of_a_user_without_an_open_session_answer_503()
    {
        // the server's own registrations: IWorkflowService -> WorkflowService, IWorkflowProvider -> AxonIvyWorkflowProvider
        using var scope = server.Host.Services.CreateScope();
        var identity = new ClaimsIdentity(new[] { new Claim("sub", "7") }, "test") { BootstrapContext = "token-without-session" };
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext { User = new ClaimsPrincipal(identity) };
        var workflows = scope.ServiceProvider.GetRequiredService<IWorkflowService>();

        var ex = await Assert.ThrowsAsync<ApiException>(() => workflows.GetWorkflowProviders());

        Assert.Equal(503, ex.StatusCode);
    }
}

[Collection(nameof(ServerCollection))]
public class WorkflowWebHookTests
{
    private readonly ServerFixture server;

    public WorkflowWebHookTests(ServerFixture server)
    {
        this.server = server;
    }

    private Task<HttpResponseMessage> Post(string body, string secret)
    {
        var signature = "sha256=" + Convert.ToHexString(System.Security.Cryptography.HMACSHA256.HashData(
            System.Text.Encoding.UTF8.GetBytes(secret), System.Text.Encoding.UTF8.GetBytes(body))).ToLowerInvariant();
        var request = new HttpRequestMessage(HttpMethod.Post, "/__api/WebHook/ipwf") { Content = new StringContent(body, System.Text.Encoding.UTF8, "application/json") };
        request.Headers.Add(cyroRel.Web.Hooks.Client.VerifySignature.SignatureHeaderName, signature);
        return server.Client.SendAsync(request);
    }

    [Fact]
    public async Task Signed_workflow_change_binds_and_a_wrong_signature_is_refused()
    {
        // the data as the workflow server sends it: some members absent, the principal as a plain object
        var data = "{\"WorkflowId\":\"w1\",\"Event\":\"Started\",\"Principal\":{\"Type\":\"User\",\"UID\":\"7\"},\"Step\":{\"Caption\":\"Approve\"}}";
        var body = Newtonsoft.Json.JsonConvert.SerializeObject(new { id = "e1", @event = "IPWF.Change", attempt = 1, jsonData = data });

        var accepted = await Post(body, "mysecret");
        var refused = await Post(body, "othersecret");

        Assert.Equal(HttpStatusCode.OK, accepted.StatusCode);
        Assert.False(refused.IsSuccessStatusCode);
    }

    [Fact]
    public async Task Workflow_change_is_checked_against_the_configured_secret()
    {
        var data = "{\"WorkflowId\":\"w1\",\"Event\":\"Started\"}";
        var body = Newtonsoft.Json.JsonConvert.SerializeObject(new { id = "e2", @event = "IPWF.Change", attempt = 1, jsonData = data });
        var configuration = server.Host.Services.GetRequiredService<IConfiguration>();
        var configService = server.Host.Services.GetRequiredService<IConfigService>();
        configService.Reload(new ConfigurationBuilder().AddConfiguration(configuration)
            .AddInMemoryCollection(new Dictionary<string, string?> { ["General:WebHookSecret"] = "rotatedsecret" }).Build());
        try
        {
            var accepted = await Post(body, "rotatedsecret");
            var refused = await Post(body, "mysecret");

            Assert.Equal(HttpStatusCode.OK, accepted.StatusCode);
            Assert.False(refused.IsSuccessStatusCode);
        }
        finally
        {
            configService.Reload(configuration);
        }
    }
}
