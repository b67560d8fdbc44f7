/*
 * Settings dialog that exposes a Config as ConfigData for binding and raises PropertyChanged
 * whenever ConfigData is replaced. Assigning PluginConfig replaces ConfigData with a Config built
 * from the dictionary, which also raises the event. Reading PluginConfig serializes the current
 * Config and requires ConfigData to be set. Save and cancel close the window with DialogResult
 * true or false.
 */
using cyroRel.API.Plugins;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Plugins.Classification.SaveClassificationTest
{
    /// <summary>
    /// Interaction logic for ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow : Window, IPluginConfigWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        private Config? currentConfig;
        public ConfigWindow()
        {
            InitializeComponent();
        }

        public Config? ConfigData
        {
            get => currentConfig;
            set
            {
                currentConfig = value;
                // Bindings on ConfigData refresh to the new object only because this event is
                // raised.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ConfigData)));
            }
        }
        public Dictionary<string, string> PluginConfig { get => ConfigData!.ConvertToPluginConfig(); set => ConfigData = new Config(value); }

        public ICommand btnSaveConfig => new Common.WPF.DelegateCommand(() =>
        {
            DialogResult = true;
            Close();
        });
        public ICommand btnCancelConfig => new Common.WPF.DelegateCommand(() =>
        {
            DialogResult = false;
            Close();
        });

    }
}
