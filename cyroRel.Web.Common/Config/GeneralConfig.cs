using System;

namespace cyroRel.Web.Common.Config
{
  /// <summary>
  /// The "General" section shared by the cyroRel web services (008, 031, 043, 065); the web
  /// server's extras live in 043's GeneralConfigWithExtras.
  /// </summary>
  public class GeneralConfig
  {
    /// <summary>Core URL used when nothing is configured.</summary>
    public const string DefaultCoreUrl = "https://localhost/cyroRel.Core/";

    /// <summary>Base path of the web server's REST API (controllers live under "__api").</summary>
    public string Api { get; set; } = "/__api";

    /// <summary>URL of the cyroRel Core REST API; empty means "take it from Urls:cyroRelCore".</summary>
    public string CoreUrl { get; set; }

    /// <summary>Contact shown on sign-in pages and in e-mails.</summary>
    public LocalContactInfoConfig LocalContactInfo { get; set; }

    /// <summary>Pass phrase for encrypted SecureParams links (063 Crypto).</summary>
    public string SecureParamsSecret { get; set; }

    /// <summary>How long a SecureParams link stays valid.</summary>
    public int SecureParamsTimeoutSeconds { get; set; } = 60;

    /// <summary>Whether the web client may be shown inside a frame of another site.</summary>
    public bool AllowEmbedding { get; set; }

    /// <summary>The configured core URL, else <see cref="DefaultCoreUrl"/>.</summary>
    public string GetCoreUrl()
    {
      return String.IsNullOrWhiteSpace(CoreUrl) ? DefaultCoreUrl : CoreUrl;
    }
  }

  public class LocalContactInfoConfig
  {
    public string Url { get; set; }
    public string Email { get; set; }
    public string Text { get; set; }
  }
}
