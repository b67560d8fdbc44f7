using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using cyroRel.CloudSync.API;
using cyroRel.CloudSync.DB;

// The program reads its settings from environment variables (after appsettings.json), which are
// process-wide: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cyroRel.CloudSync.Tests;

/// <summary>
/// Points the program at a fresh SQLite file, a free loopback port and a self-signed certificate
/// (the service requires HTTPS) through the environment variables its configuration reads.
/// </summary>
internal sealed class TestEnvironment : IDisposable
{
    private static readonly string[] Keys =
    {
        "DB__ConnectionString", "Urls__cloudsync", "Host__Certificates__Default__Path", "Host__Certificates__Default__Password", "O365__Disable",
        "Urls__cyroRelCore",
    };

    private readonly string dir = Directory.CreateTempSubdirectory("cloudsync-test").FullName;

    /// <param name="coreUrl">The core server the program calls (Urls:cyroRelCore); none: the address of appsettings.json.</param>
    public TestEnvironment(bool o365Disabled = true, string coreUrl = null)
    {
        DbPath = Path.Combine(dir, "cloudsync.db");
        Port = FreePort();
        var pfx = Path.Combine(dir, "host.pfx");
        File.WriteAllBytes(pfx, CreateCertificate());
        Environment.SetEnvironmentVariable("DB__ConnectionString", "Data Source=" + DbPath);
        Environment.SetEnvironmentVariable("Urls__cloudsync", $"https://127.0.0.1:{Port}");
        Environment.SetEnvironmentVariable("Host__Certificates__Default__Path", pfx);
        Environment.SetEnvironmentVariable("Host__Certificates__Default__Password", "test");
        Environment.SetEnvironmentVariable("O365__Disable", o365Disabled ? "true" : "false");
        Environment.SetEnvironmentVariable("Urls__cyroRelCore", coreUrl);
    }

    public string DbPath { get; }

    public int Port { get; }

    public CloudSyncDbContext CreateContext() =>
        new DbContextFactory().CreateDbContext(new DBConfig { Type = DatabaseType.Sqlite, ConnectionString = "Data Source=" + DbPath });

    public void Dispose()
    {
        foreach (var key in Keys)
            Environment.SetEnvironmentVariable(key, null);
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        try { Directory.Delete(dir, true); } catch (IOException) { }
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static byte[] CreateCertificate()
    {
        using var rsa = RSA.Create(2048);
        var request = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var san = new SubjectAlternativeNameBuilder();
        san.AddIpAddress(IPAddress.Loopback);
        request.CertificateExtensions.Add(san.Build());
        using var cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        return cert.Export(X509ContentType.Pfx, "test");
    }
}
