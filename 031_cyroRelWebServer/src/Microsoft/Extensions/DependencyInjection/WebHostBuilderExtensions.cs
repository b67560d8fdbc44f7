using System;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.HttpSys;
using Microsoft.Extensions.Configuration;

namespace Microsoft.Extensions.DependencyInjection
{
  /// <summary>
  /// Encapsulates all information required to configure and host web-server.
  /// </summary>
  public static class WebHostBuilderExtensions
  {
    /// <summary>
    /// Includes specific configuration for .net core http server and various settings.
    /// </summary>
    /// <param name="builder"> The builder. </param>
    /// <param name="config"> The injected global configuration. </param>
    /// <returns> The .NET Core WebHostBuilder. </returns>
    public static IWebHostBuilder UseWebHost(this IWebHostBuilder builder, IConfiguration config)
    {
      // HTTP.sys hosting allows Windows-only operation with authentication switched off and all
      // requests allowed anonymously.
      builder.UseHttpSys(options =>
      {
        options.Authentication.Schemes = AuthenticationSchemes.None;
        options.Authentication.AllowAnonymous = true;
        // Leaving these at default means no cap on connections or request body size, so uploads of
        // any size are accepted.
        options.MaxConnections = default;
        options.MaxRequestBodySize = default; // if null/default there won't be any limits for uploads, unlimited
        options.UrlPrefixes.Clear();
        options.UrlPrefixes.Add(config["Web:host"] + ":" + config["Web:port"]);
      });
      return builder;
    }

    /// <summary> Detects if appication/service is running on Azure environment. </summary>
    /// <returns> Indicates if running environment is Azure or not. </returns>
    public static bool IsAzure()
    {
      // The check relies only on the WEBSITE_SITE_NAME environment variable being present and
      // non-empty.
      return !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("WEBSITE_SITE_NAME"));
    } 
  }
}
