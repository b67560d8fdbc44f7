/*
 * Configures Kestrel for a named service from configuration. UseCustomKestrel sets connection
 * limits and can loosen the TLS protocol choice. It applies the Host section, then finds the
 * listen URL under UrlsDocker or Urls for that service name. The URL is expanded by
 * ExpandEnvironmentVariables, checked for HTTPS, and reduced to scheme, host and port. The
 * expansion first replaces %COMPUTERNAMEFQDN% with the name from GetHostnameAndDomainName.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Authentication;

using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;

namespace cyroRel.DORMELIA.CMIS;

public static class UseCustomKestrelExtension
{
  [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(value))]
  public static string? ExpandEnvironmentVariables(string? value)
  {
    // Null passes straight through, as the NotNullIfNotNull attribute promises callers.
    if (value == null)
      return null;

    if (value.Contains("%COMPUTERNAMEFQDN%", StringComparison.OrdinalIgnoreCase))
      value = value.Replace("%COMPUTERNAMEFQDN%", GetHostnameAndDomainName(), StringComparison.OrdinalIgnoreCase);

    return Environment.ExpandEnvironmentVariables(value);
  }



  /// <summary>
  /// Example: host "web01" in domain "corp.local" gives "web01.corp.local". The domain is not
  /// appended when the host name already contains it. Without a domain, the host name is returned
  /// unchanged, not lowercased.
  /// </summary>
  private static string GetHostnameAndDomainName()
  {
    var properties = IPGlobalProperties.GetIPGlobalProperties();
    var domainName = properties.DomainName ?? "";
    var hostName = Dns.GetHostName();

    if (string.IsNullOrEmpty(domainName))
      return hostName;

    if (!hostName.Contains(domainName, StringComparison.OrdinalIgnoreCase))
      hostName = hostName + "." + domainName;

    return hostName.ToLowerInvariant();
  }

  public static IWebHostBuilder UseCustomKestrel(this IWebHostBuilder webBuilder, string serviceName, bool requireHttps = true)
  {
    _ = webBuilder.UseKestrel((context, options) =>
    {
      // The first group clears the limits. The three assignments that follow override it, so the
      // later values win.
      options.Limits.KeepAliveTimeout = TimeSpan.MaxValue;
      options.Limits.MaxConcurrentConnections = null;
      options.Limits.MaxConcurrentUpgradedConnections = null;
      options.Limits.MaxRequestBodySize = null;
      options.Limits.MaxRequestBufferSize = null;
      options.Limits.MaxResponseBufferSize = null;
      options.Limits.MinRequestBodyDataRate = null;
      options.Limits.MinResponseDataRate = null;
      options.Limits.RequestHeadersTimeout = TimeSpan.MaxValue;

      // The request body must arrive at least at 240 bytes per second, after a 30-second grace
      // period.
      options.Limits.MinRequestBodyDataRate = new MinDataRate(240, TimeSpan.FromSeconds(30));
      options.Limits.KeepAliveTimeout = TimeSpan.FromMinutes(10);
      options.Limits.RequestHeadersTimeout = TimeSpan.FromMinutes(2);

      // Only the value "true", in any case, enables this. A missing key gives null and skips the
      // block.
      var unsafeSslProtocols = context.Configuration["Urls:AllowUnsafeSslProtocols"]?.Equals("true", StringComparison.OrdinalIgnoreCase);
      if (unsafeSslProtocols == true)
      {
        // Disable secure policy, allow TLS 1.0, 1.1.
        options.ConfigureHttpsDefaults(httpsOptions =>
        {
          // SslProtocols.None leaves the choice of protocol versions to the operating system.
          httpsOptions.SslProtocols = SslProtocols.None;
        });
      }

      _ = options.Configure(context.Configuration.GetSection("Host"));
      options.AddServerHeader = false;
      // Production: Get url from appsettings
      var urlString = context.Configuration["UrlsDocker:" + serviceName];
      // The UrlsDocker key wins, and a blank or whitespace value falls back to Urls.
      if (string.IsNullOrWhiteSpace(urlString))
      {
        urlString = context.Configuration["Urls:" + serviceName] ?? throw new ArgumentException("appsettings.json/Urls/" + serviceName + " is missing!");
      }

      urlString = ExpandEnvironmentVariables(urlString);
      var url = new Uri(urlString);
      if (requireHttps)
      {
        if (url?.Scheme != Uri.UriSchemeHttps)
        {
          throw new ArgumentException("appsettings.json/Urls/" + serviceName + " is invalid - HTTPS is required!");
        }
      }

      _ = webBuilder.UseUrls(url.GetLeftPart(UriPartial.Authority));
    });

    return webBuilder;
  }
}
