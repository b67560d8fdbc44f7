/*
 * Holds an access (bearer) token with an optional refresh token, validity window and issuer, and
 * stores it as JSON. TokenInfo takes times and issuer from the token itself when it parses as a
 * JWT, and otherwise uses the values passed at creation. The parsed JWT and several derived values
 * are cached on first use. TokenInfoSerializer writes these values to JSON, encrypting the bearer
 * token with Windows DPAPI for the current user unless told to store it plainly behind a marker
 * prefix. FromJson reverses this and also accepts a bare encrypted token string, and because
 * values read back go through TokenInfo.Create, a record without tokens comes back as the shared
 * Empty instance.
 */
using System;
using System.Diagnostics;
using System.Runtime.Versioning;
using cyroRel.Utils;
using log4net;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Cryptography;
using System.Text;

namespace cyroRel.API;

[DebuggerDisplay("Valid={Valid} Token={Token}, Valid={Valid}, Issuer={Issuer}")]
public class TokenInfo : IEquatable<TokenInfo>
{
    #region Statics

    private static readonly ILog _log = LogManager.GetLogger("cyroRel.API.TokenInfo");

    /// <summary>
    /// Shared placeholder returned by Create when neither token is present; its creation time is
    /// DateTime.MinValue, which ToString treats as absent.
    /// </summary>
    public static TokenInfo Empty = new TokenInfo(null, null, null, null, null, createdUtc: DateTime.MinValue);

    /// <summary>
    /// A null TokenInfo converts to a null string instead of throwing.
    /// </summary>
    public static implicit operator string(TokenInfo tokenInfo) => tokenInfo?.Token;

    /// <summary>
    /// Goes through Create, so a null or empty string becomes Empty.
    /// </summary>
    public static implicit operator TokenInfo(string bearerToken) => Create(bearerToken);

    public static TokenInfo Create(
        string bearerToken, string refreshToken = null,
        DateTimeOffset? validFrom = null,
        DateTimeOffset? validTo = null,
        string issuer = null,
        DateTime? createdUtc = null
        )
    {
        // Empty is returned only when both tokens are missing; a refresh token alone still yields
        // a new instance.
        if (string.IsNullOrEmpty(bearerToken) && string.IsNullOrEmpty(refreshToken))
            return Empty;

        return new TokenInfo(bearerToken, refreshToken, validFrom, validTo, issuer, createdUtc);
    }

    #endregion

    /// <summary>
    /// Lazily parsed JWT; stays null when Token is not a readable JWT.
    /// </summary>
    private JwtSecurityToken _jwt;
    private JwtSecurityTokenHandler _jwh;
    /// <summary>
    /// Token last handed to the parser, kept so that a failed parse is neither retried nor logged
    /// again on every read of Jwt.
    /// </summary>
    private string _lastParsedToken;
    /// <summary>
    /// Cache for TotalValid, filled on first read.
    /// </summary>
    private TimeSpan? _totalValid;
    private string _issuer;

    /// <param name="createdUtc">Token creation datetime (use UTC!)</param>
    private TokenInfo(string bearerToken, string refreshToken, DateTimeOffset? validFrom, DateTimeOffset? validTo, string issuer, DateTime? createdUtc = null)
    {
        Token = bearerToken;
        RefreshToken = refreshToken;
        ValidFromUtcOverride = validFrom.ToUTC();
        ValidToUtcOverride = validTo.ToUTC();
        // When the converted creation time is null, the current UTC time is used instead.
        CreatedUtc = createdUtc.ToUTC(DateTimeKind.Local) ?? DateTime.UtcNow;
        // The issuer is normalized the same way as one read from a JWT, so both sources compare
        // alike in Equals.
        IssuerOverride = FixUriCasing(issuer);
    }

    public static string FixUriCasing(string uriString)
    {
        if (string.IsNullOrEmpty(uriString))
            return uriString;

        try { return new Uri(uriString).ToString(); }
        catch { return uriString; }
    }

    /// <summary>
    /// Unlike the other values it can be reassigned after creation, and Equals ignores it.
    /// </summary>
    public DateTime CreatedUtc { get; set; }

    #region Properties

    /// <summary>
    /// Простой токен (и/или JWT), не PKCE или Implicit OAuth 
    /// </summary>
    public string Token { get; }
    public bool HasToken => !string.IsNullOrEmpty(Token);

    /// <summary>
    /// Устаревший механизм refresh-токенов. Актуален только при работе с IDS3, при переходе на IDS4 их следует отключить на сервере.
    /// </summary>
    public string RefreshToken { get; }
    public bool HasRefreshToken => !string.IsNullOrEmpty(RefreshToken);

