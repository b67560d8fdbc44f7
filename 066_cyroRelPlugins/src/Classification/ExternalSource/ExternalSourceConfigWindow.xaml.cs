/*
 * Hosts the external-source plugin's settings in a WPF window, holding one Config object and
 * exposing it to the plugin host as a string dictionary in both directions.
 */
using cyroRel.API.Plugins;
using System.Collections.Generic;
using System.Windows;

namespace cyroRel.Plugins.Classification.ExternalSource
{
    /// <summary>
    /// Interaction logic for ExternalSourceConfigWindow.xaml
    /// </summary>
    public partial class ExternalSourceConfigWindow : Window, IPluginConfigWindow
    {
        private Config _configData;

        public ExternalSourceConfigWindow()
        {
            InitializeComponent();
        }

        public Config ConfigData
        {
            get => _configData;
            set => _configData = value;
        }

        public Dictionary<string, string> PluginConfig
        {
            // Reading expects ConfigData to be set already; the setter replaces it with a new
            // Config built from the dictionary.
            get => ConfigData.ConvertToPluginConfig();
            set => ConfigData = new Config(value);
        }
    }
}
