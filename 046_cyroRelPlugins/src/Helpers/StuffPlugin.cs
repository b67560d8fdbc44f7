/*
 * Helper plugin exported to the plugin host that passes its work to an optional WPF counterpart.
 * Initialize must supply the UI state service first; until then WPF returns null and the lookup is
 * retried on later calls. Once a plugin manager is available, WPF plugins whose Base is exactly
 * this runtime type are searched a single time, and the first match is used. IsWpf and Error do
 * nothing useful when no fitting implementation was found.
 */
using Serilog;
using System;
using System.Linq;

using cyroRel.API;
using cyroRel.API.Plugins;

namespace cyroRel.Plugins.Helpers
{

    [System.ComponentModel.Composition.Export(typeof(cyroRel.API.Plugins.IOtherPlugin))]
    [System.ComponentModel.Composition.ExportMetadata("Name", StuffPlugin.PluginName)]
    [System.ComponentModel.Composition.ExportMetadata("Description", "Common code used by other plugins")]
    public class StuffPlugin : IStuffPlugin, IOtherPlugin
    {

        private static readonly ILogger log = Log.ForContext(typeof(Stuff));
        public const string PluginName = nameof(StuffPlugin);

        IStuffPluginWpf _wpf;
        bool _wpfLoaded;

        public StuffPlugin()
        {

        }

        public void Initialize(IUIStateService uiStateInstance)
        {
            UIStateInstance = uiStateInstance;
        }

        private IUIStateService UIStateInstance { get; set; }
        protected IStuffPluginWpf WPF
        {
            get
            {
                PluginManager pluginManager = UIStateInstance?.PluginManagerInstance;
                // The flag is checked together with the plugin manager, so calls made before
                // Initialize do not use up the single lookup.
                if (!_wpfLoaded && pluginManager != null)
                {
                    IOtherPluginWpf otherPluginWpf = null;
                    var fittingWpf = pluginManager.otherWpfPlugins
                                        .GetPluginsBy(wpf => GetType().Equals(wpf.Base))
                                        .ToArray();
                    if (fittingWpf.Length == 1)
                    {
                        otherPluginWpf = fittingWpf[0];
                        log.Debug($"Using WPF implementations {otherPluginWpf.GetType()} for plugin {GetType()}");
                    }
                    else if (fittingWpf.Length > 1)
                    {
                        otherPluginWpf = fittingWpf[0];
                        log.Debug($"Found multiple WPF implementations for plugin {GetType()}: {string.Join(", ", fittingWpf.Select(a => a.GetType().ToString()))}. Using {otherPluginWpf.GetType()}");
                    }
                    else
                    {
                        log.Debug($"No WPF implementations found for plugin {GetType()}");
                    }
                    // Marked loaded before the type check, so a missing or wrong implementation is
                    // not searched for again.
                    _wpfLoaded = true;

                    if (otherPluginWpf != null)
                    {
                        if (otherPluginWpf is IStuffPluginWpf thisImplementation)
                        {
                            _wpf = thisImplementation;
                            // The WPF part gets the same UI state service this plugin was
                            // initialized with.
                            _wpf.Initialize(UIStateInstance);
                        }
                        else
                        {
                            log.Debug($"Wrong WPF implementations found for plugin {GetType()}: {otherPluginWpf.GetType()} but expected implementatino of {typeof(IStuffPluginWpf)}");
                        }
                    }
                }
                return _wpf;
            }
        }

        public bool IsWpf()
        {
            // Comparing with true turns a missing WPF part into false.
            return WPF?.IsWpf() == true;
        }

        public void Error(string msg, Exception ex)
        {
            // Without a WPF part the message and exception are silently dropped.
            WPF?.Error(msg, ex);
        }
    }
}
