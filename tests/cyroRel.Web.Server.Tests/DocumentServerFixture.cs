using System.Diagnostics;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Reflection;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using cyroRel.API;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.IdentityModel.Tokens;

namespace cyroRel.Web.Server.Tests;

/// <summary>
/// The web server on the document-server stand-in: the stand-in program (stubs/cyroRel.Core, its own process,
/// seeded from its seed.json) and the web server (Program.CreateHostBuilder) on free 127.0.0.1 ports, the web
/// server finding the stand-in through a cyroRel.config, and a small token issuer in place of the identity
/// server (discovery document and signing key; tokens for user 1 of the seed). The three share a certificate
/// of a test CA that is trusted for the run (the current user's root store, and SSL_CERT_FILE for the stand-in).
/// The plug-ins go where the web server puts them (the central plug-in folder below the user's local data).
/// </summary>
public sealed class DocumentServerFixture : IAsyncLifetime
{
    private readonly string tempDir = Path.Combine(Path.GetTempPath(), "cyroRel.DocumentServer.Tests-" + Guid.NewGuid().ToString("N"));
    private const string CaName = "CN=cyroRel document server tests CA";
    private readonly RSA signingKey = RSA.Create(2048);
    private X509Certificate2 ca = null!;
    private WebApplication issuer = null!;
    private Process core = null!;

    public IHost Server { get; private set; } = null!;
    public HttpClient Client { get; private set; } = null!;
    public string Authority { get; private set; } = null!;
    public Uri CoreAddress { get; private set; } = null!;
    /// <summary>Where the web server's plug-in manager puts the plug-ins it downloads (035 HierarchyProvider).</summary>
    public string PluginFolder { get; private set; } = null!;

    private readonly System.Text.StringBuilder coreLog = new();

    /// <summary>What the stand-in has written to its console (its log, with the mails it records).</summary>
    public string CoreLog
    {
        get { lock (coreLog) return coreLog.ToString(); }
    }

    /// <summary>The plug-in assembly the stand-in hands out (beside its program).</summary>
    public string ServedPlugin => Path.Combine(Path.GetDirectoryName(CoreProgram)!, "cyroRel.Plugins.dll");

    private static string CoreProgram =>
        typeof(DocumentServerFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "CoreStandIn").Value!;

