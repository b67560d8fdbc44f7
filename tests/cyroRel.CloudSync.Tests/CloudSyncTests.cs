using System.Net;
using cyroRel.CloudSync.API;
using cyroRel.CloudSync.DB;
using cyroRel.CloudSync.O365;
using cyroRel.Core.AdminAPI.Extensions.ClientProvider;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;

namespace cyroRel.CloudSync.Tests;

public class CloudSyncTests
{
    [Fact]
    public void DbUpgrade_CreatesTables_AndTheStoreKeepsASubscription()
    {
        using var env = new TestEnvironment();
        Assert.Equal(0, Program.Main(new[] { "/dbUpgrade" }));

        using var context = env.CreateContext();
        var store = new SubscriptionStoreDB(NullLogger<SubscriptionStoreDB>.Instance, context);
        var cloudId = store.AddCloud(new CloudDto { Type = CloudType.O365, Name = "c1", CyroRelTenant = 3, TenantCloud = "t", ArchiveId = 5 });
        var settings = new SubscriptionSettings { DeleteOnArchive = true, Extra = new() { ["n"] = 5 } };
        store.AddSubscription(cloudId, new SubscriptionO365Dto { SubscriptionId = "s1", Resource = "/drives/d/root", FolderUri = @"a\,b", Settings = settings, Expiration = DateTime.UtcNow.AddHours(2) });
        store.AddSubscription(cloudId, new SubscriptionO365Dto { SubscriptionId = "s2", Resource = "/drives/d/root", Expiration = DateTime.UtcNow.AddHours(-2) });

        var (cloud, sub) = store.FindSubscription("s1");
        Assert.Equal(CloudType.O365, cloud.Type);
        Assert.True(sub.Settings.DeleteOnArchive);
        Assert.Equal(5m, sub.Settings.Extra["n"]);
        Assert.Equal(1, sub.ParentFolderLevel);
        // Only subscriptions expiring after the given time are listed.
        Assert.Equal(new[] { "s1" }, store.ListSubscription(cloudId, DateTime.UtcNow).Select(s => s.SubscriptionId));
        Assert.Equal((null, null), store.FindSubscription("unknown"));
    }

    [Fact]
    public void A_subscription_with_a_list_in_its_extra_settings_is_found()
    {
        using var env = new TestEnvironment();
        Assert.Equal(0, Program.Main(new[] { "/dbUpgrade" }));

        using var context = env.CreateContext();
        var store = new SubscriptionStoreDB(NullLogger<SubscriptionStoreDB>.Instance, context);
        var cloudId = store.AddCloud(new CloudDto { Type = CloudType.O365, Name = "c1", CyroRelTenant = 3, TenantCloud = "t", ArchiveId = 5 });
        var settings = new SubscriptionSettings { Extra = new() { ["folders"] = new[] { "a", "b" } } };
        store.AddSubscription(cloudId, new SubscriptionO365Dto { SubscriptionId = "s1", Resource = "/drives/d/root", Settings = settings, Expiration = DateTime.UtcNow.AddHours(2) });

        var (_, sub) = store.FindSubscription("s1");
        Assert.Equal(2, ((System.Text.Json.JsonElement)sub.Settings.Extra["folders"]).GetArrayLength());
    }

    [Fact]
    public void A_database_password_set_only_encrypted_goes_into_the_connection_string_decrypted()
    {
        var config = new DBConfig { ConnectionString = "Data Source=db;Password={0}", EncryptedPassWord = Cryptography.Crypter.encrypt("secret") };

        Assert.Equal("Data Source=db;Password=secret", config.CreateConnectionString());
    }

    [Fact]
    public void Two_contexts_naming_different_schemas_each_map_their_tables_into_their_own_schema()
    {
        var factory = new DbContextFactory();
        using var first = factory.CreateDbContext(new DBConfig { Type = DatabaseType.Sqlite, Scheme = "s1", ConnectionString = "Data Source=:memory:" });
        using var second = factory.CreateDbContext(new DBConfig { Type = DatabaseType.Sqlite, Scheme = "s2", ConnectionString = "Data Source=:memory:" });

        Assert.Equal("s1", first.Model.FindEntityType(typeof(TabCloud))!.GetSchema());
        Assert.Equal("s2", second.Model.FindEntityType(typeof(TabCloud))!.GetSchema());
    }

