using System;
using System.Threading;
using cyroRel.API.Cache;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.API;

/// <summary>
/// Contains the state information related to the operation of the hierarchy provider.
/// It is usually part of an abstract operation context.
/// </summary>
public class HierarchyProviderState : IHierarchyProviderState
{
  /// <summary>
  /// Holds the bearer token, user, language, cache mode and cancellation that one call runs with.
  /// Every value is set only by the constructor and never changes afterwards.
  /// </summary>
  public TokenInfo BearerToken { get; }

  public int UserId { get; }

  public string? UserLanguage { get; }

  public CacheMode CacheMode { get; }

  /// <summary>
  /// Allows requesting the cancellation at any time. Should be provided for cancellable methods.
  /// </summary>
  public CancellationToken CancellationToken { get; }

  /// <summary>
  /// Private, so instances come only from Create, Clone or CreateOrClone.
  /// </summary>
  private HierarchyProviderState(TokenInfo bearerToken, int userId, string? userLanguage, CacheMode cacheMode, CancellationToken cancellationToken)
  {
    BearerToken = bearerToken;
    UserId = userId;
    UserLanguage = userLanguage;
    CacheMode = cacheMode;
    CancellationToken = cancellationToken;
  }

  /// <summary>
  /// Creates a new instance. 
  /// </summary>
  public static IHierarchyProviderState Create((TokenInfo bearerToken, int userId, string? userLanguage) user, CacheMode cacheMode = CacheMode.Initial, CancellationToken cancellationToken = default)
    => new HierarchyProviderState(user.bearerToken, user.userId, user.userLanguage, cacheMode, cancellationToken);

  /// <summary>
  /// Clones an existing <see cref="HierarchyProviderState"/> but allows modifying some of its values. All values which are not given keep their original values.
  /// </summary>
  /// <param name="currentState">The instance which will be cloned.</param>
  /// <param name="newUser">New user with its token and language.</param>
  /// <param name="newCacheMode">New cache mode.</param>
  /// <param name="newCancellationToken">New cancellation token. The original token cannot be canceled.</param>
  /// <returns>A new <see cref="HierarchyProviderState"/> instance.</returns>
  public static IHierarchyProviderState Clone(IHierarchyProviderState currentState, (TokenInfo bearerToken, int userId, string? userLanguage)? newUser = default, CacheMode? newCacheMode = default,
    CancellationToken? newCancellationToken = default)
  {
    // Each argument that is not supplied keeps the value of currentState; for example, passing
    // only newCacheMode keeps the user, the language and the token.
    if (currentState == null)
      throw new ArgumentNullException(nameof(currentState));
    var user = newUser ?? (currentState.BearerToken, currentState.UserId, currentState.UserLanguage);
    return new HierarchyProviderState(user.bearerToken, user.userId, user.userLanguage, newCacheMode ?? currentState.CacheMode, newCancellationToken ?? currentState.CancellationToken);
  }

  /// <summary>
  /// Creates a new state when currentState is null and clones it otherwise; with neither
  /// currentState nor newUser it throws ArgumentNullException.
  /// </summary>
  public static IHierarchyProviderState CreateOrClone(IHierarchyProviderState? currentState, (TokenInfo bearerToken, int userId, string? userLanguage)? newUser = default, CacheMode? newCacheMode = default,
    CancellationToken? newCancellationToken = default)
  {
    if (currentState is null) {
      if (newUser is null)
        throw new ArgumentNullException(nameof(currentState), $"Either {nameof(currentState)} or {nameof(newUser)} must be provided.");
      // Unset values fall back to the defaults of Create, not to an earlier state.
      return Create(newUser.Value, newCacheMode ?? CacheMode.Initial, newCancellationToken ?? default);
    }

    return Clone(currentState, newUser ?? (currentState.BearerToken, currentState.UserId, currentState.UserLanguage),
      newCacheMode ?? currentState.CacheMode, newCancellationToken ?? currentState.CancellationToken);
  }


  public override string ToString()
  {
    // Prints only whether the token can be cancelled, not the token itself.
    return this.FormatToString(new { BearerToken, UserId, UserLanguage, CacheMode, CancellationToken = CancellationToken.CanBeCanceled ? "set" : "not set" });
  }
}
