using System.ComponentModel.DataAnnotations;

// View models of the AuthenticatorController.
namespace cyroRel.Web.IdentityServer
{
    /// <summary>Posted by the second-factor page of the login.</summary>
    public class AuthenticatorLoginViewModel
    {
        /// <summary>The code the user's authenticator app shows.</summary>
        [Required]
        public string Code { get; set; }

        public bool RememberMe { get; set; }

        public string ReturnUrl { get; set; }
    }

    /// <summary>The authenticator set-up page: the shared key to enter in the app and the first code it shows.</summary>
    public class EnableAuthenticatorViewModel : AuthenticatorLoginViewModel
    {
        public string SharedKey { get; set; }

        /// <summary>otpauth:// URI of the key, for apps that read it from a link or QR code.</summary>
        public string AuthenticatorUri { get; set; }

        public bool AsModal { get; set; }

        public string StatusMessage { get; set; }
    }
}
