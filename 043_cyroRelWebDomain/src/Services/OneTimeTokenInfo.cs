/*
 * Holds a one-time token for an item and a user, with its UTC creation time and a settable TTL
 * that defaults to 30.0.
 */
using System.Security.Claims;
using cyroRel.Web.Domain.Helpers;

namespace cyroRel.Web.Domain.Services
{
  public class OneTimeTokenInfo
  {
    public OneTimeTokenInfo(string fileId, ClaimsPrincipal user, double ttl = 30.0)
    {
      Created = DateTime.UtcNow;
      Token = CreateToken();
      ItemUri = fileId;
      User = user;
      TTL = ttl;
    }

    public DateTime Created { get; }

    public string Token { get; }

    public string ItemUri { get; }

    public ClaimsPrincipal User { get; }

    public double TTL { get; set; } = 30.0;

    /// <summary>
    /// Builds the token from the decimal text of SecureRandom.Next() followed by a GUID as 32 hex
    /// digits, so its length varies with the number.
    /// </summary>
    private string CreateToken()
    {
      using (var secureRandom = new SecureRandom())
      {
        var num = secureRandom.Next();
        var str = num.ToString();
        var guid = Guid.NewGuid();
        var suffix = guid.ToString("N");
        return str + suffix;
      }
    }
  }
}
