/*
 * Registers the Banner classification plugin and passes both its view control and its
 * configuration window to a UI part that is loaded on first use; if no UI part is available, both
 * methods return null.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using log4net;
using Nornenia.Unify.Common;
using Helpers = cyroRel.Plugins.Helpers;

namespace cyroRel.Plugins.Classification.Banner
{
    [ExportClassification("Banner", "Plugin that shows one image stretched as a banner.")]
    public class ViewModel : ClassificationBase
    {
        internal static readonly ILog log = LogManager.GetLogger("cyroRel.Plugins.Classification.Banner.ViewModel");
        private IClassificationWpf _wpf;
        private bool _wpfLoaded;

        private IClassificationWpf WPF => this.LoadWpf(ref this._wpf, ref this._wpfLoaded, log);

        #region General Methods
        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return WPF?.GetViewControl(elementFormat, hierarchyItem);
        }

        public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            return WPF?.GetConfigWindow(elementFormat, pluginInfo);
        }
        #endregion
    }
}
