/*
 * Classification plugin named PropertyTabs that contributes no view, edit or create controls and
 * returns items unchanged on save. Its only work is offering a configuration window.
 * GetConfigWindow seeds a missing plugin config, then opens a ConfigWindow loaded from that
 * pluginInfo dictionary; the window's PluginConfig property yields the edited result.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Prism.Events;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs
{
	[Export(typeof(IClassification))]
	[ExportMetadata("Name", "PropertyTabs")]
	[ExportMetadata("Description", "Plugin to allow configuration of PropertyTabs per Format.")]
	public class ViewModel : IClassification
	{
		#region Data
		/// <summary>
		/// Holds the most recently opened window; each GetConfigWindow call replaces it.
		/// </summary>
		private ConfigWindow cfgWindow;
		#endregion

		#region Interface
		public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
		{
			// No need to implement anything here.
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
			return null;
		}

		public HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
		{
			return hierarchyItem;
		}

		public object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
		{
			if (pluginInfo.PluginConfig == null)
			{
				// An empty Config converts to one TabNames entry holding an empty string, so the
				// window always receives a dictionary.
				pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
			}
			cfgWindow = new ConfigWindow();
			// The window is its own DataContext, so its bindings resolve against its TabNames list
			// and its save and cancel commands.
			cfgWindow.DataContext = cfgWindow;
			cfgWindow.PluginConfig = pluginInfo.PluginConfig;
			return cfgWindow;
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
