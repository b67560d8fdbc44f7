using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Serilog;
using Nornenia.Unify.Common;
using cyroRel.Utils;
using cyroRel.API;
using cyroRel.API.Plugins;

namespace cyroRel.Plugins.Classification.SaveClassificationTest
{
	/// <summary>
	/// Test plugin
	/// </summary>
	[ExportClassification("SaveClassificationTestPlugin2", "Plugin for testing the Save-Classification calls (2)")]
	public class Plugin2 : Plugin1
	{
	}

	/// <summary>
	/// Test plugin
	/// </summary>
	[ExportClassification("SaveClassificationTestPlugin1", "Plugin for testing the Save-Classification calls (1)")]
	public class Plugin1 : ClassificationExAsyncBase
	{
		/// <summary>
		/// Holds the format from the most recent control request. The save hooks read their config
		/// through it, so they use the format last passed to GetViewControl,
		/// GetEditAttributesControl or GetCreateNewControl.
		/// </summary>
		private ElementFormat _elementFormat;
		/// <summary>
		/// Id of the format that the cached config was read from.
		/// </summary>
		private int? _currentElementFormatId;
		private Config _currentConfig;

		/// <summary>
		/// Plugin configuration
		/// </summary>
		public Config CurrentConfig
		{
			// Read and parse the plugin config from current element format only when it changes
			get
			{
				// The config is re-read only when the format Id changes, so edits to the same
				// format's config are not seen until then. Before any control request both Ids are
				// null, so nothing is parsed.
				if (_elementFormat?.Id != _currentElementFormatId)
				{
					var pluginInfo = _elementFormat?.GetPluginInfo(this);
					_currentConfig = new Config(pluginInfo?.PluginConfig);
					_currentElementFormatId = _elementFormat?.Id;
				}
				// Reached when no format has been seen yet; the defaults then show and log every
				// call.
				if (_currentConfig == null)
				{
					_currentConfig = new Config();
				}
				return _currentConfig;
			}
		}

		private static readonly ILogger _log = Log.ForContext<Plugin1>();

		/// <summary>
		/// Notifies that <see cref="HierarchyItem"/> will be saved.
		/// </summary>
		/// <param name="hierarchyItem">Item to save.</param>
		public override async Task<T> BeforeSaveClassification<T>(T hierarchyItem, ItemOperation operation)
		{
			// MessageBox.Show is modal, so the save waits here until the user clicks OK.
			if (CurrentConfig.NotifyBeforeSaveClassification)
			{
				var message = FormatMessage("BeforeSaveClassification (IClassificationEx)", operation, hierarchyItem);
				if (CurrentConfig.ShowMessage)
				{
					MessageBox.Show(message, "SaveClassificationTest.Plugin", MessageBoxButton.OK, MessageBoxImage.Information);
				}
				if (CurrentConfig.LogMessage)
				{
					_log.Information(message);
				}
			}
			return hierarchyItem;
		}

		/// <summary>
		/// Notifies that <see cref="HierarchyItem"/> will be saved.
		/// </summary>
		/// <param name="hierarchyItem">Item to save.</param>
		public HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
		{
			if (CurrentConfig.NotifySaveClassification)
			{
				// This hook has no operation, so its message carries no "with operation" line.
				var message = FormatMessage("SaveClassification (IClassification)", null, hierarchyItem);
				if (CurrentConfig.ShowMessage)
				{
					MessageBox.Show(message, "SaveClassificationTest.Plugin", MessageBoxButton.OK, MessageBoxImage.Information);
				}
				if (CurrentConfig.LogMessage)
				{
					_log.Information(message);
				}
			}
			return hierarchyItem;
		}

		/// <summary>
		/// Notifies that <see cref="HierarchyItem"/> has been saved.
		/// </summary>
		/// <param name="hierarchyItem">Just saved item.</param>
		public override async Task AfterSaveClassification<T>(T hierarchyItem, ItemOperation operation)
		{
			if (CurrentConfig.NotifyAfterSaveClassification)
			{
				var message = FormatMessage("AfterSaveClassification (IClassificationEx)", operation, hierarchyItem);
				if (CurrentConfig.ShowMessage)
				{
					MessageBox.Show(message, "SaveClassificationTest.Plugin", MessageBoxButton.OK, MessageBoxImage.Information);
				}
				if (CurrentConfig.LogMessage)
				{
					_log.Information(message);
				}
			}
		}

