/*
 * Supplies the WPF side of the DocTemplates classification plugin, which offers only a
 * configuration window and no view control. GetConfigWindow fills in a default plugin config when
 * none exists, then builds a TemplateConfigWindow that edits that config.
 */
using System.Windows;
using System.Windows.Controls;
using cyroRel.API.Plugins;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.PluginsCommon;
using cyroRel.Plugins.CommandAction.DocTemplates;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    [ExportClassificationWpf(typeof(cyroRel.Plugins.CommandAction.DocTemplates.ViewModel), null, null)]
    public class DocTemplatesViewModel : ClassificationWpfBase
    {
        private TemplateConfigWindow cfgWindow;

        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // No element gets a view from this plugin.
            return null;
        }

        public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            if (pluginInfo.PluginConfig == null)
            {                
                // Writing back into pluginInfo means the caller's object keeps the default config,
                // not just this window.
                pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
            }

            // Each call replaces the window kept in cfgWindow, so only the latest one is
            // referenced.
            cfgWindow = new TemplateConfigWindow(Provider);
            // The window serves as its own binding source, so bindings read its PluginConfig
            // property.
            cfgWindow.DataContext = cfgWindow;
            cfgWindow.PluginConfig = pluginInfo.PluginConfig;

            return cfgWindow;
        }
    }
}