    public async Task InitializeAsync()
    {
        Directory.CreateDirectory(tempDir);
        var host = MakeCertificates();

        issuer = await StartIssuer(host);
        core = await StartCore(host);

        // The web server's document server: ServiceUrl of the cyroRel.config (035 UnifyConfiguration); plug-ins below the temp folder.
        var configFile = Path.Combine(tempDir, "cyroRel.config");
        File.WriteAllText(configFile, $"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<UnifyConfiguration>\n  <ServiceUrl>{CoreAddress.ToString().TrimEnd('/')}</ServiceUrl>\n</UnifyConfiguration>\n");
        UnifyConfiguration.ConfigFilePath = configFile;
        PluginFolder = new HierarchyProvider(UnifyConfiguration.LoadFromFile(configFile), initializeWcf: false).Plugin_GetCentralPluginFolder();

        // The server's own configuration (appsettings.json, then environment variables) with the addresses of this run.
        Environment.SetEnvironmentVariable("Urls__Server", "https://127.0.0.1:0");
        Environment.SetEnvironmentVariable("Urls__cyroRelCore", CoreAddress.ToString());
        Environment.SetEnvironmentVariable("Authentication__Authority", Authority);
        Environment.SetEnvironmentVariable("General__UploadTemp", Path.Combine(tempDir, "tus"));
        // items kept offline (the offline list) are a feature the configuration turns on
        Environment.SetEnvironmentVariable("FeatureManagement__Offline", "true");
        typeof(Program).GetProperty(nameof(Program.PathToContentRoot), BindingFlags.Public | BindingFlags.Static)!.SetValue(null, AppContext.BaseDirectory);
        var configuration = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json", false)
            .AddEnvironmentVariables()
            .Build();
        Server = Program.CreateHostBuilder(Array.Empty<string>(), configuration).Build();
        await Server.StartAsync();
        var address = Server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        Client = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator })
        {
            BaseAddress = new Uri(address)
        };
        Client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Token(1));
        Client.DefaultRequestHeaders.Accept.ParseAdd("application/json");
    }

    /// <summary>An access token of the issuer for a user, as the identity server gives the browser client (cyroRel.Web): for the web API and the audience (by default the core API); another token type by typ.</summary>
    public string Token(int userId, string audience = "cyroRel.Core.API", string typ = "at+jwt")
    {
        var handler = new JwtSecurityTokenHandler();
        var token = new JwtSecurityToken(Authority, null,
            new[] { new Claim("sub", userId.ToString()), new Claim("client_id", "cyroRel.Web"), new Claim("aud", "cyroRel.Web.API"), new Claim("aud", audience) },
            DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(30),
            new SigningCredentials(new RsaSecurityKey(signingKey) { KeyId = "test" }, SecurityAlgorithms.RsaSha256));
        token.Header["typ"] = typ;
        return handler.WriteToken(token);
    }

    /// <summary>A CA (trusted for the run) and a certificate for 127.0.0.1 signed by it.</summary>
    private X509Certificate2 MakeCertificates()
    {
        using var caKey = RSA.Create(2048);
        var caRequest = new CertificateRequest(CaName, caKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        caRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        caRequest.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
        ca = caRequest.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(2));
        using (var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
        {
            root.Open(OpenFlags.ReadWrite);
            // a CA of an earlier run that ended before it could remove it
            foreach (var stale in root.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, CaName, false))
                root.Remove(stale);
            root.Add(X509CertificateLoader.LoadCertificate(ca.RawData));
        }

        using var hostKey = RSA.Create(2048);
        var hostRequest = new CertificateRequest("CN=127.0.0.1", hostKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddIpAddress(IPAddress.Loopback);
        names.AddDnsName("localhost");
        hostRequest.CertificateExtensions.Add(names.Build());
        hostRequest.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
        using var signed = hostRequest.Create(ca, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1), RandomNumberGenerator.GetBytes(8));
        var pfx = signed.CopyWithPrivateKey(hostKey).Export(X509ContentType.Pfx, "test");
        File.WriteAllBytes(Path.Combine(tempDir, "host.pfx"), pfx);
        File.WriteAllText(Path.Combine(tempDir, "trust.pem"),
            (File.Exists("/etc/ssl/certs/ca-certificates.crt") ? File.ReadAllText("/etc/ssl/certs/ca-certificates.crt") : "") + ca.ExportCertificatePem() + "\n");
        return X509CertificateLoader.LoadPkcs12(pfx, "test");
    }

    /// <summary>The token issuer: discovery document and signing key, as the web server and the stand-in read them.</summary>
    private async Task<WebApplication> StartIssuer(X509Certificate2 host)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(host)));
        var app = builder.Build();
        app.MapGet("/.well-known/openid-configuration", () => Results.Json(new Dictionary<string, object>
        {
            ["issuer"] = Authority,
            ["jwks_uri"] = Authority + "/.well-known/openid-configuration/jwks",
            ["token_endpoint"] = Authority + "/connect/token",
            ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
        }));
        app.MapGet("/.well-known/openid-configuration/jwks", () =>
        {
            var key = JsonWebKeyConverter.ConvertFromRSASecurityKey(new RsaSecurityKey(signingKey.ExportParameters(false)) { KeyId = "test" });
            return Results.Json(new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = "test", n = key.N, e = key.E } } });
        });
        await app.StartAsync();
        Authority = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First().TrimEnd('/');
        return app;
    }

    /// <summary>The stand-in program as the README starts it, on a free port; its address is read from its start log.</summary>
    private async Task<Process> StartCore(X509Certificate2 host)
    {
        var program = CoreProgram;
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
        start.ArgumentList.Add(program);
        start.ArgumentList.Add("--Urls:cyroRelCore=https://127.0.0.1:0/");
        start.ArgumentList.Add("--Urls:cyroRelIdentity=" + Authority);
        start.ArgumentList.Add("--Host:Certificates:Default:Path=" + Path.Combine(tempDir, "host.pfx"));
        start.ArgumentList.Add("--Host:Certificates:Default:Password=test");
        start.Environment["SSL_CERT_FILE"] = Path.Combine(tempDir, "trust.pem");
        var process = Process.Start(start)!;
        var listening = new TaskCompletionSource<Uri>(TaskCreationOptions.RunContinuationsAsynchronously);
        var log = coreLog;
        process.OutputDataReceived += (_, e) =>
        {
            lock (log) log.AppendLine(e.Data);
            var match = Regex.Match(e.Data ?? "", @"Now listening on: (https://127\.0\.0\.1:\d+)");
            if (match.Success) listening.TrySetResult(new Uri(match.Groups[1].Value + "/"));
        };
        process.ErrorDataReceived += (_, e) => { lock (log) log.AppendLine(e.Data); };
        process.Exited += (_, _) => listening.TrySetException(new InvalidOperationException("The stand-in ended: " + log));
        process.EnableRaisingEvents = true;
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        CoreAddress = await listening.Task.WaitAsync(TimeSpan.FromSeconds(60));
        return process;
    }

    public async Task DisposeAsync()
    {
        Client?.Dispose();
        if (Server != null)
        {
            await Server.StopAsync();
            Server.Dispose();
        }
        if (core is { HasExited: false })
        {
            core.Kill();
            await core.WaitForExitAsync();
        }
        if (issuer != null)
            await issuer.DisposeAsync();
        using (var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
        {
            root.Open(OpenFlags.ReadWrite);
            root.Remove(ca);
        }
        try { Directory.Delete(tempDir, true); } catch (IOException) { }
    }
}
