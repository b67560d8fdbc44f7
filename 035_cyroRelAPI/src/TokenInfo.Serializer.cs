using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.DataProtection;

namespace cyroRel.API
{
	/// <summary>
	/// Treats null and non-null string fields as equal to empty, so a missing token and an empty
	/// one compare the same; timestamps are compared exactly.
	/// </summary>
	public class TokenInfoEqualityComparer : System.Collections.Generic.IEqualityComparer<TokenInfo>
	{
		public bool Equals(TokenInfo x, TokenInfo y)
		{
			if ((x == null) && (y == null))
			{
				return true;
			}
			if ((x == null) || (y == null))
			{
				return false;
			}

			if ((x.Token ?? string.Empty) != (y.Token ?? string.Empty))
			{
				return false;
			}
			if ((x.RefreshToken ?? string.Empty) != (y.RefreshToken ?? string.Empty))
			{
				return false;
			}
			if (x.ValidFrom != y.ValidFrom)
			{
				return false;
			}
			if (x.ValidTo != y.ValidTo)
			{
				return false;
			}
			if ((x.Issuer ?? string.Empty) != (y.Issuer ?? string.Empty))
			{
				return false;
			}
			return true;
		}

		public int GetHashCode(TokenInfo obj)
		{
			if (obj == null)
			{ return 0; }

			// Shifts are applied before XOR, so each field after the first lands on different
			// bits; null fields add 0, consistent with Equals treating null as empty only when the
			// field hashes are equal.
			return getSafeHashCode(obj.Token) ^ getSafeHashCode(obj.RefreshToken) >> 1 ^ getSafeHashCode(obj.ValidFrom) >> 2 ^ getSafeHashCode(obj.ValidTo) >> 3 ^ getSafeHashCode(obj.Issuer) >> 4;
		}

		private static int getSafeHashCode(object? obj)
		{
			return obj?.GetHashCode() ?? 0;
		}
	}

	/// <summary>
	/// Token serializer backed by Microsoft DataProtection.
	/// <para>
	/// Supported platforms: Windows, Linux, macOS
	/// </para>
	/// </summary>
	public class TokenInfoDataProtectionSerializer : ITokenInfoSerializer
	{
		private readonly Microsoft.AspNetCore.DataProtection.IDataProtector _protector;
		private readonly Serilog.ILogger _log;

		internal readonly ITokenInfoSerializer? _fallback;
		internal const string PROTECTED_TOKEN_MARK = "dpv1:";
		internal const string UNPROTECTED_TOKEN_MARK = "bearer: ";

		public TokenInfoDataProtectionSerializer(Microsoft.AspNetCore.DataProtection.IDataProtectionProvider dataProtectionProvider, Serilog.ILogger log, ITokenInfoSerializer? fallback, string purpose = "cyroRel.API.TokenInfoSerializer.v1")
			: this(dataProtectionProvider.CreateProtector(purpose), log, fallback)
		{
		}

		public TokenInfoDataProtectionSerializer(Microsoft.AspNetCore.DataProtection.IDataProtector protector, Serilog.ILogger log, ITokenInfoSerializer? fallback)
		{
			_protector = protector ?? throw new ArgumentNullException(nameof(protector));
			_log = log;
			_fallback = fallback;
		}

		/// <summary>
		/// Returns an empty string for null or value-less input, never JSON, so callers must expect
		/// an empty result.
		/// </summary>
		public string ToJson(TokenInfo tokenInfo, bool protectBearerToken = true)
		{
			if (tokenInfo == null || tokenInfo.HasValue == false)
			{ return string.Empty; }

			// With protection off the raw token is stored behind the bearer prefix, which
			// DecodeBearerToken strips back out on read.
			string encodedToken = protectBearerToken ? EncodeBearerToken(tokenInfo.Token) : UNPROTECTED_TOKEN_MARK + tokenInfo.Token;

			TokenInfoJson json = new()
			{
				bearer_token = encodedToken,
				refresh_token = tokenInfo.RefreshToken,
				valid_from = tokenInfo.ValidFromUtc,
				valid_to = tokenInfo.ValidToUtc,
				issuer = tokenInfo.Issuer,
				created = tokenInfo.CreatedUtc
			};

			return Newtonsoft.Json.JsonConvert.SerializeObject(json, TokenInfoSerializer.jsonSerializerSettings);
		}

		internal string EncodeBearerToken(string token)
		{
			// The prefix lets DecodeBearerToken tell protected values from plain or legacy ones; a
			// null token is protected as empty.
			return PROTECTED_TOKEN_MARK + _protector.Protect(token ?? string.Empty);
		}

