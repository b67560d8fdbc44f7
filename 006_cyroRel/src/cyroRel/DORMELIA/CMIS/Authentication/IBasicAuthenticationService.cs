/*
 * Contract that checks a user name and password pair, returning true if valid.
 */
namespace cyroRel.DORMELIA.CMIS.Authentication
{
    public interface IBasicAuthenticationService
    {
        bool IsValid(string user, string password);

    }
}
