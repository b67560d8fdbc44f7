/*
 * Configuration window for the banner plugin. PluginConfig converts between the plugin's key/value
 * settings and a Config object. Save and cancel differ only in the dialog result they set before
 * closing.
 */
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using System.Collections.Generic;
using System.Windows.Input;

namespace cyroRel.Plugins.Classification.Banner
{
    public partial class ConfigWindow : IPluginConfigWindow
    {
        private Config currentConfig;

        public ConfigWindow()
        {
            InitializeComponent();
        }

        public Config ConfigData
        {
            get { return currentConfig; }
            set { currentConfig = value; }
        }

        /// <summary>
        /// Setting it replaces ConfigData with a new Config parsed from the settings; reading it
        /// converts the current ConfigData back.
        /// </summary>
        public Dictionary<string, string> PluginConfig
        {
            get { return ConfigData.ConvertToPluginConfig(); }
            set { ConfigData = new Config(value); }
        }

        public ICommand btnSaveConfig
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DialogResult = true;
                    Close();
                },
                () =>
                {
                    return true;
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
                    DialogResult = false;
                    Close();
                }
                );
            }
        }
    }
}
