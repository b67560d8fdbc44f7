/*
 * Starts the web server process. Main first fixes the content root to the executable's directory,
 * then builds configuration and a startup Serilog logger. It then builds and runs a generic host,
 * which reads the same configuration sources again and rebuilds Serilog with a per-request user
 * enricher. log4net is also set up from a config file beside the application. The host can run as
 * a Windows service, and the process exit code reports whether the host stopped normally.
 */
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using cyroRel.Web.Common.Config.Registry;
using cyroRel.Web.Common.Utils.Config;
using log4net.Repository;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Server.DomainServices;
using Serilog;
using Serilog.Enrichers;
using Serilog.Events;
using Serilog.Sinks.SystemConsole.Themes;
using Destructurama;

namespace cyroRel.Web.Server;

public static class Program
{
    public static IList<string> Args { get; private set; } = null!;
    /// <summary>
    /// Set by GetBasePath. Both BuildConfiguration and UseContentRoot read it, so it must be set
    /// before either runs.
    /// </summary>
    public static string PathToContentRoot { get; private set; } = null!;

    public static int Main(string[] args)
    {
        // This must run first, because BuildConfiguration uses PathToContentRoot as its base path.
        GetBasePath();
        // Makes legacy code-page encodings available through Encoding.GetEncoding, which .NET does
        // not ship by default.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        // https://github.com/App-vNext/Polly/issues/1088
        Activity.DefaultIdFormat = ActivityIdFormat.W3C;
        ConfigurationBuilder builder = new();
        // This root is built once here, feeds the startup logger and is later layered into the web
        // host through UseConfiguration.
        IConfigurationRoot configuration = BuildConfiguration(builder).Build();
        // Caps destructured strings at 1024 characters and object depth at 5, and raises
        // Microsoft.AspNetCore's threshold to Warning. It adds app, machine, correlation-id,
        // thread and log-context properties. BuildLoggerConfiguration then adds the sinks.
        Log.Logger = BuildLoggerConfiguration(new LoggerConfiguration().Destructure.JsonNetTypes().Destructure
                                                                       .ToMaximumStringLength(1024).Destructure
                                                                       .ToMaximumDepth(5)
                                                                       .MinimumLevel
                                                                       .Override("Microsoft.AspNetCore", Serilog.Events.LogEventLevel.Warning)
                                                                       .Enrich.WithProperty("App", "cyroRel.Web.Server")
                                                                       .Enrich.WithMachineName().Enrich
                                                                       .WithCorrelationIdHeader("x-correlation-id")
                                                                       .Enrich.WithThreadId().Enrich.FromLogContext(), configuration)
                     .CreateLogger();
        // True under a debugger, with a --console argument or in an interactive session. In those
        // cases identity-model errors show full details and a version banner is logged.
        if (Debugger.IsAttached || args.Contains("--console") || Environment.UserInteractive)
        {
            Microsoft.IdentityModel.Logging.IdentityModelEventSource.ShowPII = true;
            Log.Information("NORTERO cyroRel.Web.Server " + GetVersionNumber() + "\n");
        }

        ConfigSecurityProtocols.Setup();
        try
        {
            // Run blocks until the host shuts down. Any exception while building or running is
            // logged and printed, and gives exit code 1 instead of 0.
            CreateHostBuilder(args, configuration).Build().Run();
            return 0;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Host terminated unexpectedly");
            Console.WriteLine("Host terminated unexpectedly: " + ex.Message);
            return 1;
        }
        finally
        {
            // Flushes buffered sink output so the final messages are written before the process
            // exits.
            Log.CloseAndFlush();
        }
    }

