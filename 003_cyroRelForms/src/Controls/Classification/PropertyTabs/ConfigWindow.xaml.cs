/*
 * Lets the user pick which property tab plugins are enabled. Setting PluginConfig or ConfigData
 * builds TabNames with one checkable item per registered property tab plugin, ticked when its name
 * is already in the config. Saving writes the ticked names back into the same Config, and reading
 * PluginConfig converts that Config back to a dictionary, so a config must be assigned before the
 * window is shown.
 */
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs
{
	/// <summary>
	/// Interaction logic for ConfigWindow.xaml
	/// </summary>
	public partial class ConfigWindow : Window, IPluginConfigWindow
	{
		/// <summary>
		/// Null until a config is assigned, and the save command dereferences it.
		/// </summary>
		private Config currentConfig;

		public ConfigWindow()
		{
			InitializeComponent();
		}

		public Config ConfigData
		{
			get => currentConfig;
			set
			{
				currentConfig = value;

				// Rebuilt on every assignment, so earlier tick states are discarded.
				TabNames = new System.Collections.ObjectModel.ObservableCollection<CheckedListItem<IPropertyTabMetadata>>();

				foreach (var tp in MainViewModel.pluginManager.propertyTabPlugins.Plugins)
				{
					// Names compare exactly and case-sensitively. A null TabNames, as when the config
					// was built from a null dictionary, leaves every tab unchecked.
					bool isChecked = currentConfig.TabNames != null && currentConfig.TabNames.Contains(tp.Metadata.Name);

					TabNames.Add(new CheckedListItem<IPropertyTabMetadata>(tp.Metadata, isChecked));
				}
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<CheckedListItem<IPropertyTabMetadata>> TabNames { get; set; }

		public Dictionary<string, string> PluginConfig
		{
			get
			{
				return this.ConfigData.ConvertToPluginConfig();
			}
			set
			{
				ConfigData = new Config(value);
			}
		}

		public ICommand btnSaveConfig => new DelegateCommand(() =>
		{
			// Names follow plugin registration order. Names in the old config with no registered
			// plugin are dropped.
			currentConfig.TabNames = this.TabNames.Where(i => i.IsChecked).Select(i => i.Item.Name).ToArray();
			DialogResult = true;
			this.Close();
		}, () => true);

		public ICommand btnCancelConfig => new DelegateCommand(() =>
		{
			// currentConfig is left unchanged on cancel.
			DialogResult = false;
			this.Close();
		});
	}
}
