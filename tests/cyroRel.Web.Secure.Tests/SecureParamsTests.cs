using System.Security.Cryptography;
using cyroRel.Web.Secure;
using cyroRel.Web.Secure.DI;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace cyroRel.Web.Secure.Tests;

// Crypto keeps its pass phrase in static fields, so all tests stay in this one (sequential) class.
public class SecureParamsTests
{
    // The secret comes from the configuration (General:SecureParamsSecret) in the server;
    // here each test draws a fresh random one.
    private static string NewSecret() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));

    // Joined as 031's Startup does: AddSecureParamsHandler(options => options.Secret = ...).
    private static ISecureParamsHandler Handler(string secret)
    {
        var services = new ServiceCollection();
        services.AddSingleton(typeof(ILogger<>), typeof(NullLogger<>));
        services.AddSecureParamsHandler(o => o.Secret = secret);
        return services.BuildServiceProvider().GetRequiredService<ISecureParamsHandler>();
    }

    // What the server's EncryptedUriActionFilter gets in its header: the value of "sp=".
    private static string SpValue(ISecureParamsHandler h, SecureParams sp) =>
        Uri.UnescapeDataString(h.EncryptQuerySecureParams(sp).Substring("sp=".Length));

    [Fact]
    public void SecureParams_RoundTrip_IsValidOnlyForItsUserAndIp()
    {
        var h = Handler(NewSecret());
        var sp = new SecureParams { ItemUri = "nornenia-item://hierarchy/1/2", User = "alice", IP = "127.0.0.1" };

        var enc = SpValue(h, sp);
        Assert.DoesNotContain("alice", enc);
        var back = h.Parse(enc);

        Assert.Equal(sp.ItemUri, back.ItemUri);
        Assert.Equal(sp.SinceTicks, back.SinceTicks);
        Assert.True(back.IsValid(60, "ALICE", "127.0.0.1"));
        Assert.False(back.IsValid(60, "bob", "127.0.0.1"));
        Assert.False(back.IsValid(60, "alice", "127.0.0.2"));
    }

    [Fact]
    public void SecureParams_OlderThanTimeout_IsRefused()
    {
        var h = Handler(NewSecret());
        var sp = new SecureParams { User = "alice", SinceTicks = DateTime.UtcNow.AddMinutes(-10).Ticks };

        var back = h.Parse(SpValue(h, sp));

        Assert.True(back.IsExpired(300));
        Assert.False(back.IsValid(300, "alice", null));
        Assert.False(back.IsExpired(0)); // 0 = no timeout configured
    }

    [Fact]
    public void SecureParams_FromAnotherSecret_CannotBeRead()
    {
        var enc = SpValue(Handler(NewSecret()), new SecureParams { User = "alice" });

        var other = Handler(NewSecret());

        Assert.ThrowsAny<Exception>(() => other.Parse(enc));
    }

    [Fact]
    public void ItemUri_RoundTrip_AndForeignUriRefused()
    {
        var h = Handler(NewSecret());
        const string uri = "nornenia-item://hierarchy/folder/42";

        var enc = h.EncryptItemUri(uri);

        Assert.StartsWith("nornenia-item://", enc);
        Assert.DoesNotContain("hierarchy", enc);
        Assert.Equal(uri, h.DecryptItemUri(enc));
        Assert.Equal(uri, h.DecryptItemUri(uri)); // plain hierarchy URIs pass unchanged
        Assert.ThrowsAny<Exception>(() => h.DecryptItemUri(h.EncryptItemUri("nornenia-item://other/1")));
    }
}
