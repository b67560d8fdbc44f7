/*
 * Plugin settings window that exposes its configuration both as a Config object and as a string
 * dictionary, converting between the two on each access to PluginConfig.
 */
using cyroRel.API.Plugins;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace cyroRel.Plugins.Classification.JobQueue
{
	[SuppressMessage("ReSharper", "ArrangeObjectCreationWhenTypeEvident")]
	[SuppressMessage("ReSharper", "Reviewed")]
	public partial class ConfigWindow : IPluginConfigWindow
	{
		private Config _configData;

		public ConfigWindow()
		{
			InitializeComponent();
		}

		public Config ConfigData
		{
			get
			{
				return _configData;
			}
			set
			{
				_configData = value;
			}
		}

		public Dictionary<string, string> PluginConfig
		{
			// Reads through ConfigData, so ConfigData or the setter below must have assigned a
			// Config first.
			get { return ConfigData.ConvertToPluginConfig(); }
			set { ConfigData = new Config(value); }
		}
	}
}
