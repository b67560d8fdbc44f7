/*
 * Loads plugins through a PluginManager seeded with a MEF catalog of this assembly, stores the
 * folder it reports in a static path, and lets the app domain resolve missing assemblies from that
 * folder. The constructor hooks AssemblyResolve, so resolution uses whatever path
 * InitializePlugins last stored; until then the handler returns null. Only on the first
 * initialization does an existing "Core" subfolder replace that path. The path and the first-check
 * flag are static, so every instance shares them.
 */
using Serilog;

using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Web.Domain;

namespace cyroRel.Web.EnterpriseServices
{
    public class Plugins : IPlugins
    {
        private static readonly ILogger _logger = Log.ForContext<Plugins>();
        private        PluginManager _pluginManager;
        private static string _pluginsPath;
        /// <summary>
        /// Static, so the Core check runs once per process, not once per instance.
        /// </summary>
        private static bool   _firstPathCheck;
        public  PluginManager PluginManager => _pluginManager;
        public static string  PluginsPath
        {
            get => _pluginsPath;
            internal set => _pluginsPath = value;
        }

        public Plugins()
        {
            // Each new instance subscribes another handler, and all of them read the same static
            // path.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        public async Task<string> InitializePlugins(IHierarchyProvider _hierarchyProvider, string localPluginsPath)
        {
            _pluginManager = new PluginManager();
            AssemblyCatalog catalog = new AssemblyCatalog(typeof(Plugins).Assembly);
            try
            {
                _pluginManager.AddToCatalog(catalog);
                // The cast yields null when the provider is not a HierarchyProvider.
                _pluginsPath = await _pluginManager.LoadPluginsWithoutUI(_hierarchyProvider as HierarchyProvider);
                _logger.LogDebug("_pluginsPath='{_pluginsPath}'", _pluginsPath);

                // Later calls keep the folder returned by LoadPluginsWithoutUI: if folder X has a
                // Core subfolder, the first call returns X/Core, but a second call returns X.
                if (!_firstPathCheck)
                {
                    _logger.LogDebug("_firstPathCheck");
                    try
                    {
                        var corePath = Path.Combine(_pluginsPath, "Core");
                        _logger.LogDebug("corePath='{corePath}'", corePath);
                        if (Directory.Exists(corePath))
                        {
                            _logger.LogDebug("corePath exits");
                            _pluginsPath = corePath;
                            _firstPathCheck = true;
                            return _pluginsPath;
                        }

                        _logger.LogDebug("Core Path does not exists, so we will leave the _pluginsPath as it is");
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "Error checking if use Core Folder or rootFolder in _pluginsPath='" + _pluginsPath + "'");
                    }

                    // Set even after an exception, so a failed check is not retried.
                    _firstPathCheck = true;
                }

                return _pluginsPath;
            }
            finally
            {
                // Runs whether or not loading throws, after the catalog has been handed to the
                // manager.
                catalog?.Dispose();
            }
        }

        private Assembly CurrentDomain_AssemblyResolve(object              sender,
                                                      ResolveEventArgs    args)
        {
            if (!string.IsNullOrEmpty(_pluginsPath) &&
                Directory.Exists(_pluginsPath))
            {
                string assemblyName;
                string culture        = null;
                if (args.Name.Contains("Version"))
                {
                    var assemblyRequest = new AssemblyName(args.Name);
                    assemblyName = assemblyRequest.Name;
                    culture      = assemblyRequest.CultureName;
                }
                else
                {
                    assemblyName = Path.GetFileNameWithoutExtension(args.Name);
                }

                string pathPlugins = _pluginsPath;
                // A neutral culture gives an empty name, so no culture subfolder is added.
                if (!string.IsNullOrEmpty(culture))
                {
                    pathPlugins = Path.Combine(pathPlugins , culture);
                }

                pathPlugins = Path.Combine(pathPlugins, $"{assemblyName}.dll");
                _logger.LogDebug("CurrentDomain_AssemblyResolve: pathPlugins='{pathPlugins}'", pathPlugins);
                if (File.Exists(pathPlugins))
                {
                    var loadedAssembly = Assembly.LoadFrom(pathPlugins);
                    if (loadedAssembly != null)
                    {
                        _logger.LogDebug(string.Format("{0,-15} - {1} => {2}", nameof(CurrentDomain_AssemblyResolve), args.Name, "loaded successfully"));
                        return loadedAssembly;
                    }
                    else
                    {
                        _logger.LogDebug(string.Format("{0,-15} - {1} => {2}", nameof(CurrentDomain_AssemblyResolve), args.Name, "loading failed"));
                        return loadedAssembly;
                    }
                }
            }

            // Returning null lets the runtime try other handlers or report the load failure.
            return null;
        }
    }
}
