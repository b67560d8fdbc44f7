/*
 * Classification plugin, exported through MEF, whose one effect is to refuse the creation of
 * documents. It keeps no state, and every other call returns null or hands back its input.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Prism.Events;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.Classification.Plugins.NoDocs
{
	[Export(typeof(IClassification))]
	[ExportMetadata("Name", "NoDocs")]
	[ExportMetadata("Description", "Plugin that will forbid the user to archive Documents.")]
	public class ViewModel : IClassification
	{
		#region IClassification

		public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
		{
		}

		public object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			return null;
		}
		public object GetEditAttributesControl(ElementFormat ElementFormat, HierarchyItem HierarchyItem)
		{
			return null;
		}
		public object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat ElementFormat, HierarchyItem HierarchyItem)
		{
			// For a document it shows a failure message and returns false instead of a control;
			// for any other item it returns null.
			if (HierarchyItem is HierarchyDocument)
			{
				CommonService.MessageBoxHelper.ShowFailure(Localization.Failure_NoDocsAllowed);
				return false;
			}
			return null;
		}

		public HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
		{
			// The item is returned unchanged, so saving through this plugin alters nothing.
			return hierarchyItem;
		}

		public object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
		{
			return null;
		}

		public string IconPathForFormat(ElementFormat elementFormat, string ItemUri)
		{
			return null;
		}

		public string IconOverlayPathForFormat(ElementFormat elementFormat, string ItemUri)
		{
			return null;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
	}
}
