using System.Net;
using System.Net.Sockets;
using System.Text;
using cyroRel.Web.Secure;

namespace cyroRel.API.Tests;

/// <summary>HierarchyProvider's user members (admin flags: NorneniaWCF IsTenantAdmin / IsRoot; client settings) on an in-test
/// SOAP endpoint, and DecryptItemUri.</summary>
public class UserAndItemUriTests
{
    private const string Ns = "http://www.lormezo.com/webservices/NORNENIA-STORAGE/";

    private static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        var port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    private static HierarchyProvider Provider(int port)
    {
        var config = UnifyConfiguration.LoadFromFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config"));
        config.SetCurrentEnvironmentForTest(new EnvironmentAddress("test", "test"));
        config.NorneniaWcf = $"basic.http://127.0.0.1:{port}/NorneniaWCF.svc";
        config.UnifyWcf = $"basic.http://127.0.0.1:{port}/UnifyWcf.svc";
        return new HierarchyProvider(config, allowFactoryCache: false);
    }

    [Fact]
    public async Task Admin_flags_are_asked_from_the_server_once_for_the_signed_in_user()
    {
        var port = FreePort();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var serve = Task.Run(async () =>
        {
            var ops = new List<string>();
            for (var i = 0; i < 2; i++)
            {
                var ctx = await listener.GetContextAsync();
                var op = ctx.Request.Headers["SOAPAction"].Trim('"').Split('/').Last();
                ops.Add(op);
                var value = op == "IsTenantAdmin" ? "true" : "false";
                var bytes = Encoding.UTF8.GetBytes($"<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><{op}Response xmlns=\"{Ns}\"><{op}Result>{value}</{op}Result></{op}Response></s:Body></s:Envelope>");
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                await ctx.Response.OutputStream.WriteAsync(bytes);
                ctx.Response.Close();
            }
            return ops;
        });
        using var provider = Provider(port);

        Assert.False(provider.IsTenantAdmin); // nobody signed in: no call
        typeof(HierarchyProvider).GetProperty(nameof(HierarchyProvider.State))!
            .SetValue(provider, HierarchyProviderState.Create((null, 7, "en")));
        Assert.True(provider.IsTenantAdmin);
        Assert.True(provider.IsTenantAdmin); // kept for user 7
        Assert.False(provider.IsRootAdmin);

        Assert.Equal(new[] { "IsTenantAdmin", "IsRoot" }, await serve.WaitAsync(TimeSpan.FromSeconds(30)));
    }

    [Fact]
    public async Task Setting_SetClientSettingsAsync_puts_the_client_settings_into_the_stored_user_data()
    {
        const string common = "http://schemas.datacontract.org/2004/07/Nornenia.Unify.Common";
        var port = FreePort();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var serve = Task.Run(async () =>
        {
            var seen = new List<(string op, string request)>();
            for (var i = 0; i < 2; i++)
            {
                var ctx = await listener.GetContextAsync();
                var op = ctx.Request.Headers["SOAPAction"].Trim('"').Split('/').Last();
                seen.Add((op, await new StreamReader(ctx.Request.InputStream).ReadToEndAsync()));
                // the stored user data has server settings (one archive option of site://9)
                var result = op == "GetServerSettings"
                    ? $"<GetServerSettingsResult xmlns:a=\"{common}\"><a:ServerSettings><a:GlobalSiteArchiveOptions><a:ServerSettings.ArchiveOptions><a:SiteItemUri>site://9</a:SiteItemUri></a:ServerSettings.ArchiveOptions></a:GlobalSiteArchiveOptions></a:ServerSettings></GetServerSettingsResult>"
                    : "";
                var bytes = Encoding.UTF8.GetBytes($"<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><{op}Response xmlns=\"{Ns}\">{result}</{op}Response></s:Body></s:Envelope>");
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                await ctx.Response.OutputStream.WriteAsync(bytes);
                ctx.Response.Close();
            }
            return seen;
        });
        using var provider = Provider(port);

        var result = await provider.Setting_SetClientSettingsAsync(new Nornenia.Unify.Common.ClientSettings { Language = "de" });

        Assert.True(result.IsSuccess, result.Exception?.ToString());
        var seen = await serve.WaitAsync(TimeSpan.FromSeconds(30));
        Assert.Equal(new[] { "GetServerSettings", "SetServerSettings" }, seen.Select(s => s.op));
        Assert.Contains(">de<", seen[1].request);        // the new client settings
        Assert.Contains(">site://9<", seen[1].request);  // the stored server settings are kept
    }

    [Fact]
    public void DecryptItemUri_decrypts_encrypted_uris_and_passes_plain_ones()
    {
        using var provider = Provider(FreePort());
        const string plain = "nornenia-item://hierarchy=4/folder=12";

        Assert.Equal(plain, provider.DecryptItemUri(Crypto.EncryptItemUri(plain), force: true));
        Assert.Equal(plain, provider.DecryptItemUri(plain, force: false));
        // not decryptable: thrown by default (049 aborts on it), else handed back
        Assert.ThrowsAny<Exception>(() => provider.DecryptItemUri("nornenia-item://not-encrypted", force: true));
        Assert.Equal("nornenia-item://not-encrypted", provider.DecryptItemUri("nornenia-item://not-encrypted", force: true, failOnError: false));
    }
}
