/*
 * Dialog for editing the license plate settings. Setting PluginConfig wraps the dictionary in a
 * new Config held as ConfigData. Reading PluginConfig converts ConfigData back into a fresh
 * dictionary. The save and cancel commands set DialogResult to true or false and close the window.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Plugins.Classification.LicensePlate
{
    /// <summary>
    ///     Interaction logic for ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow : Window, IPluginConfigWindow
    {
        public ConfigWindow()
        {
            InitializeComponent();            
        }

        Config currentConfig;

        public Config ConfigData
        {
            get { return currentConfig; }
            set { currentConfig = value; }
        }

        public Dictionary<string, string> PluginConfig
        {
            // Throws if read before PluginConfig or ConfigData was set, because currentConfig
            // starts null.
            get { return ConfigData.ConvertToPluginConfig(); }
            set
            {
                ConfigData = new Config(value);
            }
        }
        /// <summary>
        /// Each read builds a new command object.
        /// </summary>
        public ICommand btnSaveConfig
        {
            get { return new DelegateCommand(() => { DialogResult = true; Close(); }, () => true); }
        }

        public ICommand btnCancelConfig
        {
            get { return new DelegateCommand(() => { DialogResult = false; Close(); }); }
        }
    }
}
