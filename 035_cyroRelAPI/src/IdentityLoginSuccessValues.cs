/*
 * Login outcomes numbered from one, so the default zero names none of them.
 */
namespace cyroRel.API
{
  public enum IdentityLoginSuccessValues
  {
    LoggedIn = 1,
    LoggedOut = 2,
    Failed = 3,
  }
}
