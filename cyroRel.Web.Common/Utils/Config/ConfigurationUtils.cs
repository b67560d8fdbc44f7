using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using cyroRel.Web.Common.Config.HostCertificate;
using Microsoft.Extensions.Configuration;

namespace cyroRel.Web.Common.Utils.Config
{
  /// <summary>
  /// Reading typed settings and the host certificate (for 008's ConfigService and
  /// Program).
  /// </summary>
  public static class ConfigurationUtils
  {
    /// <summary>Section of the host's default certificate.</summary>
    public const string DefaultCertificateSection = "Host:Certificates:Default";

    private static readonly object ephemeralLock = new object();
    private static X509Certificate2 ephemeralCertificate;

    /// <summary>
    /// Binds a section (by default the type name without "Config", e.g. GeneralConfig → "General")
    /// and checks its data annotations. Null when the section is absent; a
    /// <see cref="ValidationException"/> when it breaks a rule.
    /// </summary>
    public static T GetValidatedConfig<T>(this IConfiguration configuration, string sectionName = null) where T : class
    {
      if (sectionName == null)
      {
        sectionName = typeof(T).Name;
        // "UrlsConfigExtended" (031) reads "Urls" like "UrlsConfig".
        var configIndex = sectionName.IndexOf("Config", StringComparison.Ordinal);
        if (configIndex > 0)
          sectionName = sectionName.Substring(0, configIndex);
      }

      var value = configuration.GetSection(sectionName).Get<T>();
      if (value == null)
        return null;

      var results = new List<ValidationResult>();
      if (!Validator.TryValidateObject(value, new ValidationContext(value), results, validateAllProperties: true))
      {
        throw new ValidationException($"Invalid configuration section '{sectionName}': " + string.Join("; ", results.Select(r => r.ErrorMessage)));
      }
      return value;
    }

    /// <summary>
    /// Finds a certificate by thumbprint in LocalMachine\My; null when it is not there or the store
    /// cannot be opened (e.g. on Linux).
    /// </summary>
    public static X509Certificate2 LoadFromStoreCert(this string thumbprint)
    {
      if (String.IsNullOrWhiteSpace(thumbprint))
        return null;
      return FindInStore(X509FindType.FindByThumbprint, thumbprint.Replace(" ", string.Empty), StoreName.My, StoreLocation.LocalMachine, validOnly: false);
    }

    /// <summary>
    /// The host's default certificate ("Host:Certificates:Default"): a PFX file (path relative to
    /// the content root) with password, a subject in a store, or (development) an ephemeral
    /// self-signed certificate. Throws when none is configured or found.
    /// </summary>
    public static X509Certificate2 GetCertificate(this IConfiguration configuration, string contentRootPath)
    {
      var config = configuration.GetSection(DefaultCertificateSection).Get<HostCertificateConfig>()
        ?? throw new InvalidOperationException($"Missing configuration: {DefaultCertificateSection} is required!");

      if (!String.IsNullOrWhiteSpace(config.Path))
      {
        var path = System.IO.Path.IsPathRooted(config.Path) ? config.Path : System.IO.Path.Combine(contentRootPath ?? string.Empty, config.Path);
        if (!File.Exists(path))
          throw new FileNotFoundException("Certificate file not found", path);
        return X509CertificateLoader.LoadPkcs12FromFile(path, config.Password, X509KeyStorageFlags.Exportable);
      }

      if (!String.IsNullOrWhiteSpace(config.Subject))
      {
        var store = Enum.TryParse(config.Store, true, out StoreName storeName) ? storeName : StoreName.My;
        var location = Enum.TryParse(config.Location, true, out StoreLocation storeLocation) ? storeLocation : StoreLocation.LocalMachine;
        return FindInStore(X509FindType.FindBySubjectName, config.Subject, store, location, !config.AllowInvalid)
          ?? throw new InvalidOperationException($"Certificate '{config.Subject}' not found in {location}\\{store}");
      }

      if (config.Ephemeral)
        return GetEphemeralCertificate();

      throw new InvalidOperationException($"Missing configuration: {DefaultCertificateSection} names no certificate!");
    }

    /// <summary>
    /// A self-signed certificate for localhost and 127.0.0.1, made once per process (development
    /// only: tokens signed with it are void after a restart).
    /// </summary>
    public static X509Certificate2 GetEphemeralCertificate()
    {
      lock (ephemeralLock)
      {
        if (ephemeralCertificate == null)
        {
          using var rsa = RSA.Create(2048);
          var request = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
          var san = new SubjectAlternativeNameBuilder();
          san.AddDnsName("localhost");
          san.AddIpAddress(System.Net.IPAddress.Loopback);
          request.CertificateExtensions.Add(san.Build());
          request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, false));
          request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
          using var created = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddYears(1));
          // Re-imported from PFX so the key is usable by TLS on every platform.
          ephemeralCertificate = X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null, X509KeyStorageFlags.Exportable);
        }
        return ephemeralCertificate;
      }
    }

    private static X509Certificate2 FindInStore(X509FindType findType, string value, StoreName storeName, StoreLocation location, bool validOnly)
    {
      try
      {
        using var store = new X509Store(storeName, location);
        store.Open(OpenFlags.ReadOnly);
        var found = store.Certificates.Find(findType, value, validOnly);
        return found.OfType<X509Certificate2>().OrderByDescending(c => c.NotAfter).FirstOrDefault();
      }
      catch (CryptographicException)
      {
        return null;
      }
      catch (PlatformNotSupportedException)
      {
        return null;
      }
    }
  }
}