    public static IHostBuilder CreateHostBuilder(string[] args, IConfigurationRoot config)
    {
        return Host.CreateDefaultBuilder(args)
                   .ConfigureServices(services =>
                                      {
                                          services.AddSingleton<IHttpContextAccessor, DomainServices.HttpContextAccessor>();
                                          services.AddTransient<UserInfoEnricher>();
                                          // log4net is configured from a file in the application
                                          // base directory, alongside Serilog.
                                          ILoggerRepository logRepository = log4net.LogManager.GetRepository(Assembly.GetEntryAssembly());
                                          string file = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "log4net_cyroRel.Web.Server.config");
                                          log4net.Config.XmlConfigurator.Configure(logRepository, new FileInfo(file));
                                      })
                   .ConfigureHostConfiguration(builder => { BuildConfiguration(builder); })
                   .ConfigureAppConfiguration(builder => { BuildConfiguration(builder); })
                   .ConfigureWebHostDefaults(webBuilder =>
                   {
                       // The content root is the executable's directory, not the working
                       // directory, so files resolve correctly when started as a service.
                       webBuilder.CaptureStartupErrors(true)
                                 .SuppressStatusMessages(true)
                                 .CaptureStartupErrors(true)
                                 .UseStaticWebAssets()
                                 .UseConfiguration(config)
                                 .UseContentRoot(PathToContentRoot)
                                 .UseCustomKestrel(UrlsConfig.Service.Server, true)
                                 .UseStartup<Startup>();
                   })
                   .UseSerilog((context, services, logger) =>
                               {
                                   // This callback reapplies only the sinks, the
                                   // configuration-driven settings and the user enricher. The
                                   // destructuring limits and enrichers set in Main are not
                                   // repeated here.
                                   logger = BuildLoggerConfiguration(logger, context.Configuration);
                                   if (context.HostingEnvironment.IsDevelopment())
                                       Microsoft.IdentityModel.Logging.IdentityModelEventSource.ShowPII = true;
                                   logger.Enrich.With(services.GetRequiredService<UserInfoEnricher>());
                               })
                   .UseWindowsService();
    }

    private static IConfigurationBuilder BuildConfiguration(IConfigurationBuilder builder)
    {
        // With ASPNETCORE_ENVIRONMENT=Development, appsettings.Development.json is loaded. When it
        // is unset, the name becomes "appsettings..json", which is optional, so its absence is
        // ignored. Later sources override earlier ones, so environment variables win. A missing
        // appsettings.json throws, and the JSON files reload on change.
        string? environmentName = Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT");
        builder.SetBasePath(PathToContentRoot)
               .AddRegistry("Software\\Wow6432Node\\ZenneBex\\Config\\Urls", "Urls")
               .AddJsonFile("appsettings.json", false, true)
               .AddJsonFile($"appsettings.{environmentName}.json", true, true)
               .AddJsonMergeFiles("appsettings.addon-")
               .AddEnvironmentVariables();
        return builder;
    }

    private static LoggerConfiguration BuildLoggerConfiguration(LoggerConfiguration logger, IConfiguration config)
    {
        string outputTemplate = "[{Timestamp:HH:mm:ss} {Level:u3} {UserName}][{SourceContext}] {Message:lj}{NewLine}{Exception}";
        // Both sinks accept Verbose, so effective filtering comes from minimum-level overrides and
        // from ReadFrom.Configuration, which is applied last. The file rolls daily, with a date
        // appended to the "-" stem. Each file is capped at 1073741824 bytes (1 GiB) and 31 files
        // are kept.
        return logger.WriteTo.Console(LogEventLevel.Verbose, outputTemplate, CultureInfo.InvariantCulture, theme: ConsoleTheme.None)
                     .WriteTo.File(Environment.GetEnvironmentVariable("temp") + "/logs/cyroRel.Web.Server-.log",
                                   restrictedToMinimumLevel: LogEventLevel.Verbose,
                                   outputTemplate: outputTemplate,
                                   formatProvider: CultureInfo.InvariantCulture,
                                   fileSizeLimitBytes: 1073741824L,
                                   rollingInterval: RollingInterval.Day,
                                   retainedFileCountLimit: 31)
                     .ReadFrom.Configuration(config);
    }

    private static string GetBasePath()
    {
        // ProcessPath is the executable's full path, and GetDirectoryName strips the file name
        // from it.
        PathToContentRoot = Path.GetDirectoryName(Environment.ProcessPath)!;
        return PathToContentRoot;
    }

    public static string GetVersionNumber()
    {
        try
        {
            // Reads the file version resource of the executing assembly's file. Any failure
            // returns "N/A" instead of stopping startup.
            string version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion!;
            return version;
        }
        catch
        {
            return "N/A";
        }
    }
}