    /// <summary>
    /// Флаг наличия как минимум одного токена
    /// </summary>
    public bool HasValue => HasToken || HasRefreshToken;

    /// <summary>
    /// Флаг наличия разпознанного формата JWT. <para/>
    /// НЕ МНОГО МЕДЛЕННЫЙ ВХЕЗЗОВ!
    /// </summary>
    public bool IsJwt => Jwt != null;


    /// <summary>
    /// JWT токен - по сути только для чтения данных, остальное в Token
    /// </summary>
    public JwtSecurityToken Jwt
    {
        get
        {
            // Parsing runs only while no JWT is cached; since Token never changes, a successful
            // parse is reused for the object's lifetime.
            if (_jwt == null && !string.IsNullOrEmpty(Token))
            {
                // This token was already tried and failed, so the cached null is returned without
                // logging again.
                if (_lastParsedToken == Token)
                    return _jwt;

                _jwh ??= new JwtSecurityTokenHandler();
                // CanReadToken only checks the compact JWT shape, so ReadJwtToken can still throw
                // and is guarded.
                if (_jwh.CanReadToken(Token))
                {
                    try { _jwt = _jwh.ReadJwtToken(Token); }
                    catch (Exception ex)
                    {
                        _log.Error($"Unable to parse the token: {ex.Message}", ex);
                        _jwt = null;
                    }
                }
                else
                {
                    _log.Error("Unable to parse the token: Not a valid JWT token");
                    _jwt = null;
                }

                // Recorded after success and failure alike.
                _lastParsedToken = Token;
            }

            return _jwt;
        }
    }

    /// <summary>
    /// Время действия токена, локальные время
    /// </summary>
    public DateTime ValidFrom => (Jwt == null
        ? ValidFromUtcOverride.ToLocal()
        : Jwt.ValidFrom.ToLocal()) ?? DateTime.MinValue;

    /// <summary>
    /// Время действия токена, локальные время
    /// </summary>
    public DateTime ValidTo => (Jwt == null
        ? ValidToUtcOverride.ToLocal()
        : Jwt.ValidTo.ToLocal()) ?? DateTime.MinValue;

    /// <summary>
    /// Время действия токена UTC
    /// </summary>
    public DateTime ValidFromUtc => (Jwt == null
        ? ValidFromUtcOverride.ToUTC()
        : Jwt.ValidFrom.ToUTC()) ?? DateTime.MinValue;

    /// <summary>
    /// Start time given at creation, used by ValidFrom and ValidFromUtc only when Token does not
    /// parse as a JWT; a missing value surfaces as DateTime.MinValue.
    /// </summary>
    private DateTime? ValidFromUtcOverride { get; }


    /// <summary>
    /// Время действия токена UTC
    /// </summary>
    public DateTime ValidToUtc => (Jwt == null
        ? ValidToUtcOverride.ToUTC()
        : Jwt.ValidTo.ToUTC()) ?? DateTime.MinValue;

    /// <summary>
    /// End time given at creation, used only without a JWT; a non-JWT token without it reports
    /// ValidTo as DateTime.MinValue, which makes Valid a large negative span.
    /// </summary>
    private DateTime? ValidToUtcOverride { get; }

    /// <summary>
    /// Время до истечения токена
    /// </summary>

    public TimeSpan Valid => ValidToUtc - DateTime.UtcNow;
    /// <summary>
    /// Общее время жизни токена (собственное, без фиксации начала)
    /// </summary>
    public TimeSpan TotalValid => _totalValid ??= ValidToUtc - ValidFromUtc;

    /// <summary>
    /// Срок действия текущего access токена не превысил половину срока жизни.
    /// Это активирует желание прихватить refresh - когда он останется
    /// </summary>
    public bool RefreshTokenHasHalfLiveTime()
    {
        if (!HasRefreshToken)
            return false; // нечем прихватывать

        var valid = Valid;
        if (valid <= TimeSpan.Zero)
            return false; // уже сдохло, нечего прихватывать

        // Example: a token valid 10:00 to 11:00 UTC has TotalValid 60 min and half 30 min; at
        // 10:40 Valid is 20 min, below half, so true; at 10:20 Valid is 40 min, so false.
        var halfOfTotalValid = TimeSpan.FromMilliseconds(TotalValid.TotalMilliseconds / 2);
        if (valid < halfOfTotalValid)
            return true;

        return false;
    }
    /// <summary>
    /// Cached on first read. The JWT issuer wins, and IssuerOverride is used only when there is no
    /// JWT or its issuer is null; an empty JWT issuer stays empty.
    /// </summary>
    public string Issuer => _issuer ??= FixUriCasing(Jwt?.Issuer) ?? IssuerOverride;
    private string IssuerOverride { get; }

