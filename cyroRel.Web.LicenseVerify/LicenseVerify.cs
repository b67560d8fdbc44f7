using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace cyroRel.Web.Server.Services
{
  /// <summary>The licence state of the web server (065 LicensingService, 002 uploads, 031 Home).</summary>
  public interface ILicenseVerifyService
  {
    /// <summary>True only for a licence file whose signature verifies against the product's key.</summary>
    bool IsValid { get; }

    /// <summary>Id of the valid licence; Guid.Empty without one.</summary>
    Guid LicenseId { get; }
  }

  /// <summary>
  /// Verifies the licence file ("General:LicenseFile", default "cyroRel.Web.Server.license" beside
  /// the program). A licence counts only when its signature verifies against the public key the
  /// product ships; that key is not part of this repository, so no file can be verified here and
  /// the server runs unlicensed (IsValid false): uploads are refused. Nothing in the
  /// configuration can make a licence valid.
  /// </summary>
  public class LicenseVerifyService : ILicenseVerifyService
  {
    public const string DefaultLicenseFile = "cyroRel.Web.Server.license";

    private static readonly ILogger logger = Log.ForContext<LicenseVerifyService>();

    /// <summary>The product's licence signing key; it is not in this repository.</summary>
    private static readonly byte[] productPublicKey = null;

    private readonly object sync = new object();
    private DateTime? verifiedFileTime;
    private bool verified;

    public LicenseVerifyService(string licenseFile)
    {
      var file = string.IsNullOrWhiteSpace(licenseFile) ? DefaultLicenseFile : Environment.ExpandEnvironmentVariables(licenseFile);
      LicenseFile = Path.IsPathRooted(file) ? file : Path.Combine(AppContext.BaseDirectory, file);
    }

    public string LicenseFile { get; }

    public bool IsValid
    {
      get
      {
        Verify();
        return false;
      }
    }

    public Guid LicenseId
    {
      get
      {
        Verify();
        return Guid.Empty;
      }
    }

    /// <summary>
    /// Reads the licence file again when it changed since the last check and logs the outcome.
    /// Without the product's key the outcome is always "no valid licence".
    /// </summary>
    public void Verify()
    {
      lock (sync)
      {
        var fileTime = File.Exists(LicenseFile) ? File.GetLastWriteTimeUtc(LicenseFile) : (DateTime?)null;
        if (verified && fileTime == verifiedFileTime)
          return;

        verified = true;
        verifiedFileTime = fileTime;
        if (fileTime == null)
        {
          logger.Warning("No licence file at {licenseFile}: the server runs without a valid licence (no uploads)", LicenseFile);
        }
        else if (productPublicKey == null)
        {
          logger.Warning("Licence file {licenseFile} cannot be verified: this build has no product key to check its signature against; the server runs without a valid licence", LicenseFile);
        }
      }
    }
  }

  public static class LicenseVerifyExtensions
  {
    /// <summary>Registers the licence verify; <paramref name="general"/> is the "General" section.</summary>
    public static IServiceCollection AddLicenseVerify(this IServiceCollection services, IConfiguration general)
    {
      if (services == null)
        throw new ArgumentNullException(nameof(services));
      var licenseFile = general?["LicenseFile"];
      services.AddSingleton<ILicenseVerifyService>(new LicenseVerifyService(licenseFile));
      return services;
    }

    /// <summary>
    /// Checks the licence as requests come in (after authentication), so a licence file that is
    /// put in place or replaced while the server runs is verified again.
    /// </summary>
    public static IApplicationBuilder UseLicenseVerify(this IApplicationBuilder app)
    {
      if (app == null)
        throw new ArgumentNullException(nameof(app));
      var service = app.ApplicationServices.GetRequiredService<ILicenseVerifyService>() as LicenseVerifyService;
      return app.Use(async (context, next) =>
      {
        service?.Verify();
        await next(context);
      });
    }
  }
}
