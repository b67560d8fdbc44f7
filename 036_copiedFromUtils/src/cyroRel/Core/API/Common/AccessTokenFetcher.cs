/*
 * Hands out a client-credentials access token for one identity authority. It fetches the token
 * through an IIdentityUtils, which is the shared IdentityUtils.Instance unless one is injected,
 * and keeps the last raw string and its decoded JWT in _jwtToken. GetToken reuses that cached
 * string until the decoded expiry has passed or a new token is forced; otherwise it clears the
 * cache, fetches and decodes. Expiry checks read the time from an ISystemClock, so tests can
 * control it.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Threading.Tasks;
using copiedFromUtils.cyroRel.Utils;
using Microsoft.Extensions.Logging;

namespace cyroRel.Core.API.Common
{
	public class AccessTokenFetcher : IAccessTokenFetcher
	{
		internal readonly ILogger _log;
		internal readonly IIdentityUtils _identityUtils;
		internal readonly LogLevel _logLevelForRetries;
		private readonly ISystemClock _systemClock;
		/// <summary>
		/// Starts as default, with both members null, so IsTokenValid is null and the first
		/// GetToken call fetches a token.
		/// </summary>
		internal JwtTokenPack _jwtToken;

		public AccessTokenFetcher(ILogger log,
			string identityAuthentity,
			bool requestApiAccess = true,
			bool requestAdminApiAccess = true,
			string clientId = null,
			string clientSecret = null,
			IIdentityUtils identityUtils = null,
			LogLevel logLevelForRetries = LogLevel.Debug,
			ISystemClock systemClockForTesting = null)
		{
			_log = log;
			IdentityAuthority = identityAuthentity
				?? throw new ArgumentNullException(nameof(identityAuthentity));
			HasApiAccess = requestApiAccess;
			HasAdminApiAccess = requestAdminApiAccess;
			ClientId = clientId ?? "cyroRel.Core.AdminAPI.Client";
			ClientSecret = clientSecret;
			_identityUtils = identityUtils;
			_logLevelForRetries = logLevelForRetries;
			_systemClock = systemClockForTesting ?? new SystemClock();
		}

		public string IdentityAuthority { get; }
		public bool HasApiAccess { get; }
		public bool HasAdminApiAccess { get; }
		public string ClientId { get; }
		internal string ClientSecret { get; }

		/// <summary>
		/// Has three states: null when no decoded token is held, true while ValidTo is not before
		/// now, and false once expired. If ValidTo cannot be read it is null, the lifted comparison
		/// yields false, and that forces a refetch.
		/// </summary>
		public bool? IsTokenValid => _jwtToken.Token == null ? (bool?)null : ValidTo >= _systemClock.UtcNow;
		private DateTime? ValidTo
		{
			get
			{
				try
				{
					return _jwtToken.Token?.ValidTo.ToUTC();
				}
				catch (Exception ex)
				{
					_log.WithError("Can not read JwtToken.ValidTo.")
						.Exception(ex)
						.Log();
					return null;
				}
			}
		}

		public override string ToString()
		{
			return this.FormatToString((IdentityAuthority, IsTokenValid, ValidTo, HasApiAccess, HasAdminApiAccess, ClientId));
		}

		public async Task<string> GetToken(bool forceNewToken = false)
		{
			// A null IsTokenValid still reuses the cached string, so after a decode failure the
			// raw token is returned on every later call until forceNewToken is set.
			if (!forceNewToken && !string.IsNullOrEmpty(_jwtToken.String) && IsTokenValid != false)
				return _jwtToken.String;

			if (IsTokenValid == false)
				_log.WithInformation("Refreshing token from {identityUrl}: Timed out!")
					.Args(IdentityAuthority)
					.Log();
			else if (forceNewToken)
				_log.WithInformation("Refreshing token from {identityUrl}: Forced to get new token!")
					.Args(IdentityAuthority)
					.Log();

			string accessToken = null;
			JwtSecurityToken token = null;
			// Clears the cache before fetching, so if the fetch throws, the next call fetches
			// again instead of returning the old token.
			_jwtToken = new JwtTokenPack(accessToken, token);

			try
			{
				accessToken = await GetIdentityToken(ClientId, ClientSecret).ConfigureAwait(false);

				_jwtToken = new JwtTokenPack(accessToken, token); //store not valid access_token to avoid to get access_token again!!
			}
			catch (Exception ex)
			{
				_log.WithError("Error fetching identity token from {identityUrl}: {error}")
					.Args(IdentityAuthority, ex.Message)
					.Exception(ex)
					.Log();
				throw;
			}

			// A decode failure is only logged as a warning and the raw string is still returned.
			// The cache then holds that string with a null Token.
			try
			{
				token = new JwtSecurityToken(accessToken);
				_jwtToken = new JwtTokenPack(accessToken, token);

				_log.WithInformation("Got new token from {identityUrl} with ValidTo {validTo}")
					.Args(IdentityAuthority, token?.ValidTo.ToString("u", CultureInfo.InvariantCulture))
					.Log();
			}
			catch (Exception ex)
			{
				_log.WithWarning("Error decoding token from {identityUrl}: {error}")
					.Args(IdentityAuthority, ex.Message)
					.Exception(ex)
					.Log();
			}

			return accessToken;
		}

		async Task<string> GetIdentityToken(string clientId, string clientSecret)
		{
			return await IdentityUtils.GetClientCredentialsIdentityToken(IdentityAuthority, clientId, clientSecret, _log, HasApiAccess, HasAdminApiAccess, _logLevelForRetries).ConfigureAwait(false);
		}

		/// <summary>
		/// Falls back to the process-wide IdentityUtils.Instance when no IIdentityUtils was passed
		/// in.
		/// </summary>
		private IIdentityUtils IdentityUtils => _identityUtils ?? Common.IdentityUtils.Instance;

		[DebuggerDisplay("JWT-TOKEN: {tokenString}")]
		internal struct JwtTokenPack : IEquatable<JwtTokenPack>
		{
			public string String { get; }
			public JwtSecurityToken Token { get; }

			public JwtTokenPack((string @string, JwtSecurityToken token) tp) : this(tp.@string, tp.token)
			{
			}
			public JwtTokenPack(string @string, JwtSecurityToken token)
			{
				String = @string;
				Token = token;
			}

			public override bool Equals(object obj)
			{
				return Equals(obj is JwtTokenPack tp ? tp : default);
			}
			public bool Equals(JwtTokenPack other)
			{
				return string.Equals(String, other.String, StringComparison.Ordinal);
			}
			public override int GetHashCode()
			{
				return String?.GetHashCode(StringComparison.OrdinalIgnoreCase) ?? 0;
			}

			public static JwtTokenPack Empty = new JwtTokenPack();
		}
	}
}
