/*
 * Two ways to get an IAccessTokenFetcher for an identity authority; both request API and admin API
 * access unless told otherwise.
 */
namespace cyroRel.Core.API.Common
{
    public interface IAccessTokenFetcherFactory
    {
        IAccessTokenFetcher GetOrCreate(string identityAuthority, bool requestApiAccess = true, bool requestAdminApiAccess = true);
        IAccessTokenFetcher Create(string identityAuthority, bool requestApiAccess = true, bool requestAdminApiAccess = true);
    }
}
