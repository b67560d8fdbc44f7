/*
 * Runs the save-classification test plugin's configuration dialog. ConfigData raises
 * PropertyChanged when it is replaced, so bindings on the window see the new Config after
 * PluginConfig is assigned; the plugin uses the window as its own DataContext.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using cyroRel.Common.WPF;
using cyroRel.API.Plugins;

namespace cyroRel.Plugins.Classification.SaveClassificationTest
{
	public partial class ConfigWindow : Window, IPluginConfigWindow, INotifyPropertyChanged
	{
		private Config currentConfig;

		public event PropertyChangedEventHandler PropertyChanged;

		public ConfigWindow()
		{
			InitializeComponent();
		}

		public Config ConfigData
		{
			get { return currentConfig; }
			set
			{
				currentConfig = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ConfigData)));
			}
		}

		public Dictionary<string, string> PluginConfig
		{
			get
			{
				// Booleans come back through ToString as "True" or "False", and a blank label
				// comes back as null.
				return ConfigData.ConvertToPluginConfig();
			}
			set
			{
				// Unparsable boolean values become true, and missing keys keep their defaults of
				// true or an empty label.
				ConfigData = new Config(value);
			}
		}

		public ICommand btnSaveConfig
		{
			get
			{
				return new DelegateCommand(() =>
					{
						DialogResult = true; // Write config in unify to file
						Close();
					}
				);
			}
		}

		public ICommand btnCancelConfig
		{
			get
			{
				return new DelegateCommand(() =>
					{
						DialogResult = false; // Discard changes
						Close();
					}
				);
			}
		}
	}
}
