using System.Net;
using System.Reflection;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

// The fixtures hand the server its settings through process-wide environment variables: their collections run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cyroRel.Web.Server.Tests;

/// <summary>
/// Starts the server the way Program does (Program.CreateHostBuilder with the shipped
/// appsettings.json), on Kestrel at a free 127.0.0.1 port with the self-signed start certificate.
/// </summary>
public sealed class ServerFixture : IAsyncLifetime
{
    public IHost Host { get; private set; } = null!;
    public HttpClient Client { get; private set; } = null!;
    public string TempDir { get; } = Path.Combine(Path.GetTempPath(), "cyroRel.Web.Server.Tests-" + Guid.NewGuid().ToString("N"));

    public async Task InitializeAsync()
    {
        Directory.CreateDirectory(TempDir);
        Environment.SetEnvironmentVariable("Urls__Server", "https://127.0.0.1:0");
        Environment.SetEnvironmentVariable("General__UploadTemp", Path.Combine(TempDir, "tus"));
        Environment.SetEnvironmentVariable("temp", TempDir);

        // Program.Main takes the content root from the process path; under the test host it is
        // the test's output folder, where the server's appsettings.json is copied.
        typeof(Program).GetProperty(nameof(Program.PathToContentRoot), BindingFlags.Public | BindingFlags.Static)!
            .SetValue(null, AppContext.BaseDirectory);

        var configuration = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json", false)
            .AddEnvironmentVariables()
            .Build();
        Host = Program.CreateHostBuilder(Array.Empty<string>(), configuration).Build();
        await Host.StartAsync();

        var address = Host.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        Client = new HttpClient(new HttpClientHandler
        {
            AllowAutoRedirect = false,
            ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator
        })
        { BaseAddress = new Uri(address) };
    }

    /// <summary>A DI scope as one request of the server has it (an empty HttpContext).</summary>
    public IServiceScope RequestScope()
    {
        var scope = Host.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext();
        return scope;
    }

    public async Task DisposeAsync()
    {
        Client?.Dispose();
        if (Host != null)
        {
            await Host.StopAsync();
            Host.Dispose();
        }
        try { Directory.Delete(TempDir, true); } catch (IOException) { }
    }
}

[CollectionDefinition(nameof(ServerCollection))]
public class ServerCollection : ICollectionFixture<ServerFixture>
{
}
