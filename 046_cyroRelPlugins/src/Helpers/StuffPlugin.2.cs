/*
 * MEF exports this under the name StuffPlugin.PluginName. Stuff.GetStuffPlugin finds it by that
 * name and calls Initialize. The WPF property then finds, initializes and caches the
 * IStuffPluginWpf companion whose Base is this exact runtime type. IsWpf and Error forward to that
 * companion; with no companion they return false or do nothing.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using cyroRel.API;
using cyroRel.API.Plugins;
using log4net;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Helpers
{
    [Export(typeof(IOtherPlugin))]
    [ExportMetadata("Name", PluginName)]
    [ExportMetadata("Description", "Common code used by other plugins")]
    public class StuffPlugin : IStuffPlugin, IOtherPlugin
    {
        public const string PluginName = "StuffPlugin";
        private static readonly ILog log = LogManager.GetLogger(typeof(StuffPlugin));
        private IStuffPluginWpf _wpf;
        private bool _wpfLoaded;

        public StuffPlugin()
        {
        }

        /// <summary>
        /// Must run before WPF is used. Until then the property returns null without setting the
        /// flag, so the search happens later.
        /// </summary>
        public void Initialize(IUIStateService uiStateInstance)
        {
            UIStateInstance = uiStateInstance;
        }

        private IUIStateService UIStateInstance { get; set; }

        protected IStuffPluginWpf WPF
        {
            get
            {
                var PluginManager = UIStateInstance?.PluginManagerInstance;
                if (!_wpfLoaded && PluginManager != null)
                {
                    IOtherPluginWpf result = null;
                    var wpf = PluginManager.otherWpfPlugins.GetPluginsBy(a => GetType().Equals(a.Base)).ToArray();
                    if (wpf.Length == 1)
                    {
                        result = wpf[0];
                        log.DebugFunc(() => $"Using WPF implementations {wpf[0].GetType()} for plugin {GetType()}");
                    }
                    else if (wpf.Length > 1)
                    {
                        result = wpf[0];
                        log.DebugFunc(() => $"Found multiple WPF implementations for plugin {GetType()}: {string.Join(", ", wpf.Select(a => a.GetType().ToString()))}. Using {result.GetType()}");
                    }
                    else
                    {
                        log.DebugFunc(() => $"No WPF implementations found for plugin {GetType()}");
                    }
                    // Set before the type check, so a companion of the wrong type leaves WPF null
                    // for this instance's lifetime.
                    _wpfLoaded = true;
                    if (result != null)
                    {
                        if (result is IStuffPluginWpf casted)
                        {
                            _wpf = casted;
                            _wpf.Initialize(UIStateInstance);
                        }
                        else
                        {
                            log.DebugFunc(() => $"Wrong WPF implementations found for plugin {GetType()}: {result.GetType()} but expected implementatino of {typeof(IStuffPluginWpf)}");
                        }
                    }
                }
                return _wpf;
            }
        }

        public bool IsWpf()
        {
            // Comparing with true turns a missing companion into false.
            return true == WPF?.IsWpf();
        }

        public void Error(string msg, Exception ex)
        {
            WPF?.Error(msg, ex);
        }
    }
}
