using cyroRel.Core.AdminAPI.ClientSDK;
using cyroRel.Core.AdminAPI.Model;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace cyroRel.Web.IdentityServer.Tests;

/// <summary>
/// Starts the identity server through Program.CreateHostBuilder on a free 127.0.0.1 port with an
/// ephemeral certificate and an in-memory Admin API.
/// </summary>
public sealed class ServerFixture : IAsyncLifetime
{
    public const string AdminClient = "test.admin", AdminSecret = "admin-secret";
    public const string ImpClient = "test.impersonation", ImpSecret = "imp-secret";
    public const string WfSecret = "wf-secret";
    public const string Password = "Right-Pass1";

    public FakeAdminRepository Repository { get; } = new();
    public IHost Host { get; private set; } = null!;
    public Uri BaseAddress { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        var hash = new PasswordHasher<NorneniaUser>().HashPassword(null!, Password);
        addUser(1, "alice", "alice@example.test", hash, lockedUntil: null);
        addUser(2, "bob", "bob@example.test", hash, lockedUntil: DateTime.UtcNow.AddHours(1));
        addUser(4, "dave", "dave@example.test", hash, lockedUntil: null);
        addUser(5, "erin", "erin@example.test", hash, lockedUntil: null);
        // A new user: no login data yet, so no confirmed e-mail and no password.
        Repository.Users[3] = new NorneniaUser(id: 3, name: "carol", emailAddress: "carol@example.test", tenantId: 1, isActive: true);

        var args = new[]
        {
            "--Urls:Identity=https://127.0.0.1:0",
            "--Urls:cyroRelIdentity=https://127.0.0.1:1/",
            "--Urls:cyroRelCore=https://127.0.0.1:1/",
            "--Host:Certificates:Default:Ephemeral=true",
            "--Authentication:RedirectUrl=https://127.0.0.1:1/callback",
            "--Authentication:LogoutRedirectUrl=https://127.0.0.1:1/",
            $"--Authentication:ApiAuthentication:Admin:ClientId={AdminClient}",
            $"--Authentication:ApiAuthentication:Admin:ClientSecret={AdminSecret}",
            "--Authentication:HttpImpersonation:Enabled=true",
            $"--Authentication:HttpImpersonation:ClientId={ImpClient}",
            $"--Authentication:HttpImpersonation:ClientSecret={ImpSecret}",
            "--Authentication:HttpImpersonation:AllowIPs:0=127.0.0.1",
            $"--Authentication:IPWorkflow:ClientSecret={WfSecret}",
        };
        Host = Program.CreateHostBuilder(args)
            .ConfigureServices(s => s.AddSingleton<IAdminRepository>(Repository))
            .Build();
        await Host.StartAsync();
        var address = Host.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        BaseAddress = new Uri(address);
    }

    private void addUser(int id, string name, string email, string hash, DateTime? lockedUntil)
    {
        Repository.Users[id] = new NorneniaUser(id: id, name: name, emailAddress: email, tenantId: 1, isActive: true);
        Repository.Infos[id] = new UserLocalLoginInfo(userId: id, emailConfirmed: true, passwordHash: hash,
            lockoutEnabled: lockedUntil != null, lockoutEnd: lockedUntil, securityStamp: "STAMP" + id);
    }

    public HttpClient CreateClient(System.Net.CookieContainer? cookies = null)
    {
        var handler = new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator,
            AllowAutoRedirect = false,
            CookieContainer = cookies ?? new System.Net.CookieContainer()
        };
        return new HttpClient(handler) { BaseAddress = BaseAddress };
    }

    public async Task DisposeAsync()
    {
        await Host.StopAsync();
        Host.Dispose();
    }
}
