/*
 * Dialog for editing the save-classification test settings. Setting PluginConfig builds a new
 * Config, and the ConfigData setter then raises PropertyChanged, so bindings that go through
 * ConfigData switch to the new instance. Reading PluginConfig converts the current ConfigData back
 * into a dictionary. Save and cancel set DialogResult and close the window.
 */
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Plugins.Classification.SaveClassificationTest
{
    /// <summary>
    ///     Interaction logic for ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow : Window, IPluginConfigWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ConfigWindow()
        {
            InitializeComponent();
        }

        Config currentConfig;

        public Config ConfigData
        {
            get { return currentConfig; }
            set
            {
                currentConfig = value;
                // Without this notification, bindings made before PluginConfig is assigned would
                // stay on the old, null ConfigData.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ConfigData)));
            }
        }

        public Dictionary<string, string> PluginConfig
        {
            // ConfigData must be set first; otherwise this throws.
            get { return ConfigData.ConvertToPluginConfig(); }
            set
            {
                ConfigData = new Config(value);
            }
        }
        public ICommand btnSaveConfig
        {
            get { return new DelegateCommand(() => { DialogResult = true; Close(); }); }
        }

        public ICommand btnCancelConfig
        {
            get { return new DelegateCommand(() => { DialogResult = false; Close(); }); }
        }
    }
}
