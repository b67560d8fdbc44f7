/*
 * Each server test opens SoapEndpoint's listener on a free port and tells Serve how many requests
 * to expect. Serve answers each request with a canned reply keyed on the operation name taken from
 * the SOAP action. The test then checks the provider's result and the requests recorded in arrival
 * order. The provider is built with allowFactoryCache: false.
 */
using cyroRel.Web.Secure;
using static cyroRel.API.Tests.SoapEndpoint;

namespace cyroRel.API.Tests;

/// <summary>HierarchyProvider's user members (admin flags: NorneniaWCF IsTenantAdmin / IsRoot; client settings) on an in-test
/// SOAP endpoint, and DecryptItemUri.</summary>
public class UserAndItemUriTests
{
    [Fact]
    public async Task Admin_flags_are_asked_from_the_server_once_for_the_signed_in_user()
    {
        var port = FreePort();
        using var listener = Listen(port);
        // Two requests are expected; IsTenantAdmin answers true and every other operation, here
        // IsRoot, answers false.
        var serve = Serve(listener, 2, (action, _) =>
        {
            var op = Op(action);
            var value = op == "IsTenantAdmin" ? "true" : "false";
            return $"<{op}Response xmlns=\"{Ns}\"><{op}Result>{value}</{op}Result></{op}Response>";
        });
        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);

        Assert.False(provider.IsTenantAdmin); // nobody signed in: no call
        // Reflection puts the provider into a signed-in state for user 7 with language en; before
        // this, the flag read returned false without sending a request.
        typeof(HierarchyProvider).GetProperty(nameof(HierarchyProvider.State))!
            .SetValue(provider, HierarchyProviderState.Create((null, 7, "en")));
        Assert.True(provider.IsTenantAdmin);
        Assert.True(provider.IsTenantAdmin); // kept for user 7
        Assert.False(provider.IsRootAdmin);

        // Only two calls arrive although IsTenantAdmin was read three times: the read with nobody
        // signed in sent none, and the second signed-in read used the kept value.
        Assert.Equal(new[] { "IsTenantAdmin", "IsRoot" }, (await serve.WaitAsync(TimeSpan.FromSeconds(30))).Select(s => Op(s.action)));
    }

    [Fact]
    public async Task Setting_SetClientSettingsAsync_puts_the_client_settings_into_the_stored_user_data()
    {
        // Data-contract namespace of the ServerSettings elements in the canned GetServerSettings
        // reply.
        const string common = "http://schemas.datacontract.org/2004/07/Nornenia.Unify.Common";
        var port = FreePort();
        using var listener = Listen(port);
        var serve = Serve(listener, 2, (action, _) =>
        {
            var op = Op(action);
            // the stored user data has server settings (one archive option of site://9)
            var result = op == "GetServerSettings"
                ? $"<GetServerSettingsResult xmlns:a=\"{common}\"><a:ServerSettings><a:GlobalSiteArchiveOptions><a:ServerSettings.ArchiveOptions><a:SiteItemUri>site://9</a:SiteItemUri></a:ServerSettings.ArchiveOptions></a:GlobalSiteArchiveOptions></a:ServerSettings></GetServerSettingsResult>"
                : "";
            return $"<{op}Response xmlns=\"{Ns}\">{result}</{op}Response>";
        });
        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);

        // The provider first fetches the stored server settings and then sends them back with the
        // new client settings inside, as the two recorded calls show.
        var result = await provider.Setting_SetClientSettingsAsync(new Nornenia.Unify.Common.ClientSettings { Language = "de" });

        Assert.True(result.IsSuccess, result.Exception?.ToString());
        var seen = await serve.WaitAsync(TimeSpan.FromSeconds(30));
        Assert.Equal(new[] { "GetServerSettings", "SetServerSettings" }, seen.Select(s => Op(s.action)));
        // seen[1] is the SetServerSettings request, so the new language and the archive option
        // copied from the GetServerSettings reply must both appear in its body.
        Assert.Contains(">de<", seen[1].request);        // the new client settings
        Assert.Contains(">site://9<", seen[1].request);  // the stored server settings are kept
    }

    [Fact]
    public void DecryptItemUri_decrypts_encrypted_uris_and_passes_plain_ones()
    {
        // No SOAP endpoint is started here; DecryptItemUri is expected to work without any server
        // call.
        using var provider = new HierarchyProvider(Config(FreePort()), allowFactoryCache: false);
        const string plain = "nornenia-item://hierarchy=4/folder=12";

        // With force: true the form made by Crypto.EncryptItemUri is decrypted; with force: false
        // a plain URI is returned as it is.
        Assert.Equal(plain, provider.DecryptItemUri(Crypto.EncryptItemUri(plain), force: true));
        Assert.Equal(plain, provider.DecryptItemUri(plain, force: false));
        // not decryptable: thrown by default (049 aborts on it), else handed back
        Assert.ThrowsAny<Exception>(() => provider.DecryptItemUri("nornenia-item://not-encrypted", force: true));
        Assert.Equal("nornenia-item://not-encrypted", provider.DecryptItemUri("nornenia-item://not-encrypted", force: true, failOnError: false));
    }
}
