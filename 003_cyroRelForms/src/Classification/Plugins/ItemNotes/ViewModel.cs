/*
 * Classification plugin, exported through MEF, that wraps the item-notes property tab view model
 * and shows it for items other than documents. Initialize must run first: it creates the inner
 * view model and re-raises its IsDirty changes as this plugin's own. Only the view control is
 * supplied; edit, create, config and icon requests return null. Saving hands the element to the
 * inner view model's SAVE command.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.Classification.PropertyTabs.ItemNotes;
using Nornenia.Unify.Common;
using Prism.Events;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.Classification.Plugins.ItemNotes
{
	[Export(typeof(IClassification))]
	[ExportMetadata("Name", "ItemNotes")]
	[ExportMetadata("Description", "Plugin that will show the ItemNotes as a Classification Plugin (only for Folders).")]
	public class ViewModel : IClassification
	{
		private Controls.Classification.PropertyTabs.ItemNotes.ViewModel vm;
		#region IClassification

		public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
		{
			vm = new ();
			vm.Initialize(provider, UIStateInstance, EventAggregator, PropertyTabHost.DocumentProperties);
			// Only IsDirty is relayed; any other property change of the inner view model is not
			// seen by the host.
			vm.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == "IsDirty") OnPropertyChanged("IsDirty");
			};
		}

		public object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			return getControl(elementFormat, null, hierarchyItem, null);
		}
		public object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			return null;
		}
		public object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			return null;
		}

		public HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
		{
			if (hierarchyItem is HierarchyElement parentHierarchyElement && parentHierarchyElement.ItemUri != null && parentHierarchyElement.ItemUri.StartsWith("nornenia-item://"))
			{
				vm.ExecuteCommand("SAVE", parentHierarchyElement);
			}
			return hierarchyItem;
		}

		private object getControl(ElementFormat elementFormat, HierarchyElement parentHierarchyElement, HierarchyItem hierarchyItem, object obj)
		{
			// Documents get no control; any other item, including null, goes to the inner view
			// model with no parent element and no extra object.
			if (hierarchyItem is HierarchyDocument)
			{
				return null;
			}
			else
			{
				return vm.GetViewControl(elementFormat, parentHierarchyElement, hierarchyItem, obj);
			}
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

		public void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
		#endregion
	}
}
