/*
 * Read-only per-operation state: token, user id, language, cache mode and cancellation token.
 */
using System.Threading;
using Nornenia.Unify.Common;



namespace cyroRel.API
{
  public interface IHierarchyProviderState
  {
    TokenInfo BearerToken { get; }
    int UserId { get; }
    string? UserLanguage { get; }
    cyroRel.API.Cache.CacheMode CacheMode { get; }
    CancellationToken CancellationToken { get; }
  }
}
