/*
 * Declares a classification plugin that takes a hierarchy provider, a UI state service and a Prism
 * event aggregator, hands back controls for viewing, editing, creating and configuring, and saves
 * a hierarchy item's classification.
 */
using System.ComponentModel;
using Nornenia.Unify.Common;
using Prism.Events;

namespace cyroRel.API.Plugins
{
	public interface IClassification : INotifyPropertyChanged
	{

		void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator eventAggregator);

		/// <summary>
		/// Controls are returned as object, so the interface carries no UI framework type.
		/// </summary>
		object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem);
		object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem);
		object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem);
		HierarchyItem SaveClassification(HierarchyItem hierarchyItem);
		object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo);
		[System.Obsolete("Not used anymore")]
		string IconPathForFormat(ElementFormat ElementFormat, string ItemUri);
		[System.Obsolete("Not used anymore")]
		string IconOverlayPathForFormat(ElementFormat ElementFormat, string ItemUri);
		}
}
