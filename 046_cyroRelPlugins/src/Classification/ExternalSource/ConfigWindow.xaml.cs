/*
 * Code-behind for the plugin configuration window. The host reads and writes settings as a string
 * dictionary through PluginConfig, which converts to and from the Config object kept in
 * _configData.
 */
namespace cyroRel.Plugins.Classification.ExternalSource
{
	using cyroRel.API.Plugins;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for ConfigWindow.xaml
	/// </summary>
	public partial class ConfigWindow : Window, IPluginConfigWindow
	{
		#region Constants

		#endregion

		#region Fields

		private Config _configData;

		#endregion

		#region Constructors

		public ConfigWindow()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		public Config ConfigData
		{
			get
			{ return _configData; }
			set
			{ _configData = value; }
		}

		/// <summary>
		/// Setting this builds a new Config from the dictionary. Getting it converts ConfigData
		/// back to a dictionary, so ConfigData must be set first.
		/// </summary>
		public Dictionary<string, string> PluginConfig
		{
			get
			{ return ConfigData.ConvertToPluginConfig(); }
			set
			{ ConfigData = new Config(value); }
		}

		#endregion
	}
}
