/*
 * Dialog for editing the reminders settings. Assigning PluginConfig builds a new Config from the
 * dictionary and stores it as ConfigData. Reading PluginConfig converts ConfigData back into a new
 * dictionary. Save and cancel set DialogResult and close the window.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace cyroRel.Plugins.Classification.Reminders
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
            set
            {
                currentConfig = value;
            }
        }

        public Dictionary<string, string> PluginConfig
        {
            // Requires ConfigData to be set first; otherwise currentConfig is null and this
            // throws.
            get { return ConfigData.ConvertToPluginConfig(); }
            set
            {
                ConfigData = new Config(value);
            }
        }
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
