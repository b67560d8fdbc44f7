namespace cyroRel.Web.Common.Config.HostCertificate
{
  /// <summary>
  /// "Host:Certificates:Default": the certificate of a self-hosted service, in Kestrel's own form
  /// (a file with password, or a subject in a certificate store). The identity server also signs its
  /// tokens with it. <see cref="Ephemeral"/> (development only) makes a self-signed certificate at start.
  /// </summary>
  public class HostCertificateConfig
  {
    /// <summary>PFX file, absolute or relative to the content root.</summary>
    public string Path { get; set; }
    public string Password { get; set; }

    /// <summary>DNS subject name in a certificate store.</summary>
    public string Subject { get; set; }
    public string Store { get; set; } = "My";
    public string Location { get; set; } = "LocalMachine";
    public bool AllowInvalid { get; set; }

    /// <summary>Development only: a self-signed certificate for localhost/127.0.0.1 made at start.</summary>
    public bool Ephemeral { get; set; }
  }
}
