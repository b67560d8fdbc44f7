/*
 * Tests that AccessTokenFetcher caches the token it gets from the identity service and asks again
 * only after that token expires. A fake identity service issues unsigned JWTs whose expiry the
 * test sets, and a settable clock moves time forward.
 */
using System.IdentityModel.Tokens.Jwt;
using cyroRel.Core.API.Common;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.Tests;

public class AccessTokenFetcherTests
{
    // Plays the identity server: hands out unsigned JWTs that expire at the given time.
    private sealed class FakeIdentity : IIdentityUtils
    {
        public DateTime Expires;
        public int Calls;
        public string LastSecret;
        public Task<string> GetClientCredentialsIdentityToken(string identityAuthority, string clientId, string clientSecret, ILogger logger = null, bool requestApiAccess = true, bool requestAdminApiAccess = true, LogLevel logLevelForRetries = LogLevel.Trace, CancellationToken cancellationToken = default)
        {
            Calls++;
            LastSecret = clientSecret;
            // The token is valid from one hour before Expires until Expires and carries no
            // signature.
            var jwt = new JwtSecurityToken("http://127.0.0.1/identity", "api", null, Expires.AddHours(-1), Expires);
            return Task.FromResult(new JwtSecurityTokenHandler().WriteToken(jwt));
        }
    }

    private sealed class Clock : copiedFromUtils.cyroRel.Utils.ISystemClock
    {
        public DateTime UtcNow { get; set; }
        public DateTime Now => UtcNow.ToLocalTime();
    }

    [Fact]
    public async Task GetToken_CachesUntilExpiry_ThenFetchesAgain()
    {
        var now = new DateTime(2030, 1, 1, 12, 0, 0, DateTimeKind.Utc);
        var clock = new Clock { UtcNow = now };
        var identity = new FakeIdentity { Expires = now.AddMinutes(30) };
        var fetcher = new AccessTokenFetcher(null, "http://127.0.0.1/identity", clientSecret: "from-config",
            identityUtils: identity, systemClockForTesting: clock);

        // Before any fetch, IsTokenValid is null rather than false.
        Assert.Null(fetcher.IsTokenValid);
        var first = await fetcher.GetToken();
        Assert.True(fetcher.IsTokenValid);
        Assert.Same(first, await fetcher.GetToken());
        Assert.Equal(1, identity.Calls);
        Assert.Equal("from-config", identity.LastSecret);

        // Moving the clock one hour on passes the 30-minute expiry. Validity turns false, and the
        // next GetToken calls the identity service a second time.
        clock.UtcNow = now.AddHours(1);
        Assert.False(fetcher.IsTokenValid);
        await fetcher.GetToken();
        Assert.Equal(2, identity.Calls);
    }
}
