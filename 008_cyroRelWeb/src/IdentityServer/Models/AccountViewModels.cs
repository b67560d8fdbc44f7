using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

// View models of the AccountController.
namespace cyroRel.Web.IdentityServer
{
    /// <summary>Posted by the login form.</summary>
    public class LoginInputModel
    {
        /// <summary>E-mail address (local login) or DOMAIN\user (domain login).</summary>
        public string Username { get; set; }

        [Required]
        public string Password { get; set; }

        public bool RememberLogin { get; set; }

        public string ReturnUrl { get; set; }
    }

    /// <summary>What the login page shows.</summary>
    public class LoginViewModel : LoginInputModel
    {
        public bool AllowRememberLogin { get; set; } = true;
        public bool EnableLocalLogin { get; set; } = true;

        public IEnumerable<ExternalProvider> ExternalProviders { get; set; } = Enumerable.Empty<ExternalProvider>();
        public IEnumerable<ExternalProvider> VisibleExternalProviders => ExternalProviders.Where(x => !string.IsNullOrWhiteSpace(x.DisplayName));

        /// <summary>No local login and exactly one external provider: the user goes straight there.</summary>
        public bool IsExternalLoginOnly => !EnableLocalLogin && ExternalProviders?.Count() == 1;
        public string ExternalLoginScheme => IsExternalLoginOnly ? ExternalProviders?.SingleOrDefault()?.AuthenticationScheme : null;
    }

    public class ExternalProvider
    {
        public string DisplayName { get; set; }
        public string AuthenticationScheme { get; set; }
    }

    /// <summary>Multi-user login: the target user and the user who signs in now.</summary>
    public class LoginWizardModel : LoginInputModel
    {
        public string TargetUser { get; set; }
    }

    public class LogoutInputModel
    {
        public string LogoutId { get; set; }
    }

    public class LogoutViewModel : LogoutInputModel
    {
        public bool ShowLogoutPrompt { get; set; } = true;
    }

    public class LoggedOutViewModel
    {
        public string PostLogoutRedirectUri { get; set; }
        public string ClientName { get; set; }
        public string SignOutIframeUrl { get; set; }
        public bool AutomaticRedirectAfterSignOut { get; set; }
        public string LogoutId { get; set; }
        public bool TriggerExternalSignout => ExternalAuthenticationScheme != null;
        public string ExternalAuthenticationScheme { get; set; }
    }

    public class ForgotPasswordViewModel
    {
        [Required]
        [EmailAddress]
        public string Email { get; set; }
    }

    public class ResetPasswordViewModel
    {
        [Required]
        [EmailAddress]
        public string Email { get; set; }

        [Required]
        [DataType(DataType.Password)]
        public string Password { get; set; }

        [DataType(DataType.Password)]
        [Compare("Password")]
        public string ConfirmPassword { get; set; }

        public string Code { get; set; }

        /// <summary>Set when the reset follows an e-mail confirmation (first password of a new user).</summary>
        public bool IsNewUser { get; set; }
    }

    public class ChangePasswordViewModel
    {
        [Required]
        [DataType(DataType.Password)]
        public string OldPassword { get; set; }

        [Required]
        [DataType(DataType.Password)]
        public string NewPassword { get; set; }

        [DataType(DataType.Password)]
        [Compare("NewPassword")]
        public string ConfirmPassword { get; set; }

        public string StatusMessage { get; set; }

        /// <summary>The page runs in a modal dialog of the web client and closes itself when done.</summary>
        public bool AsModal { get; set; }
    }

    public class SetPasswordViewModel
    {
        [Required]
        [DataType(DataType.Password)]
        public string NewPassword { get; set; }

        [DataType(DataType.Password)]
        [Compare("NewPassword")]
        public string ConfirmPassword { get; set; }

        public string StatusMessage { get; set; }
    }

    /// <summary>A page that sends the user on to another address (after a password was set).</summary>
    public class RedirectViewModel
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Cta { get; set; }
        public string RedirectUrl { get; set; }
        public bool AutomaticRedirect { get; set; }
    }

    /// <summary>Answer of AccountController.Register.</summary>
    public class RegisterResponseDTO
    {
        public int UserId { get; set; }
        public string RegistrationUrl { get; set; }
        public bool Success { get; set; }
        public string ErrorCode { get; set; }
    }

    /// <summary>Fixed options of the account pages.</summary>
    public static class AccountOptions
    {
        public static bool ShowLogoutPrompt = true;
        public static bool AutomaticRedirectAfterSignOut = false;
        /// <summary>Windows sign-in adds the user's Windows groups as role claims.</summary>
        public static bool IncludeWindowsGroups = false;
    }
}
