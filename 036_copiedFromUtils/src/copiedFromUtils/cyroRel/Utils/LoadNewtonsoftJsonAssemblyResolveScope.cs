/*
 * While an instance is alive, an AppDomain AssemblyResolve handler is registered. The handler
 * answers any failed load of an assembly named Newtonsoft.Json, whatever its version, with the
 * Newtonsoft.Json assembly referenced here. Dispose unregisters it, so instances belong in a using
 * block. A static counter tracks how many scopes are open.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace copiedFromUtils.cyroRel.Utils;

internal sealed class LoadNewtonsoftJsonAssemblyResolveScope : IDisposable
{
    private readonly ILogger _logger;
    private readonly ResolveEventHandler _resolveEventHandler;

    /// <summary>
    /// Shared by all instances, raised on construction and lowered on dispose, without Interlocked.
    /// </summary>
    internal static int _level;

    public LoadNewtonsoftJsonAssemblyResolveScope(ILogger logger = null)
    {
        _logger = logger;

        // getting newtonsoft JsonSerializer assembly registered ...
        _ = JsonConvert.True;
        _logger.WithDebug("Registering LoadNewtonSoftJson assembly resolve handler").Log();
        // Stored so that Dispose unsubscribes exactly this handler.
        _resolveEventHandler = LoadNewtonSoftJson;
        AppDomain.CurrentDomain.AssemblyResolve += _resolveEventHandler;
        _level++;
    }

    public void Dispose()
    {
        AppDomain.CurrentDomain.AssemblyResolve -= _resolveEventHandler;
        _logger.WithDebug("De-registering LoadNewtonSoftJson assembly resolve handler").Log();
        _level--;
    }

    private Assembly LoadNewtonSoftJson(object sender, ResolveEventArgs args)
    {
        AssemblyName assemblyName = new(args.Name);
        // Matches the simple name only, so every version, culture and key is redirected.
        if (assemblyName.Name == "Newtonsoft.Json")
        {
            _logger.WithDebug("LoadNewtonSoftJson assembly resolve handler: Requested {request}, using {using}")
                .Args(args.RequestingAssembly?.FullName, typeof(JsonConvert).Assembly.FullName)
                .Log();
            return typeof(JsonConvert).Assembly;
        }

        // Null lets other handlers run or lets the load fail normally.
        return null;
    }
}
