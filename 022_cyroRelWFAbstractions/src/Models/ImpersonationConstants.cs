/*
 * Names of the two request headers that carry an impersonated domain id and an impersonated
 * principal.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public static class ImpersonationConstants
    {
        public const string ImpersonationUidHeader = "x-impersonation-domainid";
        public const string ImpersonationPrincipalHeader = "x-impersonation-principal";
    }
}
