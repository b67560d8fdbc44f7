/*
 * Dialog through which the host reads and replaces the plugin's settings as a string dictionary.
 * Assigning PluginConfig builds a new Config, and reading it converts ConfigData back, so one of
 * the two must be assigned before PluginConfig is read. Save and cancel set DialogResult to true
 * or false and close the window.
 */
using cyroRel.API.Plugins;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Plugins.Classification.LicensePlate
{
    /// <summary>
    /// Interaction logic for ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow : Window, IPluginConfigWindow
    {
        private Config? currentConfig;

        public ConfigWindow()
        {
            InitializeComponent();
        }

        public Config? ConfigData { get => currentConfig; set => currentConfig = value; }
        public Dictionary<string, string> PluginConfig { get => ConfigData!.ConvertToPluginConfig(); set => ConfigData = new Config(value); }

        public ICommand btnSaveConfig => new Common.WPF.DelegateCommand(() =>
        {
            DialogResult = true;
            Close();
        }, () => true);
        public ICommand btnCancelConfig => new Common.WPF.DelegateCommand(() =>
        {
            DialogResult = false;
            Close();
        });
    }
}
