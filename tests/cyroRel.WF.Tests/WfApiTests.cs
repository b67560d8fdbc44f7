using System.Net;
using System.Net.Sockets;
using System.Text;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.API.Api;
using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace cyroRel.WF.Tests;

/// <summary>A one-request HTTP endpoint on 127.0.0.1 that records what it received.</summary>
sealed class OneShotServer : IDisposable
{
    private readonly HttpListener listener = new();
    public string BaseUrl { get; }
    public HttpListenerRequest? Request { get; private set; }
    public Task Served { get; }

    public OneShotServer(int status, string body)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        BaseUrl = $"http://127.0.0.1:{port}/wf/";
        listener.Prefixes.Add(BaseUrl);
        listener.Start();
        Served = Task.Run(async () =>
        {
            var ctx = await listener.GetContextAsync();
            Request = ctx.Request;
            var bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        });
    }

    public void Dispose() => listener.Close();
}

public class WfApiTests
{
    private static IWfApiClients Clients(string url) =>
        new ServiceCollection()
            .AddWfApiClients(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["Urls:cyroRelWF"] = url,
                ["cyroRelWF:ApiKey"] = "k1"
            }).Build())
            .BuildServiceProvider().GetRequiredService<IWfApiClients>();

    [Fact]
    public async Task WorkflowActions_AreReadFromTheService()
    {
        using var server = new OneShotServer(200, "[{\"name\":\"approve\",\"caption\":\"Approve\",\"page\":\"https://wf.example/a\"}]");

        var actions = await Clients(server.BaseUrl).Workflow.GetWorkflowActionsWithConfigAsync("wf 1", "u7", apiVersion: "0",
            configuration: c => c.Timeout = 5000, impersonationUid: "u7");
        await server.Served;

        var action = Assert.Single(actions);
        Assert.Equal("Approve", action.Caption);
        Assert.Equal(new Uri("https://wf.example/a"), action.Page);
        Assert.Equal("/wf/api/Workflow/wf%201/actions", server.Request!.Url!.AbsolutePath);
        Assert.Equal("u7", server.Request.QueryString["userId"]);
        Assert.Equal("0", server.Request.QueryString["api-version"]);
        Assert.Equal("k1", server.Request.Headers["X-APIKEY"]);
        Assert.Contains("\"UID\":\"u7\"", server.Request.Headers["x-impersonation-principal"]);
    }

    [Fact]
    public async Task InterfaceTypedResult_IsReadIntoItsClass()
    {
        using var server = new OneShotServer(200, "[{\"name\":\"restart\",\"embeddingInfo\":{\"inputTitle\":\"Why?\"}}]");

        var actions = Clients(server.BaseUrl).WorkflowAdmin.GetWorkflowAdminActions("wf1");
        await server.Served;

        var action = Assert.IsType<WorkflowAction>(Assert.Single(actions));
        Assert.Equal("restart", action.Name);
        Assert.Equal("Why?", action.EmbeddingInfo.InputTitle);
    }

    [Fact]
    public async Task SearchWithoutStatus_SendsNoStatusFilter()
    {
        using var server = new OneShotServer(200, "{}");
        using var asyncServer = new OneShotServer(200, "{}");

        Clients(server.BaseUrl).RawSearch.SearchWorkflows("invoice");
        await Clients(asyncServer.BaseUrl).RawSearch.SearchWorkflowsAsync("invoice");
        await Task.WhenAll(server.Served, asyncServer.Served);

        Assert.Equal("invoice", server.Request!.QueryString["terms"]);
        Assert.Null(server.Request.QueryString["status"]);
        Assert.Null(asyncServer.Request!.QueryString["status"]);
    }

    [Fact]
    public async Task ErrorStatus_BecomesApiException()
    {
        using var server = new OneShotServer(404, "{\"title\":\"Not Found\"}");

        var ex = await Assert.ThrowsAsync<ApiException>(() => Clients(server.BaseUrl).Workflow.GetPendingWorkflowAsync("x"));

        Assert.Equal(404, ex.ErrorCode);
        Assert.Contains("Not Found", (string)ex.ErrorContent);
    }

    [Fact]
    public void AddWfApiClients_NeedsTheWfUrl()
    {
        var services = new ServiceCollection();
        var empty = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>()).Build();

        Assert.Throws<ArgumentNullException>(() => services.AddWfApiClients(empty));
        var system = Clients("http://127.0.0.1:1/wf/").System;
        Assert.IsType<SystemApi>(system);
        Assert.Equal("http://127.0.0.1:1/wf", system.GetBasePath());
        Assert.Equal("k1", system.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
    }
}
