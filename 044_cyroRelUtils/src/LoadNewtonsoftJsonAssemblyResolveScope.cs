/*
 * While alive, registers an AppDomain assembly-resolve handler that answers any failed request for
 * Newtonsoft.Json with the copy this code already loaded, whatever version was asked for. Dispose
 * removes the handler. _level is incremented in the constructor and decremented in Dispose.
 */
using System;
using System.Reflection;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils
{
    public sealed class LoadNewtonsoftJsonAssemblyResolveScope : IDisposable
    {
        private readonly ILogger? _logger;
        private readonly ResolveEventHandler _resolveEventHandler;
        internal static int _level = 0;
        public LoadNewtonsoftJsonAssemblyResolveScope(ILogger? logger = null)
        {
            _logger = logger;
            // ensure referenced Newtonsoft.Json that Serilog links is loaded
            var ensureLoad = Newtonsoft.Json.JsonConvert.True;
            _logger.WithDebug("Registering LoadNewtonSoftJson assembly resolve handler").Log();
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

        private Assembly? LoadNewtonSoftJson(object? sender, ResolveEventArgs args){
            var name = new AssemblyName(args.Name);
            // Only the simple name is compared, so the version and public key token in the request
            // are ignored. Returning null for other names leaves them to other handlers or to the
            // default failure.
            if (name.Name == "Newtonsoft.Json"){
                _logger.WithDebug("LoadNewtonSoftJson assembly resolve handler: Requested {request}, using {using}")
                        .Args(
                            args?.RequestingAssembly?.FullName,
                            typeof(Newtonsoft.Json.JsonConvert).Assembly.FullName)
                        .Log();
                return typeof(Newtonsoft.Json.JsonConvert).Assembly;
            }
            return null;
        }
    }
}
