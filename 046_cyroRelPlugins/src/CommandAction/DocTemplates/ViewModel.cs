using Serilog;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    /// <summary>
    /// Offers only a config window for DocTemplates. It shows no control in the element view.
    /// </summary>
    [ExportClassification("DocTemplates", "Plugin to allow configuration of DocTemplates per Format.")]
    public class ViewModel : ClassificationBase
    {
        internal static readonly ILogger log = Log.ForContext<ViewModel>();

        private IClassificationWpf _wpf;    //The WPF component for this classification plugin. 
        private bool _wpfLoaded;             //True if LoadWpf has been called. Don't call LoadWPF repeatedly if it fails.

        private IClassificationWpf WPF => this.LoadWpf(ref _wpf, ref _wpfLoaded, log);

        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return null;
        }

        public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            // Null when no WPF part could be loaded, so the format then has no config window.
            return WPF?.GetConfigWindow(elementFormat, pluginInfo);
        }
    }
}
