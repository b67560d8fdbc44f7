using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Web.Common.Config
{
  /// <summary>
  /// The "Authentication" section: the identity server's address, the sign-in methods and the clients
  /// of the identity server. Read by 008, 031, 043 and 065.
  /// </summary>
  public class AuthenticationConfig
  {
    /// <summary>URL of the identity server (token issuer).</summary>
    public string Authority { get; set; }
    /// <summary>Redirect URL of the web client (ends with "/callback").</summary>
    public string RedirectUrl { get; set; }
    /// <summary>Extra redirect URL for the Swagger UI (non-production only).</summary>
    public string RedirectUrlSwagger { get; set; }
    public string LogoutRedirectUrl { get; set; }
    /// <summary>Always ask for credentials; no remembered or pre-filled login.</summary>
    public bool ForceLogin { get; set; }
    /// <summary>The web client may send its token in a custom header.</summary>
    public bool UseCustomAuthHeader { get; set; }
    /// <summary>Where to send the user after a password was set, changed or reset.</summary>
    public string SetPasswordRedirectUrl { get; set; }
    public bool AutomaticRedirectAfterSetPassword { get; set; }

    public LocalAuthenticationConfig Local { get; set; } = new LocalAuthenticationConfig();
    public DomainAuthenticationConfig Domain { get; set; } = new DomainAuthenticationConfig();
    public DomainAuthenticationConfig Windows { get; set; } = new DomainAuthenticationConfig();
    public ExternalAuthenticationConfig Google { get; set; } = new ExternalAuthenticationConfig();
    public ExternalAuthenticationConfig Microsoft { get; set; } = new ExternalAuthenticationConfig();
    public SalesforceAuthenticationConfig Salesforce { get; set; } = new SalesforceAuthenticationConfig();
    public ImpersonationConfig HttpImpersonation { get; set; } = new ImpersonationConfig { ClientId = "cyroRel.Impersonation.Http" };
    public SecureParamsImpersonationConfig SecureParamsImpersonation { get; set; } = new SecureParamsImpersonationConfig { ClientId = "cyroRel.Impersonation.SecureParams" };
    public IPWorkflowConfig IPWorkflow { get; set; } = new IPWorkflowConfig();
    public IPWebdavConfig IPWebdav { get; set; } = new IPWebdavConfig();
    public ApiAuthenticationConfig ApiAuthentication { get; set; } = new ApiAuthenticationConfig();
    public MultiUserConfig MultiUser { get; set; } = new MultiUserConfig();
  }

  /// <summary>Second factor (TOTP) settings of a sign-in method.</summary>
  public class TwoFactorAuthenticationConfig
  {
    public bool Enabled { get; set; }
    /// <summary>Clients from these addresses skip the second factor.</summary>
    public List<string> ExcludeIPs { get; set; } = new List<string>();
    /// <summary>Clients from these networks (CIDR) skip the second factor.</summary>
    public List<string> ExcludeIPRanges { get; set; } = new List<string>();
  }

  public class PasswordConfig
  {
    public int RequiredLength { get; set; } = 8;
    public bool RequireDigit { get; set; } = true;
    public bool RequireLowercase { get; set; } = true;
    public bool RequireUppercase { get; set; } = true;
    public bool RequireNonAlphanumeric { get; set; }
  }

  /// <summary>Sign-in with e-mail address and password (users of the Admin API).</summary>
  public class LocalAuthenticationConfig
  {
    public bool Enabled { get; set; } = true;
    public bool AllowRememberLogin { get; set; } = true;
    public int RememberLoginDays { get; set; } = 30;
    /// <summary>Failed attempts before a lockout.</summary>
    public int MaxFailedAccessAttempts { get; set; } = 5;
    public int LockoutMinutes { get; set; } = 5;
    public PasswordConfig Password { get; set; } = new PasswordConfig();
    public TwoFactorAuthenticationConfig TwoFactor { get; set; } = new TwoFactorAuthenticationConfig();
  }

  /// <summary>Sign-in with a domain account (DOMAIN\user) or Windows integrated sign-in.</summary>
  public class DomainAuthenticationConfig
  {
    public bool Enabled { get; set; }
    public TwoFactorAuthenticationConfig TwoFactor { get; set; } = new TwoFactorAuthenticationConfig();
  }

  /// <summary>An external OpenID/OAuth provider.</summary>
  public class ExternalAuthenticationConfig
  {
    public bool Enabled { get; set; }
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }

    /// <summary>An enabled provider without client id or secret is switched off; returns whether it is on.</summary>
    public virtual bool IsValid()
    {
      if (Enabled && (String.IsNullOrWhiteSpace(ClientId) || String.IsNullOrWhiteSpace(ClientSecret)))
      {
        Enabled = false;
      }
      return Enabled;
    }
  }

  public class SalesforceAuthenticationConfig : ExternalAuthenticationConfig
  {
    /// <summary>Secret of the Salesforce canvas app (signed requests).</summary>
    public string ConsumerSecret { get; set; }

    public override bool IsValid()
    {
      if (Enabled && String.IsNullOrWhiteSpace(ConsumerSecret) && (String.IsNullOrWhiteSpace(ClientId) || String.IsNullOrWhiteSpace(ClientSecret)))
      {
        Enabled = false;
      }
      return Enabled;
    }
  }

  /// <summary>
  /// A trusted caller that gets tokens for other users (grant type "impersonation") from allowed
  /// addresses only.
  /// </summary>
  public class ImpersonationConfig
  {
    public bool Enabled { get; set; }
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    /// <summary>Request header that names the user to sign in as (web server).</summary>
    public string HeaderName { get; set; }
    public List<string> AllowIPs { get; set; } = new List<string>();
    public List<string> AllowIPRanges { get; set; } = new List<string>();

    /// <summary>An enabled impersonation without client id or secret is switched off; returns whether it is on.</summary>
    public bool IsValid()
    {
      if (Enabled && (String.IsNullOrWhiteSpace(ClientId) || String.IsNullOrWhiteSpace(ClientSecret)))
      {
        Enabled = false;
      }
      return Enabled;
    }
  }

  public class SecureParamsImpersonationConfig : ImpersonationConfig
  {
    /// <summary>How old a SecureParams link may be to be used for impersonation.</summary>
    public int TimeoutSeconds { get; set; } = 60;
  }

  /// <summary>The cyroRel.WF UI as a client of the identity server.</summary>
  public class IPWorkflowConfig
  {
    public bool Enabled { get; set; }
    public string ClientId { get; set; } = "cyroRel.WF";
    /// <summary>The client's secret; the default is the one cyroRel.WF sends when none is configured there.</summary>
    public string ClientSecret { get; set; } = "cyroRel.WF";
    public int AccessTokenLifetime { get; set; } = 3600;
    public Uri RedirectUrl { get; set; }

    /// <summary>An enabled client without client id is switched off; returns whether it is on.</summary>
    public bool IsValid()
    {
      if (Enabled && String.IsNullOrWhiteSpace(ClientId))
      {
        Enabled = false;
      }
      return Enabled;
    }
  }

  /// <summary>The WebDAV service as a client of the identity server.</summary>
  public class IPWebdavConfig
  {
    public bool Enabled { get; set; }
    public string ClientId { get; set; } = "cyroRel.WebDAV";
    public int AccessTokenLifetime { get; set; } = 3600;
    public string RedirectUrl { get; set; }
  }

  public class ApiAuthenticationConfig
  {
    /// <summary>The client the services use for the Core and Admin APIs (client credentials).</summary>
    public ApiClientConfig Admin { get; set; } = new ApiClientConfig();
  }

  public class ApiClientConfig
  {
    public string ClientId { get; set; } = "cyroRel.Core.AdminAPI.Client";
    public string ClientSecret { get; set; }
    public int AccessTokenLifetime { get; set; } = 3600;
  }

  /// <summary>
  /// Multi-user login: a target user can only be signed in after several users of given groups
  /// have signed in together.
  /// </summary>
  public class MultiUserConfig
  {
    public bool Enabled { get; set; }
    public List<MultiUserTargetUser> TargetUsers { get; set; } = new List<MultiUserTargetUser>();

    /// <summary>On when enabled and at least one target user is configured.</summary>
    public bool IsValid()
    {
      return Enabled && (TargetUsers?.Any() ?? false);
    }
  }

  public class MultiUserTargetUser
  {
    /// <summary>Id of the target user.</summary>
    public int User { get; set; }
    /// <summary>Groups the signing-in users must belong to (at least one of them).</summary>
    public int[] Groups { get; set; } = Array.Empty<int>();
    /// <summary>How many users must sign in.</summary>
    public int RequiredLoginCount { get; set; } = 2;
    /// <summary>Each user must cover a group not yet covered by the others.</summary>
    public bool DistinctGroup { get; set; }
  }
}