    #endregion

    public override string ToString()
    {
        // Absent parts become null and are dropped by the join; if the join yields null, "Null?"
        // is returned.
        return new[]
        {
            HasValue ? null : "Empty!",
            CreatedUtc != DateTime.MinValue ? $"Created: {CreatedUtc}" : null,
            HasToken ? $"BearerToken: {Token.FormatValue()}" : null,
            HasRefreshToken ? $"RefreshToken: {RefreshToken.FormatValue()}" : null,
            ValidFrom != DateTime.MinValue ? $"ValidFrom: {ValidFrom}" : null,
            ValidTo != DateTime.MaxValue ? $"ValidTo: {ValidTo}" : null,
            !string.IsNullOrEmpty(Issuer) ? $"Issuer: {Issuer.FormatValue()}" : null,
        }.JoinNotNullOrEmpty(",") ?? "Null?";
    }

    /// <summary>
    /// A strongly-typed implementation of the <see cref="IEquatable{T}.Equals(T)"/> method.
    /// Compares properties <see cref="Token"/>, <see cref="RefreshToken"/>, <see cref="ValidFrom"/>, <see cref="ValidTo"/> and <see cref="Issuer"/>
    /// </summary>
    /// <returns><see langword="true"/> if the current object is equal to the other parameter; otherwise, <see langword="false"/>.</returns>
    public bool Equals(TokenInfo other)
    {
        if (other == null)
            return false;

        // Null and empty strings count as equal here, and likewise for RefreshToken and Issuer.
        if ((Token ?? string.Empty) != (other.Token ?? string.Empty))
            return false;

        if ((RefreshToken ?? string.Empty) != (other.RefreshToken ?? string.Empty))
            return false;

        // Compares the effective local times, so for a JWT its own times are compared rather than
        // the creation overrides.
        if (ValidFrom != other.ValidFrom)
            return false;

        if (ValidTo != other.ValidTo)
            return false;

        if ((Issuer ?? string.Empty) != (other.Issuer ?? string.Empty))
            return false;

        return true;
    }
}

/// <inheritdoc/>
[SupportedOSPlatform("windows7.0")] // WINDOWS ONLY!
public class TokenInfoSerializer(ILog log = null) : ITokenInfoSerializer
{
    /// <summary>
    /// Falls back to the class-wide logger when none is passed in.
    /// </summary>
    private readonly ILog _log = log ?? _slog;

    /// <inheritdoc/>
    public string ToJson(TokenInfo tokenInfo, bool protectBearerToken = true)
    {
        // A null or tokenless value yields an empty string, not JSON.
        if (tokenInfo == null || !tokenInfo.HasValue)
            return string.Empty;

        // With CurrentUser scope only the same Windows user account can decrypt the stored token;
        // the plain form keeps the raw token behind UNPROTECTED_TOKEN_MARK so FromJson can tell
        // the two apart.
        var bearerTokenEncrypted = protectBearerToken
            ? Protect(tokenInfo.Token, OptionalEntropy, DataProtectionScope.CurrentUser)
            : UNPROTECTED_TOKEN_MARK + tokenInfo.Token;

        // Writes effective values, so times and issuer taken from a JWT are stored as well; the
        // refresh token is written as is.
        return JsonConvert.SerializeObject(new TokenInfoJson
        {
            bearer_token = bearerTokenEncrypted,
            refresh_token = tokenInfo.RefreshToken,
            valid_from = tokenInfo.ValidFromUtc,
            valid_to = tokenInfo.ValidToUtc,
            issuer = tokenInfo.Issuer,
            created = tokenInfo.CreatedUtc
        },
            jsonSerializerSettings
        );
    }

