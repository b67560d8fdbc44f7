using IdentityServer4;

namespace cyroRel.Web.IdentityServer.Helpers
{
    /// <summary>
    /// Shared names for the multi-user cookie scheme and the claims written into sign-in cookies.
    /// </summary>
    public class LoginConstants
    {
        // name for the IdentityServer multi-user cookie
        public const string MultiUserSchemeName = IdentityServerConstants.DefaultCookieAuthenticationScheme + ".multi";
        
        // login provider type for multi-user sign-ins
        public const string MultiUserLoginProvider = "pwd.multi";
        
        // claim in multi-user cookie that identifies the user
        public const string MultiUserClaim = "sub.multi";
        
        // contains remote machine name that is associated with the cookie
        public const string MachineNameClaim = "host";
    }
}
