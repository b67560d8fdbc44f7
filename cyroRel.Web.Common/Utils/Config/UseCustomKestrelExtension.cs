using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Authentication;
using cyroRel.Web.Common.Config;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;

namespace cyroRel.Web.Common.Utils.Config
{
  /// <summary>
  /// Kestrel set-up shared by the self-hosted cyroRel services (057 cloudsync, 008 identity,
  /// 031 server), like 006's own copy (which takes the service name as a string): the endpoint
  /// is read from "UrlsDocker:&lt;service&gt;", else from "Urls:&lt;service&gt;"; only scheme,
  /// host and port are bound.
  /// </summary>
  public static class UseCustomKestrelExtension
  {
    /// <summary>
    /// Expands environment variables; %COMPUTERNAMEFQDN% is replaced by the host name with its
    /// domain first. Null gives null.
    /// </summary>
    public static string ExpandEnvironmentVariables(string value)
    {
      if (value == null)
        return null;

      if (value.Contains("%COMPUTERNAMEFQDN%", StringComparison.OrdinalIgnoreCase))
        value = value.Replace("%COMPUTERNAMEFQDN%", GetHostnameAndDomainName(), StringComparison.OrdinalIgnoreCase);

      return Environment.ExpandEnvironmentVariables(value);
    }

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

    /// <summary>
    /// With requireHttps the configured URL must use https (the certificate comes from Kestrel's
    /// own configuration, "Kestrel:Certificates:Default", or the ASP.NET development certificate).
    /// </summary>
    public static IWebHostBuilder UseCustomKestrel(this IWebHostBuilder webBuilder, UrlsConfig.Service service, bool requireHttps = true)
    {
      var serviceName = service.ToString();
      _ = webBuilder.UseKestrel((context, options) =>
      {
        options.Limits.MaxConcurrentConnections = null;
        options.Limits.MaxConcurrentUpgradedConnections = null;
        options.Limits.MaxRequestBodySize = null;
        options.Limits.MaxRequestBufferSize = null;
        options.Limits.MaxResponseBufferSize = null;
        options.Limits.MinResponseDataRate = null;
        options.Limits.MinRequestBodyDataRate = new MinDataRate(240, TimeSpan.FromSeconds(30));
        options.Limits.KeepAliveTimeout = TimeSpan.FromMinutes(10);
        options.Limits.RequestHeadersTimeout = TimeSpan.FromMinutes(2);

        // "Urls:AllowUnsafeSslProtocols" = true lets the operating system pick the TLS protocols.
        if (context.Configuration["Urls:AllowUnsafeSslProtocols"]?.Equals("true", StringComparison.OrdinalIgnoreCase) == true)
        {
          options.ConfigureHttpsDefaults(httpsOptions => httpsOptions.SslProtocols = SslProtocols.None);
        }

        // The "Host" section may override the limits above.
        _ = options.Configure(context.Configuration.GetSection("Host"));

        // Development: "Host:Certificates:Default:Ephemeral" = true serves HTTPS with a self-signed
        // certificate for localhost/127.0.0.1 made at start (ConfigurationUtils.GetEphemeralCertificate).
        if (context.Configuration["Host:Certificates:Default:Ephemeral"]?.Equals("true", StringComparison.OrdinalIgnoreCase) == true)
        {
          options.ConfigureHttpsDefaults(httpsOptions => httpsOptions.ServerCertificate = ConfigurationUtils.GetEphemeralCertificate());
        }
        options.AddServerHeader = false;

        var urlString = context.Configuration["UrlsDocker:" + serviceName];
        if (string.IsNullOrWhiteSpace(urlString))
        {
          urlString = context.Configuration["Urls:" + serviceName] ?? throw new ArgumentException("appsettings.json/Urls/" + serviceName + " is missing!");
        }

        var url = new Uri(ExpandEnvironmentVariables(urlString));
        if (requireHttps && url.Scheme != Uri.UriSchemeHttps)
        {
          throw new ArgumentException("appsettings.json/Urls/" + serviceName + " is invalid - HTTPS is required!");
        }

        _ = webBuilder.UseUrls(url.GetLeftPart(UriPartial.Authority));
      });

      return webBuilder;
    }
  }
}
