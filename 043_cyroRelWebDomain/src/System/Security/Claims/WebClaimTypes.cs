/*
 * Claim type names "sub" and "locale", matching the OpenID Connect standard claims.
 */
namespace System.Security.Claims
{
    public static class WebClaimTypes
    {
        public const string Subject = "sub";

        public const string Locale = "locale";
    }
}
