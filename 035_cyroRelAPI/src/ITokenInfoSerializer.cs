/*
 * Converts TokenInfo to and from JSON; protectBearerToken defaults to true.
 */
namespace cyroRel.API
{
    public interface ITokenInfoSerializer
    {
        string ToJson(TokenInfo tokenInfo, bool protectBearerToken = true);
        TokenInfo FromJson(string jsonString);
    }
}