    [Fact]
    public void Config_AddsCloudAndSubscription_AndRejectsAMissingArgument()
    {
        using var env = new TestEnvironment();
        Assert.Equal(0, Program.Main(new[] { "/dbUpgrade" }));
        Assert.Equal(0, Program.Main(new[] { "/CONFIG", "/AddCloud", "/Name", "c1", "/Tenant", "3", "/ArchiveId", "5", "/TenantCloud", "t1" }));
        // With a single cloud, /CloudId may be left out.
        Assert.Equal(0, Program.Main(new[] { "/CONFIG", "/AddSubscription", "/Resource", "/drives/d/root", "/RetentionMonths", "-1" }));
        Assert.Equal(1, Program.Main(new[] { "/CONFIG", "/AddCloud", "/Tenant", "3", "/ArchiveId", "5" }));

        using var context = env.CreateContext();
        var store = new SubscriptionStoreDB(NullLogger<SubscriptionStoreDB>.Instance, context);
        var cloud = Assert.Single(store.ListClouds());
        Assert.Equal((CloudType.O365, 3, 5, "t1"), (cloud.Type, cloud.CyroRelTenant, cloud.ArchiveId, cloud.TenantCloud));
        var sub = Assert.Single(store.ListSubscription(cloud.CloudId));
        Assert.Equal(("/drives/d/root", -1, false), (sub.Resource, sub.Settings.RetentionMonths, sub.Settings.DeleteOnArchive));
    }

