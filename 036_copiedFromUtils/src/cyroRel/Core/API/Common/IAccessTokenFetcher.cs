/*
 * Contract for a source of access tokens tied to one identity authority, also reporting granted
 * access kinds and token validity.
 */
using System.Threading.Tasks;

namespace cyroRel.Core.API.Common
{
    public interface IAccessTokenFetcher
    {
        bool HasApiAccess { get; }
        bool HasAdminApiAccess { get; }
        string IdentityAuthority { get; }
        bool? IsTokenValid { get; }

        Task<string> GetToken(bool forceNewToken = false);
    }
}
