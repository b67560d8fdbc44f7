using cyroRel.Utils;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;
using Serilog;
using Serilog.Core;
using Serilog.Debugging;
using Serilog.Events;
using Serilog.Settings.Configuration;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace cyroRel.Common.Logging;

/// <summary>
/// Initializes Serilog from appsettings.json (Serilog section) and environment-specific files.
/// 1. It first checks whether Serilog is already configured. If not,
/// 2. it tries to load appsettings.json from the program directories. 
/// 3. If either Serilog is not configured or no appsettings.json is found, 
/// it falls back to a minimal Serilog configuration with Debug and Console sinks.
/// </summary>
public static class SerilogInitializer
{
    /// <summary>
    /// Performs the serilog initialization and returns the IConfigurationRoot or null
    /// </summary>
    /// <param name="reloadOnChanges"></param>
    /// <param name="directory"></param>
    /// <param name="environment"></param>
    /// <param name="includeDebugConfig"></param>
    /// <returns></returns>
    public static IConfigurationRoot InitializeOnce(bool reloadOnChanges = true, string? directory = null, string? environment = null, bool includeDebugConfig = false)
    {
        var (config, messages) = InitializeOnceEx(reloadOnChanges, directory, environment, includeDebugConfig);
        // After InitializeOnceEx a logger is normally set, either from the file or from the
        // minimal fallback, so the collected messages are written through it.
        if (IsSerilogConfigured == true)
        {
            var logger = Serilog.Log.ForContext(typeof(SerilogInitializer));
            messages.ForEach(logger.Information);
        }
        return config;
    }

    /// <summary>
    /// Performs the serilog initialization and returns the IConfigurationRoot or null
    /// </summary>
    /// <param name="reloadOnChanges"></param>
    /// <param name="directory"></param>
    /// <param name="environment"></param>
    /// <param name="includeDebugConfig"></param>
    /// <returns>tuple of the built configuration and messages#
    /// </returns>
    public static (IConfigurationRoot? config, List<string> messages) InitializeOnceEx(bool reloadOnChanges,
        string? directory, string? environment, bool includeDebugConfig)
    {
        var messages = new List<string>();
        IConfigurationRoot? configurationRoot = null;

        // If a logger was already set, nothing is loaded and the result is a null configuration
        // with no messages.
        if (!IsSerilogConfigured)
        {
            configurationRoot = TryInitializeSerilog(messages, reloadOnChanges, directory, environment, includeDebugConfig);
        }

        // This is checked again because a file can load without a Serilog section, which leaves
        // the logger unset.
        if (!IsSerilogConfigured)
        {
            InitializeMimimalSerilog(messages);
        }

        return (configurationRoot, messages);
    }

    /// <summary>
    /// Check is serilog already configured
    /// </summary>
    public static bool IsSerilogConfigured => Serilog.Log.Logger != Serilog.Core.Logger.None;

    /// <summary>
    /// Tries to initialize Serilog from appsettings.json and environment-specific files.
    /// </summary>
    /// <param name="reloadOnChanges"></param>
    /// <param name="messages"></param>
    /// <param name="directory"></param>
    /// <param name="environment"></param>
    /// <param name="includeDebugConfig"></param>
    /// <returns>The configuration root or null</returns>
    internal static IConfigurationRoot? TryInitializeSerilog(List<string> messages, bool reloadOnChanges, string? directory,
        string? environment = null, bool includeDebugConfig = false)
    {
        var (configurationRoot, appsettingsPath) = iLoadAppsettingsJson(reloadOnChanges, environment, directory, includeDebugConfig, messages);
        if (configurationRoot == null)
        {
            return null;
        }
        // Without a Serilog section the loaded configuration is dropped and the caller falls back
        // to the minimal logger.
        if (!configurationRoot.GetSection("Serilog").Exists())
        {
            messages?.Add($"TryInitializeSerilog: appsettings.json found at {appsettingsPath.FormatValue()} but contains no 'Serilog' section");
            return null;
        }

        // This replaces the global logger. It is built from the Serilog section and tags every
        // event with the current process name.
        Serilog.Log.Logger = new Serilog.LoggerConfiguration()
            .ReadFrom.Configuration(configurationRoot)
            .Enrich.FromLogContext()
            .Enrich.WithProperty("ProcessName", Process.GetCurrentProcess().ProcessName)
            .CreateLogger();
        SelfLog.Enable(msg => { }); // Self-log for troubleshooting
        messages?.Add($"TryInitializeSerilog: serilog initialized from {appsettingsPath.FormatValue()}");
        return configurationRoot;
    }

    /// <summary>
    /// Loads and merges appsettings.json with environment-specific overrides.
    /// </summary>
    /// <param name="reloadOnChanges"></param>
    /// <param name="environment"></param>
    /// <param name="directory"></param>
    /// <param name="includeDebugConfig"></param>
    /// <param name="messages"></param>
    /// <returns></returns>
    public static (IConfigurationRoot? configurationRoot, string? appsettingsPath) LoadAppsettingsJson(bool reloadOnChanges,
        string? environment = null, string? directory = null, bool includeDebugConfig = false, List<string>? messages = null)
    {
        // Public entry point that only loads the configuration and leaves the logger unchanged.
        return iLoadAppsettingsJson(reloadOnChanges, environment, directory, includeDebugConfig, messages);
    }

