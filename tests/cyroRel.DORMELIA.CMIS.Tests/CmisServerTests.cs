using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using cyroRel.DORMELIA.CMIS;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace cyroRel.DORMELIA.CMIS.Tests;

/// <summary>
/// The server as Program builds it (appsettings.json, UseCustomKestrel, Startup), on HTTPS with
/// the development certificate made at start, on a free 127.0.0.1 port. Its core server is an
/// in-test Admin API whose default database is SQL Server at a closed 127.0.0.1 port.
/// </summary>
public sealed class CmisServerFixture : IAsyncLifetime
{
  public const string User = "cmis-test";
  public const string Password = "test-password";

  private IHost host;
  private WebApplication adminApi;
  private int dbSettingReads;
  public HttpClient Client { get; private set; }
  public string BaseUrl { get; private set; }
  /// <summary>How often the default database setting was read from the Admin API.</summary>
  public int DbSettingReads => Volatile.Read(ref dbSettingReads);

  private static int FreePort()
  {
    using var probe = new TcpListener(IPAddress.Loopback, 0);
    probe.Start();
    return ((IPEndPoint)probe.LocalEndpoint).Port;
  }

  public async Task InitializeAsync()
  {
    var builder = WebApplication.CreateSlimBuilder();
    builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0));
    adminApi = builder.Build();
    var database = $"Server=127.0.0.1,{FreePort()};Database=cyroRel;User Id=test;Password=test;Connect Timeout=5";
    adminApi.MapGet("/admin/v1/settings/db/default", () =>
    {
      Interlocked.Increment(ref dbSettingReads);
      return Results.Json(new { archiveId = 1, name = "test", isDefault = true, dbType = "MSSQL", dbScheme = "dbo", dbConnectionString = database });
    });
    await adminApi.StartAsync();
    var coreUrl = adminApi.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First() + "/";

    BaseUrl = $"https://127.0.0.1:{FreePort()}";
    var files = Path.Combine(Path.GetTempPath(), "cmis-tests-" + Guid.NewGuid().ToString("N"));

    host = Program.CreateHostBuilder(Array.Empty<string>())
      .ConfigureAppConfiguration(b => b.AddInMemoryCollection(new Dictionary<string, string>
      {
        ["Urls:cyroRelDormeliaCmis"] = BaseUrl,
        ["Urls:cyroRelCore"] = coreUrl,
        ["cyroRel.DORMELIA.CMIS:User"] = User,
        ["cyroRel.DORMELIA.CMIS:Password"] = Password,
        ["cyroRel.DORMELIA.CMIS:FileLocation"] = files,
        ["cyroRel.DORMELIA.CMIS:Repositories:test:Name"] = "Test repository",
        ["cyroRel.DORMELIA.CMIS:Repositories:test:ItemUri"] = "cyroRel/CMIS/SERVERS/1/Test/hierarchy=7",
      }))
      .Build();
    await host.StartAsync();

    // The certificate is self-signed and made at start.
    Client = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true })
    {
      BaseAddress = new Uri(BaseUrl),
    };
  }

  public async Task DisposeAsync()
  {
    Client?.Dispose();
    if (host != null)
    {
      await host.StopAsync();
      host.Dispose();
    }
    if (adminApi != null)
      await adminApi.DisposeAsync();
  }

  public static AuthenticationHeaderValue Basic(string user, string password)
    => new("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password)));
}

public class CmisServerTests : IClassFixture<CmisServerFixture>
{
  private const string ParentOfRoot = "/api/cmis/1.1/browser/test/folder?cmisselector=parent&objectId=root";
  private readonly CmisServerFixture server;

  public CmisServerTests(CmisServerFixture server) => this.server = server;

  [Fact]
  public async Task RepositoryList_AnswersAnonymously_OverHttps()
  {
    var response = await server.Client.GetAsync("/api/cmis/1.1/browser");

    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
    var body = await response.Content.ReadAsStringAsync();
    Assert.Contains("Test repository", body);
    Assert.Contains(server.BaseUrl + "/api/cmis/1.1/browser/test/folder", body);
  }

  [Fact]
  public async Task BasicAuthentication_RefusesWrongPassword()
  {
    using var request = new HttpRequestMessage(HttpMethod.Get, ParentOfRoot);
    request.Headers.Authorization = CmisServerFixture.Basic(CmisServerFixture.User, "wrong-password");

    var response = await server.Client.SendAsync(request);

    Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
    Assert.Contains(response.Headers.WwwAuthenticate, h => h.Scheme == "Basic");
  }

  [Fact]
  public async Task ContentDownload_ReachesGetContentStream_WhichReadsTheDatabaseFromTheAdminApi()
  {
    // cmisselector=content picks GetContentStream; it opens the repository's database, whose kind
    // and connection it reads from the Admin API. No SQL Server answers there, so the request fails
    // at the connection (500) instead of reaching the catch-all route (400).
    using var request = new HttpRequestMessage(HttpMethod.Get, "/api/cmis/1.1/browser/test/folder?cmisselector=content&objectId=1");
    request.Headers.Authorization = CmisServerFixture.Basic(CmisServerFixture.User, CmisServerFixture.Password);

    var response = await server.Client.SendAsync(request);

    Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
    Assert.Equal(1, server.DbSettingReads);
  }

  [Fact]
  public async Task CmisSelector_ReachesItsHandler_AndErrorsComeBackAsCmisStatus()
  {
    // cmisselector=parent picks GetFolderParent among the actions on {repositoryId}/folder; it
    // refuses the root before any repository lookup, and the CMIS exception filter answers.
    using var request = new HttpRequestMessage(HttpMethod.Get, ParentOfRoot);
    request.Headers.Authorization = CmisServerFixture.Basic(CmisServerFixture.User, CmisServerFixture.Password);

    var response = await server.Client.SendAsync(request);

    Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
    var body = await response.Content.ReadAsStringAsync();
    Assert.Contains("Cannot get parent of a root folder", body);
    Assert.Contains("invalidArgument", body);
  }
}