    [Fact]
    public async Task Config_AddSubscription_StoresAFolderOfTheCoreServer_AndRefusesAnUnknownOne()
    {
        const string Projects = "nornenia-item://hierarchy=1@path=1$10";
        const string Unknown = "nornenia-item://hierarchy=1@path=1$99";
        // The core server's folder check (HEAD api/v1/folders): a folder it holds answers 200 with its URI in X-ItemUri.
        var asked = new List<string>();
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0));
        await using var core = builder.Build();
        core.MapMethods("/api/v1/folders", new[] { HttpMethods.Head }, (HttpContext http, string itemUri) =>
        {
            lock (asked) asked.Add(itemUri);
            if (itemUri != Projects)
                return Results.NotFound();
            http.Response.Headers["X-ItemUri"] = itemUri;
            return Results.Ok();
        });
        await core.StartAsync();
        var coreUrl = core.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First() + "/";

        using var env = new TestEnvironment(coreUrl: coreUrl);
        Assert.Equal(0, Program.Main(new[] { "/dbUpgrade" }));
        Assert.Equal(0, Program.Main(new[] { "/CONFIG", "/AddCloud", "/Name", "c1", "/Tenant", "1", "/ArchiveId", "1", "/TenantCloud", "t1" }));
        Assert.Equal(0, Program.Main(new[] { "/CONFIG", "/AddSubscription", "/Resource", "/drives/d1/root", "/FolderUri", Projects }));
        Assert.Equal(1, Program.Main(new[] { "/CONFIG", "/AddSubscription", "/Resource", "/drives/d2/root", "/FolderUri", Unknown }));

        Assert.Equal(new[] { Projects, Unknown }, asked);
        using var context = env.CreateContext();
        var store = new SubscriptionStoreDB(NullLogger<SubscriptionStoreDB>.Instance, context);
        var sub = Assert.Single(store.ListSubscription(Assert.Single(store.ListClouds()).CloudId));
        Assert.Equal(("/drives/d1/root", Projects), (sub.Resource, sub.FolderUri));
    }

    [Fact]
    public async Task Host_OnLoopback_AnswersRoot_AndTheValidationHandshake()
    {
        using var env = new TestEnvironment();
        Assert.Equal(0, Program.Main(new[] { "/dbUpgrade" }));
        using var host = Program.CreateHostBuilder(Array.Empty<string>()).Build();
        await host.StartAsync();
        try
        {
            using var handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator };
            using var http = new HttpClient(handler) { BaseAddress = new Uri($"https://127.0.0.1:{env.Port}/") };

            Assert.Equal("cyroRel.CloudSync is running!\r\n", await http.GetStringAsync(""));

            // Graph's handshake: the token comes back as the body (HTML-encoded).
            var reply = await http.PostAsync("api/notification?validationToken=" + Uri.EscapeDataString("tok<1>"), null);
            Assert.Equal(HttpStatusCode.OK, reply.StatusCode);
            Assert.Equal("tok&lt;1&gt;", await reply.Content.ReadAsStringAsync());

            // A notification without a token is queued and accepted.
            var notification = new StringContent("{\"value\":[{\"subscriptionId\":\"0b3a3c9e-1111-2222-3333-444444444444\",\"clientState\":\"cs\",\"resource\":\"drives/x\"}]}", System.Text.Encoding.UTF8, "application/json");
            Assert.Equal(HttpStatusCode.Accepted, (await http.PostAsync("api/notification", notification)).StatusCode);
        }
        finally
        {
            await host.StopAsync();
        }
    }

    [Fact]
    public async Task BackgroundQueue_RunsTheQueuedTasks()
    {
        using var env = new TestEnvironment(o365Disabled: false);
        Assert.Equal(0, Program.Main(new[] { "/dbUpgrade" }));
        int subId;
        using (var context = env.CreateContext())
        {
            var store = new SubscriptionStoreDB(NullLogger<SubscriptionStoreDB>.Instance, context);
            var cloudId = store.AddCloud(new CloudDto { Type = CloudType.O365, Name = "c1", TenantCloud = "t" });
            subId = store.AddSubscription(cloudId, new SubscriptionO365Dto { SubscriptionId = "", Resource = "/drives/d/root", Settings = new() });
        }

        var graph = new FakeGraphService();
        using var host = Program.CreateHostBuilder(Array.Empty<string>())
            .ConfigureServices(s => s.AddScoped<IGraphService>(_ => graph))
            .Build();
        var worker = host.Services.GetServices<IHostedService>().OfType<BackgroundSyncService>().Single();
        await worker.StartAsync(CancellationToken.None);
        try
        {
            // The start queues a full sync: it reads the changes and subscribes.
            var sub = await WaitFor(env, subId, s => s.SubscriptionId == "graph-sub-1");
            Assert.Equal("delta-1", sub.Delta);
            Assert.False(string.IsNullOrEmpty(sub.ClientState));

            // A change notification for that subscription stores the next delta.
            host.Services.GetRequiredService<ISyncCloudTaskQueue>().Enqueue(new SyncRequest(SyncType.SyncSubscription) { SubscriptionId = "graph-sub-1" });
            await WaitFor(env, subId, s => s.Delta == "delta-2");
        }
        finally
        {
            await worker.StopAsync(CancellationToken.None);
        }

        Assert.Equal(new[] { "graph-sub-1" }, graph.Unsubscribed);
    }

    [Fact]
    public void The_hourly_refresh_renews_the_other_subscriptions_when_the_path_of_one_cannot_be_resolved()
    {
        using var env = new TestEnvironment(o365Disabled: false);
        Assert.Equal(0, Program.Main(new[] { "/dbUpgrade" }));
        int subId;
        using (var context = env.CreateContext())
        {
            var store = new SubscriptionStoreDB(NullLogger<SubscriptionStoreDB>.Instance, context);
            var cloudId = store.AddCloud(new CloudDto { Type = CloudType.O365, Name = "c1", TenantCloud = "t" });
            // The Graph double cannot look up a resource given by URL.
            store.AddSubscription(cloudId, new SubscriptionO365Dto { SubscriptionId = "s1", Resource = "https://contoso.sharepoint.com/sites/a", Settings = new(), Expiration = DateTime.UtcNow.AddHours(2) });
            subId = store.AddSubscription(cloudId, new SubscriptionO365Dto { SubscriptionId = "s2", Resource = "/drives/d/root", Settings = new(), Expiration = DateTime.UtcNow.AddHours(2) });
        }

        using var host = Program.CreateHostBuilder(Array.Empty<string>())
            .ConfigureServices(s => s.AddScoped<IGraphService>(_ => new FakeGraphService()))
            .Build();
        var worker = host.Services.GetServices<IHostedService>().OfType<BackgroundSyncService>().Single();
        worker.ExecuteTask(new SyncRequest(SyncType.SyncRefreshExpired), CancellationToken.None);

        using var check = env.CreateContext();
        var sub = new SubscriptionStoreDB(NullLogger<SubscriptionStoreDB>.Instance, check).ListSubscription(1).Single(s => s.Id == subId);
        Assert.Equal("graph-sub-1", sub.SubscriptionId);
    }

    [Fact]
    public async Task FindUserByMail_AsksEachTenant()
    {
        // The admin API knows the mail in tenant 1 as user 11 and in tenant 2 as user 22.
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0));
        await using var admin = builder.Build();
        admin.MapPost("/admin/v1/users/principals", (int tenantId) => Results.Json(new { users = new[] { new { id = tenantId * 11 } } }));
        await admin.StartAsync();
        var adminUrl = admin.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();

        var service = new cyroRelService(NullLogger<cyroRelService>.Instance, null,
            new AdminApiClients(new cyroRel.Core.AdminAPI.Client.Configuration { BasePath = adminUrl }),
            new MemoryCache(new MemoryCacheOptions()), Options.Create(new AppSettings()),
            new ConfigurationChangeTokenSource<AppSettings>(new ConfigurationBuilder().Build()));

        Assert.Equal(11, await service.FindUserByMail(1, "ann@example.com"));
        Assert.Equal(22, await service.FindUserByMail(2, "ann@example.com"));
    }

    [Fact]
    public async Task Listing_a_folder_reports_the_subfolders_of_every_page_with_their_drive()
    {
        // A Graph stand-in answering only the selected fields, the subfolders on two pages.
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0));
        await using var graphHost = builder.Build();
        graphHost.MapGet("/drives/d1/items/i1/children", (HttpRequest request) =>
        {
            var select = request.Query["$select"].ToString().Split(',');
            var page = request.Query.ContainsKey("$skiptoken") ? 2 : 1;
            var item = new Dictionary<string, object> { ["id"] = "f" + page, ["name"] = "folder" + page, ["folder"] = new { childCount = 0 } };
            if (select.Contains("parentReference", StringComparer.OrdinalIgnoreCase))
                item["parentReference"] = new { driveId = "d1" };
            var body = new Dictionary<string, object> { ["value"] = new[] { item } };
            if (page == 1)
                body["@odata.nextLink"] = $"{request.Scheme}://{request.Host}{request.Path}?$select={request.Query["$select"]}&$skiptoken=2";
            return Results.Json(body);
        });
        await graphHost.StartAsync();
        var graphUrl = graphHost.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();

        var service = new GraphService(NullLogger<GraphService>.Instance, Options.Create(new AppSettings()));
        typeof(GraphService).GetField("_graphClient", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
            .SetValue(service, new Microsoft.Graph.GraphServiceClient(new HttpClient(), new Microsoft.Kiota.Abstractions.Authentication.AnonymousAuthenticationProvider(), graphUrl));

        var folders = new List<DriveItemFolder>();
        await service.ListFolder("d1", "i1", folders.Add, CancellationToken.None);

        Assert.Equal(new[] { ("d1", "f1"), ("d1", "f2") }, folders.Select(f => (f.DriveId, f.FolderId)));
    }

    [Fact]
    public async Task A_download_answered_with_an_error_status_fails_instead_of_returning_the_error_as_content()
    {
        // A Graph stand-in whose file points to a download address that answers 404.
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0));
        await using var graphHost = builder.Build();
        graphHost.MapGet("/drives/d1/items/f1", (HttpRequest request) => Results.Json(new Dictionary<string, object>
        {
            ["id"] = "f1", ["size"] = 9, ["file"] = new { }, ["@microsoft.graph.downloadUrl"] = $"{request.Scheme}://{request.Host}/download/f1",
        }));
        graphHost.MapGet("/download/f1", () => Results.NotFound("not found"));
        await graphHost.StartAsync();
        var graphUrl = graphHost.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();

        var service = new GraphService(NullLogger<GraphService>.Instance, Options.Create(new AppSettings()));
        typeof(GraphService).GetField("_graphClient", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
            .SetValue(service, new Microsoft.Graph.GraphServiceClient(new HttpClient(), new Microsoft.Kiota.Abstractions.Authentication.AnonymousAuthenticationProvider(), graphUrl));

        await Assert.ThrowsAsync<HttpRequestException>(() => service.GetStreamAsync("d1", "f1", CancellationToken.None));
    }

    private static async Task<SubscriptionO365Dto> WaitFor(TestEnvironment env, int subId, Func<SubscriptionO365Dto, bool> condition)
    {
        for (var i = 0; i < 100; i++)
        {
            using var context = env.CreateContext();
            var sub = new SubscriptionStoreDB(NullLogger<SubscriptionStoreDB>.Instance, context).ListSubscription(1).Single(s => s.Id == subId);
            if (condition(sub))
                return sub;
            await Task.Delay(100);
        }

        throw new TimeoutException("the queued task did not run");
    }
}
