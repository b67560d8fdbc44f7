using System;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace cyroRel.Web.Common.Utils.IP
{
  /// <summary>The client address of a request, also behind a reverse proxy (008, 031).</summary>
  public static class RemoteIpAddress
  {
    /// <summary>
    /// Without a proxy: the connection's address. With a proxy: the first (original client) entry of
    /// the forwarded-for header, or of the header the forwarded-headers middleware moved it to; the
    /// connection's address when neither is present. IPv4-mapped addresses come back as IPv4; null
    /// when nothing can be read.
    /// </summary>
    public static IPAddress GetRemoteIp(bool useProxy, ILogger logger, HttpContext httpContext, ForwardedHeadersOptions forwardedHeadersOptions)
    {
      if (httpContext == null)
        return null;

      IPAddress result = httpContext.Connection?.RemoteIpAddress;
      if (useProxy)
      {
        var options = forwardedHeadersOptions ?? new ForwardedHeadersOptions();
        foreach (var header in new[] { options.ForwardedForHeaderName, options.OriginalForHeaderName })
        {
          var value = httpContext.Request.Headers[header].ToString();
          if (String.IsNullOrWhiteSpace(value))
            continue;
          var first = value.Split(',').Select(v => v.Trim()).FirstOrDefault(v => v.Length > 0);
          try
          {
            result = IPAddressExtensions.ParseIp(first);
            break;
          }
          catch (FormatException)
          {
            logger?.LogWarning("Cannot parse client address '{value}' from {header}", value, header);
          }
        }
      }

      if (result != null && result.IsIPv4MappedToIPv6)
        result = result.MapToIPv4();
      return result;
    }
  }
}
