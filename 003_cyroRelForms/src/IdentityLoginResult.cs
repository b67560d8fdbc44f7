/*
 * An immutable pair of a login outcome and the token it produced, which may be null; ToString
 * formats both for the login helpers' debug logs.
 */
using cyroRel.API;

namespace cyroRel.Forms
{
    public class IdentityLoginResult
    {
        public IdentityLoginSuccessValues Success { get; }
        public TokenInfo? BearerToken { get; }

        public IdentityLoginResult(IdentityLoginSuccessValues success, TokenInfo? bearerToken)
        {
            Success = success;
            BearerToken = bearerToken;
        }

        public override string ToString()
        {
            return $"Success: {Success}, " + (BearerToken is not null ? $"Token: {BearerToken}" : "No Token!");
        }
    }
}
