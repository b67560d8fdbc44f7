/*
 * Builds and runs the web host as a Windows service. Main installs a console and debug Serilog
 * logger for startup, builds the host from CreateHostBuilder, runs it, and turns startup failures
 * into exit code 1. CreateHostBuilder passes the same BuildConfiguration chain to both host and
 * app configuration. It then sets up Kestrel through UseCustomKestrel under the service name and
 * uses Startup. Finally it replaces the startup logger with one read from configuration and also
 * loads log4net from the content root.
 */
using System;
using System.IO;

using cyroRel.Web.Common.Config.Registry;

using log4net.Config;

using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;

using Serilog;
using Serilog.Events;
using Serilog.Sinks.SystemConsole.Themes;

using IHostEnvironment = Microsoft.Extensions.Hosting.IHostEnvironment;

namespace cyroRel.DORMELIA.CMIS;

#region Program

public static class Program
{
  public static int Main(string[] args)
  {
    // This logger is in place before the host configures Serilog, so failures during configuration
    // and build still reach the console and debug output.
    Log.Logger = new LoggerConfiguration()
       .MinimumLevel.Override("Microsoft.AspNetCore", LogEventLevel.Verbose)
       .WriteTo.Console(restrictedToMinimumLevel: LogEventLevel.Verbose)
       .WriteTo.Debug()
       .CreateLogger();

    try
    {
      CreateHostBuilder(args).Build().Run();
      return 0;
    }
    catch (ArgumentException exc)
    {
      // UseCustomKestrel throws ArgumentException when the service URL is missing or not HTTPS.
      // This handler only prints it and returns 1, with no Fatal log entry.
      Console.WriteLine(exc);
      return 1;
    }
    catch (OptionsValidationException exc)
    {
      Log.Fatal(exc, "Host terminated unexpectedly");
      // The options name and type are printed first, so the failing settings section is easy to
      // find above the full exception text.
      Console.WriteLine($"OptionsValidationException:\r\nOptions: {exc.OptionsName}, Type: {exc.OptionsType}");
      Console.WriteLine(exc);
      Log.CloseAndFlush();
      Environment.Exit(1);
      throw;
    }
    catch (Exception exc)
    {
      Log.Fatal(exc, "Host terminated unexpectedly");
      Console.WriteLine(exc);
      Log.CloseAndFlush();
      Environment.Exit(1);
      throw;
    }
    finally
    {
      // This also flushes buffered log events after a normal shutdown, when Run returns.
      Log.CloseAndFlush();
    }

  }

  internal static void BuildConfiguration(IConfigurationBuilder builder)
  {
    // Later sources override earlier ones for the same key. The order is registry values under
    // root "Urls", then the required appsettings.json, then the environment file, then the machine
    // file, then environment variables. For example, with ASPNETCORE_ENVIRONMENT unset on machine
    // SRV1, appsettings.Production.json and then appsettings.SRV1.json are read.
    builder.SetBasePath(AppContext.BaseDirectory)
           .AddRegistry32Bit(registrySubKey: @"Software\ZenneBex\Config\Urls", rootName: "Urls")
           .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
           .AddJsonFile($"appsettings.{Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "Production"}.json", optional: true, reloadOnChange: true)
           .AddJsonFile($"appsettings.{Environment.MachineName}.json", optional: true, reloadOnChange: true)
           .AddEnvironmentVariables();
  }

  public static IHostBuilder CreateHostBuilder(string[] args)
    => Host.CreateDefaultBuilder(args)
           // Registry must be added in front of IIS-Option
           .ConfigureHostConfiguration(BuildConfiguration)
           .ConfigureAppConfiguration(BuildConfiguration)
           .ConfigureWebHostDefaults(webBuilder =>
           {
             webBuilder
                 .CaptureStartupErrors(true)
                 .UseCustomKestrel(serviceName: "cyroRelDormeliaCmis")
                 .UseStartup<Startup>()
                 .UseSetting(WebHostDefaults.DetailedErrorsKey, "true")
                 .UseSetting(WebHostDefaults.SuppressStatusMessagesKey, "true")
                 .UseSetting(WebHostDefaults.CaptureStartupErrorsKey, "true");
           })
           .UseSerilog((logContext, config) =>
                       {
                         // The log4net.config file is resolved against the content root and
                         // watched, so edits take effect without a restart.
                         var log4net = Path.Combine(logContext.HostingEnvironment.ContentRootPath, "log4net.config");
                         XmlConfigurator.ConfigureAndWatch(new FileInfo(log4net));

                         config
                             .ReadFrom.Configuration(logContext.Configuration)
                             .Enrich.FromLogContext()
                             .WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3} {TraceIdentifier} {UserName} ({Impersonation})] {Message:lj}{NewLine}{Exception}",
                                              theme: ConsoleTheme.None);

                         // The pushed properties are never disposed, so they stay on the log
                         // context. The output template above renders them. TraceIdentifier holds
                         // the first seven characters of a new GUID, such as "3f2a9c1".
                         _ = Serilog.Context.LogContext.PushProperty("UserName", "CMIS");
                         _ = Serilog.Context.LogContext.PushProperty("TraceIdentifier", Guid.NewGuid().ToString().Substring(0, 7));
                       })
           .UseWindowsService();
}

#endregion
