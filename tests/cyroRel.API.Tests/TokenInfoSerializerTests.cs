/*
 * Checks that the token-info serializer writes the bearer value to JSON only in a protected form
 * marked with a dpv1: prefix, yet reads every field back unchanged. It also checks that a bare
 * legacy bearer line is still read, as a token whose creation time is DateTime.MinValue.
 */
using cyroRel.API;

namespace cyroRel.API.Tests;

public class TokenInfoSerializerTests
{
    /// <summary>
    /// Built with Serilog's no-op logger so the tests write nothing; the ! drops the factory's
    /// nullable result warning.
    /// </summary>
    private static ITokenInfoSerializer CreateSerializer() =>
        TokenInfoSerializerFactory.CreateTokenInfoSerializer(Serilog.Core.Logger.None)!;

    [Fact]
    public void Round_trip_keeps_the_token_and_protects_it_at_rest()
    {
        var serializer = CreateSerializer();
        var validTo = new DateTimeOffset(2030, 1, 2, 3, 4, 5, TimeSpan.Zero);
        var token = TokenInfo.Create("secret-bearer-value", "refresh-1", validTo.AddHours(-1), validTo, "https://id.example/", new DateTime(2026, 5, 6, 7, 8, 9, DateTimeKind.Utc));

        var json = serializer.ToJson(token);
        var back = serializer.FromJson(json);

        Assert.DoesNotContain("secret-bearer-value", json);
        Assert.Contains("dpv1:", json);
        Assert.Equal("secret-bearer-value", back.Token);
        Assert.Equal("refresh-1", back.RefreshToken);
        // validTo is given as a DateTimeOffset but read back as a UTC DateTime, so the comparison
        // uses its UtcDateTime.
        Assert.Equal(validTo.UtcDateTime, back.ValidToUtc);
        Assert.Equal(token.CreatedUtc, back.CreatedUtc);
        Assert.Equal(token.Issuer, back.Issuer);
    }

    [Fact]
    public void A_legacy_plain_bearer_string_is_read_as_an_expired_creation()
    {
        var serializer = CreateSerializer();

        // The input is not JSON at all: a bearer: line is accepted as the legacy form and the text
        // after it becomes the token.
        var back = serializer.FromJson("bearer: legacy-token");

        Assert.Equal("legacy-token", back.Token);
        // created in the past, so the caller refreshes it
        Assert.Equal(DateTime.MinValue, back.CreatedUtc);
    }
}
