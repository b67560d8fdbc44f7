/*
 * Builds AccessTokenFetcher instances that share one client id, secret, IIdentityUtils and retry
 * log level. It keeps one fetcher per combination of authority and access flags, so repeated
 * GetOrCreate calls share a cached token. Create skips that cache and returns a new fetcher each
 * time.
 */
using System.Collections.Generic;
using copiedFromUtils.cyroRel.Utils;
using Microsoft.Extensions.Logging;

namespace cyroRel.Core.API.Common
{
	public class AccessTokenFetcherFactory : IAccessTokenFetcherFactory
	{
		internal readonly string _clientSecret;
		internal readonly Dictionary<Key, IAccessTokenFetcher> _cache;
		internal readonly IIdentityUtils _identityUtils;
		internal readonly LogLevel _logLevelForRetries;

		public ILogger Log { get; }
		public string ClientId { get; }

		public AccessTokenFetcherFactory(ILogger log, string clientId = null, string clientSecret = null, IIdentityUtils identityUtils = null, LogLevel logLevelForRetries = LogLevel.Debug)
		{
			this.Log = log;
			this.ClientId = clientId ?? "cyroRel.Core.AdminAPI.Client";
			this._clientSecret = clientSecret;

			this._cache = new Dictionary<Key, IAccessTokenFetcher>();
			_identityUtils = identityUtils;
			_logLevelForRetries = logLevelForRetries;
		}

		public IAccessTokenFetcher GetOrCreate(string identityAuthority, bool requestApiAccess = true, bool requestAdminApiAccess = true)
		{
			Key key = new Key(identityAuthority, requestApiAccess, requestAdminApiAccess);

			if (_cache.TryGetValue(key, out var value))
				return value;

			// A null authority makes Create throw from the AccessTokenFetcher constructor, so
			// nothing is stored for that key.
			return _cache[key] = Create(identityAuthority, requestApiAccess, requestAdminApiAccess);
		}

		public IAccessTokenFetcher Create(string identityAuthority, bool requestApiAccess = true, bool requestAdminApiAccess = true)
		{
			return new AccessTokenFetcher(Log, identityAuthority, requestApiAccess, requestAdminApiAccess, ClientId, _clientSecret, _identityUtils, _logLevelForRetries);
		}

		/// <summary>
		/// Cache key with value equality over all three fields. The authority is compared with
		/// ordinal, case-sensitive string equality, so URLs that differ only in case or by a
		/// trailing slash get separate fetchers.
		/// </summary>
		internal class Key
		{
			public string IdentityUrl { get; }
			public bool RequestApiAccess { get; }
			public bool RequestAdminApiAccess { get; }

			public Key(string identityUrl, bool requestApiAccess, bool requestAdminApiAccess)
			{
				IdentityUrl = identityUrl;
				RequestApiAccess = requestApiAccess;
				RequestAdminApiAccess = requestAdminApiAccess;
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as Key);
			}
			public bool Equals(Key other)
			{
				return other != null
					&& IdentityUrl == other.IdentityUrl
					&& RequestApiAccess == other.RequestApiAccess
					&& RequestAdminApiAccess == other.RequestAdminApiAccess;
			}

			/// <summary>
			/// Each field's hash goes through CommonHelper.ROL with a different second argument (1,
			/// 2, 3) before the results are XORed. Equal keys give equal hashes because Equals
			/// compares the same three fields.
			/// </summary>
			public override int GetHashCode()
			{
				return CommonHelper.ROL(CommonHelper.SafeGetHashCode(IdentityUrl), 1)
					^ CommonHelper.ROL(CommonHelper.SafeGetHashCode((object)RequestApiAccess), 2)
					^ CommonHelper.ROL(CommonHelper.SafeGetHashCode((object)RequestAdminApiAccess), 3);
			}
		}
	}
}