		/// <summary>
		/// Support for permissive deserialization.
		/// If json is a legacy bearer string, we create TokenInfo with that value.
		/// </summary>
		public TokenInfo FromJson(string jsonString)
		{
			if (jsonString == null)
			{ return TokenInfo.Empty; }

			// we strip any leading or trailing whitespace for detection purposes.
			if (jsonString.Trim().StartsWith('{'))
			{
				// A null result from deserialization still yields a TokenInfo, with every field
				// null and created defaulting.
				var tokenInfoJson = Newtonsoft.Json.JsonConvert.DeserializeObject<TokenInfoJson>(jsonString, TokenInfoSerializer.jsonSerializerSettings);
				var tokenValue = DecodeBearerToken(tokenInfoJson?.bearer_token);
				var tokenRefresh = tokenInfoJson?.refresh_token;
				var validFrom = tokenInfoJson?.valid_from;
				var validTo = tokenInfoJson?.valid_to;
				var validFromOffset = validFrom.HasValue ? (DateTimeOffset?)validFrom.Value : null;
				var validToOffset = validTo.HasValue ? (DateTimeOffset?)validTo.Value : null;
				var issuer = tokenInfoJson?.issuer;
				var createdUtcFromSerializedToken = tokenInfoJson?.created;

				return TokenInfo.Create(tokenValue, tokenRefresh, validFromOffset, validToOffset, issuer, createdUtcFromSerializedToken);
			}
			else
			{
				// token is not formatted as JSON, so we need to check for a legacy bearer token string.
				// assume jsonString is a legacy bearer string
				var tokenValue = DecodeBearerToken(jsonString);

				// we can also set the creation date to the past to force a refresh after we return.
				var tokenCreationDate = DateTime.MinValue;

				// create the new TokenInfo 
				return TokenInfo.Create(tokenValue, null, null, null, null, tokenCreationDate);
			}
		}

		/// <summary>
		/// Order matters: the plain prefix, then the protected prefix, then the fallback, then the
		/// raw value; a value carrying neither prefix is never passed to the protector.
		/// </summary>
		internal string? DecodeBearerToken(string? value)
		{
			if (value == null)
			{ return null; }

			if (value.StartsWith(UNPROTECTED_TOKEN_MARK, StringComparison.Ordinal))
			{ return value.Substring(UNPROTECTED_TOKEN_MARK.Length); }

			if (value.StartsWith(PROTECTED_TOKEN_MARK, StringComparison.Ordinal))
			{
				var encoded = value.Substring(PROTECTED_TOKEN_MARK.Length);
				try
				{
					// Unprotect fails when the key ring or purpose differs from the one used to
					// protect, for example after keys are lost or on another machine.
					return _protector.Unprotect(encoded);
				}
				catch (Exception e)
				{
					_log.Error(e, "Unable to unprotect DataProtection token, returning original value.");
					// Returns the prefixed ciphertext unchanged, so the caller receives a token
					// that is not usable as a bearer value.
					return value;
				}
			}

			if (_fallback != null)
			{
				try
				{
					// The fallback gets the bare value to decode legacy formats; any failure is
					// only logged at debug level and the raw value is returned.
					return (string)_fallback.FromJson(value);
				}
				catch (Exception e)
				{
					_log.Debug(e, "Value is not legacy DPAPI protected format.");
				}
			}

			return value;
		}
	}

	/// <summary>
	/// Internal data structure to serialize.
	/// Don't use externally.
	/// </summary>
	internal class TokenInfoJson
	{
		public string? bearer_token { get; set; }
		public string? refresh_token { get; set; }
		public DateTime? valid_from { get; set; }
		public DateTime? valid_to { get; set; }
		public string? issuer { get; set; }
		public DateTime created { get; set; }
	}

	public static class TokenInfoSerializerFactory
	{
		/// <summary>
		/// Creates a <see cref="ITokenInfoSerializer"/> suitable for the currently running platform.
		/// <para/>
		/// If the <see cref="ITokenInfoSerializer"/> cannot be reliably created,
		/// the result can be null.
		/// </summary>
		public static ITokenInfoSerializer? CreateTokenInfoSerializer(Serilog.ILogger log)
		{
			// If the DataProtection provider cannot be built, the fallback is created again with
			// throwOnError set, so outside Windows the caller gets an exception rather than null.
			try
			{
				// for deserializing legacy DPAPI encoded tokens and locally stored JWT tokens
				var winFallback = GetLegacySerializer(log, false, null);
				return new TokenInfoDataProtectionSerializer(
					Microsoft.AspNetCore.DataProtection.DataProtectionProvider.Create("cyroRel.API.TokenInfo"),
					log,
					winFallback,
					"cyroRel.API.TokenInfoSerializer.v1");
			}
			catch (Exception e)
			{
				log.Error(e, "Failed to create TokenInfoDataProtectionSerializer.");
				return GetLegacySerializer(log, true, e);
			}
		}

		private static ITokenInfoSerializer? GetLegacySerializer(Serilog.ILogger log, bool throwOnError, Exception? optionalParentException)
		{
			if (OperatingSystem.IsWindows() == false)
			{
				if (throwOnError)
				{ throw new InvalidOperationException("Failed to create TokenInfoDataProtectionSerializer and no Windows fallback is available on this platform.", optionalParentException); }
				return null;
			}

			try
			{
				return CreateWindowsFallback(log);
			}
			catch (Exception e)
			{
				// Keeps both the DataProtection failure, when there is one, and the Windows
				// fallback failure as inner exceptions.
				throw new InvalidOperationException("Failed to create both TokenInfoDataProtectionSerializer and TokenInfoSerializer.", optionalParentException == null ? new AggregateException(e) : new AggregateException(optionalParentException, e));
			}
		}

		[System.Runtime.Versioning.SupportedOSPlatform("windows7.0")]
		private static ITokenInfoSerializer CreateWindowsFallback(Serilog.ILogger log)
		{
			return new TokenInfoSerializer(); // the fallback logs through its own log4net logger (it takes a log4net ILog, not the Serilog one)
		}
	}

}