    /// <summary>
    /// Loads and merges appsettings.json with environment-specific overrides.
    /// </summary>
    /// <param name="reloadOnChanges"></param>
    /// <param name="environment"></param>
    /// <param name="directory"></param>
    /// <param name="includeDebugConfig"></param>
    /// <param name="messages"></param>
    /// <returns></returns>
    private static (IConfigurationRoot? configurationRoot, string? appsettingsPath) iLoadAppsettingsJson(bool reloadOnChanges,
        string? environment, string? directory, bool includeDebugConfig, List<string>? messages)
    {
        string? appsettingsPath = null;
        string? basePath = null;

        // The candidates are tried in order and the first directory that holds appsettings.json
        // wins, so an explicit directory takes precedence.
        foreach (var programDirectory in FindProgramDirectories(directory))
        {
            // GetDirectoryName can yield null, for example for a root path, so such candidates are
            // skipped.
            if (programDirectory != null)
            {
                var currentAppsettingsPath = Path.Combine(programDirectory, "appsettings.json");
                if (File.Exists(currentAppsettingsPath))
                {
                    basePath = programDirectory;
                    appsettingsPath = currentAppsettingsPath;
                    break;
                }
                else
                {
                    messages?.Add($"TryInitializeSerilog: no appsettings.json found at {currentAppsettingsPath.FormatValue()}");
                }
            }
        }
        // Reached when no candidate directory contained appsettings.json.
        if (basePath == null)
        {
            messages?.Add($"TryInitializeSerilog: no programm directory found");
            return (null!, appsettingsPath);
        }

        // Sources added later override earlier ones: appsettings.json, then the debug file, then
        // the environment file, then environment variables.
        var configurationBuilder = new ConfigurationBuilder()
            .SetBasePath(basePath)
            .AddJsonFile("appsettings.json", optional: false, reloadOnChange: reloadOnChanges);

        if (includeDebugConfig)
        {
            configurationBuilder.AddJsonFile("appsettings.debug.json", optional: true, reloadOnChange: reloadOnChanges);
        }

        // "debug" is skipped here because the debug file is governed only by includeDebugConfig.
        if (!string.IsNullOrEmpty(environment) && environment != "debug")
        {
            configurationBuilder.AddJsonFile($"appsettings.{environment}.json", optional: true, reloadOnChange: reloadOnChanges);
        }

        var configurationRoot = configurationBuilder
            .AddEnvironmentVariables()
            .Build();

        // Expansion has to run after Build, because the providers only fill their data when the
        // configuration is built.
        ExpandEnvironmentVariablesInConfiguration(configurationRoot);

        return (configurationRoot, appsettingsPath);
    }

    /// <summary>
    /// Finds the possible programm directory.
    /// Returns an enumerable of possible program directories
    /// </summary>
    /// <returns></returns>
    internal static IEnumerable<string?> FindProgramDirectories(string? directory = null)
    {
        // The iterator is lazy, so later candidates are only computed if no earlier one had the
        // file.
        if (!string.IsNullOrEmpty(directory))
        {
            yield return directory;
        }

        // 2. Directory of the running executable (works for exe)
        var exeLocation = Assembly.GetEntryAssembly()?.Location;
        if (exeLocation != null && !string.IsNullOrEmpty(exeLocation))
        {
            yield return Path.GetDirectoryName(exeLocation);
        }

        // 3. Where the current assembly is located (covers plugin DLLs)
        var asmLocation = Assembly.GetExecutingAssembly().Location;
        if (asmLocation != null && !string.IsNullOrEmpty(asmLocation))
        {
            yield return Path.GetDirectoryName(asmLocation);
        }

        // 4. Base directory of the application (single-file deployments have no Location)
        var baseDirectory = AppContext.BaseDirectory;
        if (baseDirectory != null && !string.IsNullOrEmpty(baseDirectory))
        {
            yield return Path.GetDirectoryName(baseDirectory);
        }
    }

    /// <summary>
    /// Expands the enivronment variables in the confugirations values
    /// </summary>
    /// <param name="configuration"></param>
    private static void ExpandEnvironmentVariablesInConfiguration(IConfigurationRoot configuration)
    {
        foreach (var provider in configuration.Providers)
        {
            // Only JSON file providers are touched, so values that come from environment variables
            // are never expanded.
            if (provider is JsonConfigurationProvider jsonProvider)
            {
                // Data is a non-public property of the provider, so it is read through reflection.
                // If the lookup finds nothing, no value is expanded and the raw values stay in
                // effect.
                var dataField = jsonProvider.GetType().GetProperty("Data",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

                if (dataField?.GetValue(jsonProvider) is IDictionary<string, string> dataDict)
                {
                    // The keys are copied first so that overwriting entries does not disturb the
                    // enumeration.
                    var keys = new List<string>(dataDict.Keys);
                    foreach (var key in keys)
                    {
                        var value = dataDict[key];
                        // Only values containing '%' are expanded. For example, "%TEMP%\logs"
                        // becomes the temp path followed by \logs. Unknown variables are left as
                        // written.
                        if (value != null && value.Contains('%'))
                        {
                            dataDict[key] = Environment.ExpandEnvironmentVariables(value);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Initializes a minimal Serilog configuration with Debug and Console sinks.    
    /// </summary>
    /// <param name="messages"></param>
    internal static void InitializeMimimalSerilog(List<string> messages)
    {
        // Both sinks use the same template, giving lines such as "[14:03:07 INF] text", with the
        // level as three upper-case letters.
        Serilog.Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Debug()
            .Enrich.FromLogContext()
            .WriteTo.Debug(
            outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}",
            formatProvider: null)
            .WriteTo.Console(
            outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}",
            formatProvider: null)
            .CreateLogger();
        SelfLog.Enable(msg => { }); // Self-log for troubleshooting
        messages.Add("InitializeMinimalSerilog: no appsettings.json and no log4net found. Using minimal Serilog (Debug + Console).");

    }
}
