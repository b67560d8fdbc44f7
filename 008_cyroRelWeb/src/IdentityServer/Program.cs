/*
 * Starts the identity server as an ASP.NET Core host that can also run as a Windows service. Main
 * installs a console bootstrap logger, runs the host and maps its outcome to an exit code.
 * CreateHostBuilder adds registry URL values to configuration and reads the combined result once.
 * It translates older keys (core URL, authority, signing-certificate thumbprint, workflow
 * redirect) into the newer Urls and Host:Certificates keys through an in-memory source added last.
 * Serilog then replaces the bootstrap logger, and both configuration base path and content root
 * are the executable's directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Common.Config.HostCertificate;
using cyroRel.Web.Common.Config.Registry;
using cyroRel.Web.Common.Utils.Config;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.IdentityModel.Logging;
using Serilog;
using Serilog.Events;
using Serilog.Sinks.SystemConsole.Themes;

namespace cyroRel.Web.IdentityServer
{
    /// <summary>
    /// Program class
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Real path
        /// </summary>
        private static string realPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

        /// <summary>
        /// Main method
        /// </summary>
        public static int Main(string[] args)
        {
            // A console logger exists before the host is built so that failures while building or
            // running it are still logged; UseSerilog below replaces it once configuration is
            // loaded.
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Override("Microsoft.AspNetCore", LogEventLevel.Warning)
                .WriteTo.Console(LogEventLevel.Verbose, outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
                .CreateLogger();

            // Under a debugger, with --console, or in an interactive session, IdentityModel logs
            // include personal data and a version banner is printed.
            if (Debugger.IsAttached || args.Contains("--console") || Environment.UserInteractive)
            {
                IdentityModelEventSource.ShowPII = true;
                Console.WriteLine("NORTERO cyroRel.Web.IdentityServer " + Program.GetVersionNumber() + "\n");
            }

            // Returns 0 after a normal shutdown and 1 when the host throws; the finally block
            // flushes buffered log events either way.
            try
            {
                CreateHostBuilder(args).Build().Run();
                return 0;
            }

            catch (Exception ex)
            {
                Log.Fatal(ex, "Host terminated unexpectedly");
                return 1;
            }

            finally
            {
                Log.CloseAndFlush();
            }
        }

        /// <summary>
        /// Create host builder
        /// </summary>
        public static IHostBuilder CreateHostBuilder(string[] args)
        {
            return Host.CreateDefaultBuilder(args)
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    webBuilder.ConfigureAppConfiguration((hostContext, builder) =>
                        {
                            // Files resolve against the executable's folder rather than the
                            // working directory; registry values under the given key are read with
                            // the Urls prefix.
                            builder.SetBasePath(Program.realPath);
                            builder.AddRegistry(@"Software\Wow6432Node\ZenneBex\Config\Urls", "Urls");
                            // This intermediate build only lets the legacy keys be inspected; the
                            // mappings gathered from it are appended as the last source, so they
                            // override earlier sources for the keys they set.
                            IConfigurationRoot config = builder.Build();

                            var mappings = new List<KeyValuePair<string, string>>();
                            // When Urls:cyroRelCore is missing it is taken from General:coreUrl or
                            // else the built-in default, the same precedence ConfigService
                            // applies.
                            if (config.GetSection("Urls:cyroRelCore").Value == null)
                            {
                                if (config.GetSection("General:coreUrl").Value != null)
                                {
                                    mappings.Add(new KeyValuePair<string, string>("Urls:cyroRelCore", config["General:coreUrl"]));
                                }
                                else
                                {
                                    mappings.Add(new KeyValuePair<string, string>("Urls:cyroRelCore", new GeneralConfig().GetCoreUrl()));
                                }
                            }

                            if (config.GetSection("Urls:cyroRelIdentity").Value == null && config.GetSection("Authentication:authority").Value != null)
                            {
                                mappings.Add(new KeyValuePair<string, string>("Urls:cyroRelIdentity", config["Authentication:authority"]));
                            }

                            // A legacy thumbprint is used only when no Host:Certificates:Default
                            // section binds. If the store lookup returns null the process exits
                            // with code 1 directly, so Main's catch block does not run; otherwise
                            // the certificate's DNS name becomes the subject in the LocalMachine
                            // My store.
                            if (config.GetSection("Host:Certificates:Default").Get<HostCertificateConfig>() == null
                                && config.GetSection("Identity:cert_sign").Value != null)
                            {
                                var cert = config["Identity:cert_sign"].LoadFromStoreCert();
                                if (cert == null)
                                {
                                    Log.Error("Missing configuration: A valid cert_sign thumbprint is required!");
                                    Console.Error.WriteLine("Missing configuration: A valid cert_sign thumbprint is required!");
                                    Environment.Exit(1);
                                }

                                mappings.AddRange(new[] {
                                new KeyValuePair<string, string>("Host:Certificates:Default:Subject", cert.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.DnsName, false)),
                                new KeyValuePair<string, string>("Host:Certificates:Default:Store", "My"),
                                new KeyValuePair<string, string>("Host:Certificates:Default:Location", "LocalMachine")
                                });
                            }

                            if (config.GetSection("Authentication:IPWorkflow:Enabled").Value?.Equals("true", StringComparison.OrdinalIgnoreCase) == true)
                            {
                                mappings.Add(new KeyValuePair<string, string>("Urls:cyroRelWF", config["Authentication:IPWorkflow:redirectUrl"].Replace("/callback", String.Empty)));
                            }

                            if (mappings.Count > 0)
                            {
                                builder.AddInMemoryCollection(mappings);
                            }

                            // Kestrel is configured for the Identity service entry from inside
                            // this callback, after the mapped keys are in place.
                            webBuilder.UseCustomKestrel(UrlsConfig.Service.Identity, true);
                        })
                        .UseStartup<Startup>()
                        .UseSetting(WebHostDefaults.DetailedErrorsKey, "true")
                        .UseSetting(WebHostDefaults.SuppressStatusMessagesKey, "true")
                        .UseSetting(WebHostDefaults.CaptureStartupErrorsKey, "true");
                })
            .UseSerilog((hostingContext, loggerConfiguration) =>
            {
                // With preserveStaticLogger false the static logger is replaced; writeToProviders
                // false keeps events out of other logging providers.
                loggerConfiguration
                    .ReadFrom.Configuration(hostingContext.Configuration)
                        .Enrich.WithProperty("App", "cyroRel.Web.IdentityServer")
                        .Enrich.FromLogContext()
                        .Enrich.WithThreadId()
                        .WriteTo.Console(LogEventLevel.Verbose, "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}", theme: ConsoleTheme.None);
            }, writeToProviders: false, preserveStaticLogger: false)
            .UseWindowsService()
            .UseContentRoot(Program.realPath);
        }

        /// <summary>
        /// Gets a dll version number.
        /// </summary>
        public static string GetVersionNumber()
        {
            // Reads the file version of the executing assembly's file, not its assembly version.
            return FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
        }
    }
}