    /// <inheritdoc/>
    public TokenInfo FromJson(string jsonString)
    {
        // Null input gives Empty; an empty string takes the non-JSON branch.
        if (jsonString == null)
            return TokenInfo.Empty;

        // Input starting with "{" after trimming is read as JSON in the shape ToJson writes; any
        // other input is taken as a bare DPAPI-protected token.
        if (jsonString.Trim().StartsWith("{"))
        {
            var tokenInfo = JsonConvert.DeserializeObject<TokenInfoJson>(jsonString, jsonSerializerSettings);

            // A marked value loses its prefix; anything else is decrypted, and if decryption fails
            // the stored text itself becomes the token.
            var bearerToken = tokenInfo?.bearer_token == null
                ? null
                : tokenInfo.bearer_token.StartsWith(UNPROTECTED_TOKEN_MARK)
                    ? tokenInfo.bearer_token.Substring(UNPROTECTED_TOKEN_MARK.Length)
                    : TryUnprotect(tokenInfo.bearer_token, OptionalEntropy, DataProtectionScope.CurrentUser);

            var refreshToken = tokenInfo?.refresh_token;
            // The DateTime values, UTC because of the serializer settings, convert implicitly to
            // DateTimeOffset; a missing field stays null, so TokenInfo falls back to the JWT or
            // DateTime.MinValue.
            var validFromUtc = tokenInfo?.valid_from == null ? (DateTimeOffset?)null : tokenInfo.valid_from;
            var validToUtc = tokenInfo?.valid_to == null ? (DateTimeOffset?)null : tokenInfo.valid_to;

            // created is non-nullable, so a record without that key passes DateTime.MinValue.
            return TokenInfo.Create(bearerToken, refreshToken, validFromUtc, validToUtc, issuer: tokenInfo?.issuer, createdUtc: tokenInfo?.created);
        }
        else
        {
            var bearerToken = TryUnprotect(jsonString, OptionalEntropy, DataProtectionScope.CurrentUser);

            // A bare token carries no creation time, so MinValue is passed and ToString omits it.
            return TokenInfo.Create(bearerToken, createdUtc: DateTime.MinValue);
        }
    }

    /// <summary>
    /// Extra entropy mixed into DPAPI; Protect and Unprotect must use the same value or decryption
    /// fails.
    /// </summary>
    internal const string OptionalEntropy = "cyroRel"; // клиентозависимый
    /// <summary>
    /// Shared by ToJson and FromJson: dates are written as ISO strings and read as UTC, and null
    /// fields are left out.
    /// </summary>
    internal static readonly JsonSerializerSettings jsonSerializerSettings = new()
    {
        DateTimeZoneHandling = DateTimeZoneHandling.Utc,
        DateFormatHandling = DateFormatHandling.IsoDateFormat,
        Formatting = Formatting.Indented,
        NullValueHandling = NullValueHandling.Ignore,
    };

    private static readonly ILog _slog = LogManager.GetLogger("cyroRel.API.TokenInfoSerializer");

    /// <summary>
    /// Prefix marking a bearer token stored without encryption; FromJson strips it instead of
    /// decrypting.
    /// </summary>
    private const string UNPROTECTED_TOKEN_MARK = "bearer: ";

    private static string TryUnprotect(string bearerTokenEnccrypted, string optionalEntropy, DataProtectionScope currentUser)
    {
        // Any failure, such as text that is not Base64 or was protected by another user or with
        // other entropy, is logged and the input returned unchanged.
        try { return Unprotect(bearerTokenEnccrypted, optionalEntropy, currentUser); }
        catch (Exception x) { _slog?.Error("TokenInfoSerializer: Unable to unprotect the bearer token, returning the original value.", x); }
        return bearerTokenEnccrypted;
    }

    [SupportedOSPlatform("windows7.0")] // WINDOWS ONLY!
    internal static string Protect(string stringToEncrypt, string optionalEntropy, DataProtectionScope scope)
    {
        // A null string is protected as an empty one; the encrypted bytes are returned as Base64.
        var encryptedBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(stringToEncrypt ?? string.Empty), optionalEntropy != null ? Encoding.UTF8.GetBytes(optionalEntropy) : null, scope);
        return Convert.ToBase64String(encryptedBytes);
    }

    [SupportedOSPlatform("windows7.0")] // WINDOWS ONLY!
    internal static string Unprotect(string encryptedString, string optionalEntropy, DataProtectionScope scope)
    {
        // Inverse of Protect; throws on bad Base64 or when DPAPI cannot decrypt, which
        // TryUnprotect catches.
        var decryptedBytes = ProtectedData.Unprotect(Convert.FromBase64String(encryptedString ?? string.Empty), optionalEntropy != null ? Encoding.UTF8.GetBytes(optionalEntropy) : null, scope);
        return Encoding.UTF8.GetString(decryptedBytes);
    }


    /// <summary>
    /// Stored JSON shape; the property names are the JSON keys.
    /// </summary>
    private class TokenInfoJson
    {
        public string bearer_token { get; set; }
        public string refresh_token { get; set; }
        public DateTime? valid_from { get; set; }
        public DateTime? valid_to { get; set; }
        public string issuer { get; set; }
        public DateTime created { get; set; }
    }
}
