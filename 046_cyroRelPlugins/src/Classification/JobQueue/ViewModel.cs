/*
 * Classification plugin whose view and edit controls are both the same job-queue button, produced
 * by a lazily loaded WPF component and shown only for hierarchy elements. Other hierarchy items,
 * or a missing WPF component, give null. Its config window is opened only after a plugin config is
 * guaranteed to exist.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using Serilog;
using cyroRel.Plugins.Helpers;

namespace cyroRel.Plugins.Classification.JobQueue
{
    [ExportClassification("JobQueue", "Plugin that shows a button to manage a JobQueue")]
    public class ViewModel : ClassificationBase
    {
        private static readonly ILogger log = Log.ForContext<ViewModel>();
        private IJobQueueUI _wpf;    //The WPF component for this classification plugin. 
        private bool _wpfLoaded;             //True if LoadWpf has been called. Don't call LoadWPF repeatedly if it fails.

        /// <summary>
        /// LoadWpf gets both fields by reference so the loaded component and the loaded flag
        /// persist between calls; the result can be null, hence the null-conditional calls below.
        /// </summary>
        private IJobQueueUI WPF => this.LoadWpf(ref _wpf, ref _wpfLoaded, log);

        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            //Do not return a WPF control for a DataModel.
            if (hierarchyItem is HierarchyElement)
            {
                return WPF?.CreateButton(elementFormat, hierarchyItem);
            }
            return null;
        }

        public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // Same rule as the view control: only elements get the button.
            if (hierarchyItem is HierarchyElement)
            {
                return WPF?.CreateButton(elementFormat, hierarchyItem);
            }
            return null;
        }

        public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            // A format without stored settings gets the parameterless defaults, which have empty
            // status texts, so the config window always receives a dictionary.
            if (pluginInfo.PluginConfig == null)
            {
                pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
            }
            return WPF?.GetConfigWindow(elementFormat, pluginInfo);
        }
    }
}
