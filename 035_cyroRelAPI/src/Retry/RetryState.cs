/*
 * Retry stages; the implicit values are 0, 1 and 2 in declared order.
 */
namespace cyroRel.API.Retry
{
  public enum RetryState
  {
    FirstRetry = 0,
    NewTokenInRegistry,
    TokenRefreshed
  }
}
