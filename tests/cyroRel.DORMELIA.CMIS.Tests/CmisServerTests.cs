using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using cyroRel.DORMELIA.CMIS;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

namespace cyroRel.DORMELIA.CMIS.Tests;

/// <summary>
/// The server as Program builds it (appsettings.json, UseCustomKestrel, Startup), on HTTPS with
/// the development certificate made at start, on a free 127.0.0.1 port.
/// </summary>
public sealed class CmisServerFixture : IAsyncLifetime
{
  public const string User = "cmis-test";
  public const string Password = "test-password";

  private IHost host;
  public HttpClient Client { get; private set; }
  public string BaseUrl { get; private set; }

  public async Task InitializeAsync()
  {
    int port;
    using (var probe = new TcpListener(IPAddress.Loopback, 0))
    {
      probe.Start();
      port = ((IPEndPoint)probe.LocalEndpoint).Port;
    }
    BaseUrl = $"https://127.0.0.1:{port}";
    var files = Path.Combine(Path.GetTempPath(), "cmis-tests-" + Guid.NewGuid().ToString("N"));

    host = Program.CreateHostBuilder(Array.Empty<string>())
      .ConfigureAppConfiguration(b => b.AddInMemoryCollection(new Dictionary<string, string>
      {
        ["Urls:cyroRelDormeliaCmis"] = BaseUrl,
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
