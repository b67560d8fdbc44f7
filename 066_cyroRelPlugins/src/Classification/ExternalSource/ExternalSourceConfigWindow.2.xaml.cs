/*
 * Code-behind for a WPF plugin configuration window that holds its settings as a Config object and
 * also offers them as a string dictionary, converting between the two forms on each access.
 */
using System.Collections.Generic;
using System.Windows;
using cyroRel.API.Plugins;

namespace cyroRel.Plugins.Classification.ExternalSource
{
    /// <summary>
    /// Interaction logic for ExternalSourceConfigWindow.xaml
    /// </summary>
    public partial class ExternalSourceConfigWindow : Window, IPluginConfigWindow
    {
        private Config _configData;

        #region IPluginConfigWindow Members

        public Config ConfigData
        {
            get { return _configData; }
            set { _configData = value; }
        }

        public Dictionary<string, string> PluginConfig
        {
            // Built anew from ConfigData on every read, so ConfigData must be set before this is
            // read.
            get	{ return ConfigData.ConvertToPluginConfig(); }
            // Replaces the whole Config rather than merging, so any earlier ConfigData is
            // discarded.
            set { ConfigData = new Config(value); }
        }

        #endregion

        public ExternalSourceConfigWindow()
        {
            InitializeComponent();
        }

    }
}
