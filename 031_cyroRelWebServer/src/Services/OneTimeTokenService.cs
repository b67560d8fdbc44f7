/*
 * Keeps issued tokens in a lock-guarded in-memory list: CreateToken adds one and returns its
 * string, while GetTokenInfo first drops each token older than its own TTL in seconds and then
 * finds a match ignoring case.
 */
using cyroRel.Web.Domain.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace cyroRel.Web.Server.Services
{
	public class OneTimeTokenService : IOneTimeTokenService
	{
		private readonly object lockObject = new();
		private List<OneTimeTokenInfo> tokenInfos = new();

		public OneTimeTokenInfo GetTokenInfo(string token)
		{
			OneTimeTokenInfo result = null;
			lock(lockObject)
			{
				// Example: a token with TTL 30 created 31 seconds ago is removed before the
				// lookup, so it is no longer returned.
				tokenInfos.RemoveAll(t => t.Created < DateTime.UtcNow.AddSeconds(-t.TTL));
				result = tokenInfos.FirstOrDefault(t => t.Token.Equals(token, StringComparison.OrdinalIgnoreCase));
			}
			return result;
		}

		public string CreateToken(string itemUri, ClaimsPrincipal user, double ttl = 30)
		{
			var oneTimeTokenInfo = new OneTimeTokenInfo(itemUri, user, ttl);
			lock(lockObject)
			{
				tokenInfos.Add(oneTimeTokenInfo);
			}
			return oneTimeTokenInfo.Token;
		}
	}
}