		/// <summary>
		/// Builds a multi-line message. With the label "Audit", the first line reads "Audit
		/// SaveClassification (IClassification)". It is followed by the operation, the item type, a
		/// blank line, the WebDavName and each extra field that has a value.
		/// </summary>
		private string FormatMessage(string method, ItemOperation? operation, HierarchyItem hierarchyItem)
		{
			string label = CurrentConfig.Label?.Trim();
			var result = new System.Collections.Generic.List<string>
			{
				(!string.IsNullOrEmpty(label)) ? $"{label} {method}" : method ?? "",
				(operation != null) ? $" with operation: {operation}" : null
			};
			if (hierarchyItem == null)
			{
				result.Add($" ItemType: {((object)null).FormatValue()}");
			}
			else if (hierarchyItem is HierarchyDocument hierarchyDocument)
			{
				result.Add(" ItemType: Document");
				result.Add("");
				result.Add($" WebDavName: {hierarchyItem.WebDavName.FormatValue()}");
				foreach (var field in hierarchyDocument.ExtraFields)
				{
					// Fields whose value is null are left out.
					var value = field.Value?.GetValue();
					if (value != null)
					{
						result.Add($" {field.Key}: {value.FormatValue()}");
					}
				}
			}
			else if (hierarchyItem is HierarchyElement hierarchyElement)
			{
				result.Add(" ItemType: Element");
				result.Add("");
				result.Add($" WebDavName: {hierarchyItem.WebDavName.FormatValue()}");
				foreach (var field in hierarchyElement.ExtraFields)
				{
					var value = field.Value?.GetValue();
					if (value != null)
					{
						result.Add($" {field.Key}: {value.FormatValue()}");
					}
				}
			}
			else
			{
				// Any other item type gets only its runtime type and its WebDavName.
				result.Add($" ItemType: Unknown type {hierarchyItem.GetType()}");
				result.Add("");
				result.Add($" WebDavName: {hierarchyItem.WebDavName.FormatValue()}");
			}
			return result.JoinNotNull(Environment.NewLine);
		}

		/// <summary>
		/// Editor dialog for plugin's configuration.
		/// </summary>
		/// <param name="elementFormat"></param>
		/// <param name="pluginInfo">The plugin info of this plugin.</param>
		/// <returns></returns>
		public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
		{
			var window = new ConfigWindow();
			// The window is its own DataContext so that its XAML can bind to btnSaveConfig,
			// btnCancelConfig and ConfigData.
			window.DataContext = window;

			// Writes the defaults into pluginInfo itself, not only into the window.
			if (pluginInfo.PluginConfig == null)
			{
				// initialize with default values
				pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
			}

			window.PluginConfig = pluginInfo.PluginConfig;

			return window;
		}

		/// <summary>
		/// This method is invoked AFTER APM initializes a Control for the {ViewTab} or {Toolbar} UI location, designed by your Client Solution. This is where you may choose to add event handlers or modify values on the Control to alter the look and behavior of the Control.
		/// </summary>
		/// <param name="elementFormat"></param>
		/// <param name="hierarchyItem">Selected item.</param>
		/// <returns>A User Control.</returns>
		public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			return GetControl(elementFormat);
		}

		/// <summary>
		/// This method is invoked before APM shows an edit dialog box for {Metadata} or {Annotation} UI location, designed by your Client Solution.
		/// </summary>
		/// <param name="elementFormat"></param>
		/// <param name="hierarchyItem">Selected item.</param>
		/// <returns>A User Control.</returns>
		public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			return GetControl(elementFormat);
		}

		/// <summary>
		/// Show content in assistant control after user clicks a link.
		/// </summary>
		/// <param name="parentHierarchyElement">Parent element under which new element or document will be added.</param>
		/// <param name="elementFormat">Element format of the new element</param>
		/// <param name="hierarchyItem">If hierarchy element is new, this param should by track item with attributes.</param>
		/// <returns></returns>
		public override object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			// Creating a new item shows no control but still records the format for the save
			// hooks.
			return NotImplemented(elementFormat);
		}

		private object GetControl(ElementFormat elementFormat)
		{
			// Records the format so that later save hooks read this format's config.
			_elementFormat = elementFormat;

			string label = CurrentConfig.Label?.Trim();
			var ctrl = new Label
			{
				Content = string.IsNullOrEmpty(label) ? "The SaveClassificationTest.Plugin was loaded!" : $"The SaveClassificationTest.Plugin '{label}' was loaded!",
				BorderBrush = new SolidColorBrush(Colors.Red),
				BorderThickness = new Thickness(2),
				Padding = new Thickness(3),
				Margin = new Thickness(10, 0, 15, 0),
				HorizontalAlignment = HorizontalAlignment.Right
			};
			return ctrl;
		}

		private string NotImplemented(ElementFormat elementFormat)
		{
			_elementFormat = elementFormat;

			return null;
		}
	}
}
