/*
 * Declares the WPF side of the extra-attributes view model. It is bound to a base ViewModel,
 * initialized with a provider, UI state and event aggregator, and builds config windows and view
 * controls.
 */
using cyroRel.API;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using cyroRel.Utils;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;

#pragma warning disable IDE0060 // Remove unused parameter
namespace cyroRel.Plugins.Classification.ExtraAttributes
{
	public interface IViewModelWPF
	{
		void SetBase(ViewModel value);
		void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, Prism.Events.IEventAggregator EventAggregator);
		object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo);
        /// <summary>
        /// mode may be a combination of ModelModes flags.
        /// </summary>
        object CreateViewControl(Nornenia.Unify.Common.ElementFormat elementFormat, HierarchyItem hierarchyItem, ModelModes mode);
        void ExtractCurrentData();
	}
}
#pragma warning restore IDE0060 // Remove unused parameter
