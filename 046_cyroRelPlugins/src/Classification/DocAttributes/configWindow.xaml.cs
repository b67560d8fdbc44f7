/*
 * Dialog window that edits a plugin Config, in particular its list of document archive attributes.
 * Assigning PluginConfig builds a Config from the dictionary, and the ConfigData setter turns its
 * attributes into a bindable collection of DocArchiveAttributeVisual rows that the add and remove
 * commands edit. The save command copies the rows back into ConfigData before closing with a true
 * DialogResult, and after that PluginConfig yields the serialized dictionary. Each row reads
 * AvailableProperties through a delegate, so that property can be filled before or after the
 * configuration is assigned.
 */
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace cyroRel.Plugins.Classification.DocAttributes
{
    /// <summary>
    /// Interaction logic for configWindow.xaml
    /// </summary>
    public partial class ConfigWindow : Window, IPluginConfigWindow, INotifyPropertyChanged
    {
        public ConfigWindow()
        {
            InitializeComponent();
        }

        private Config currentConfig;
        public Config ConfigData
        {
            get { return currentConfig; }
            set
            {
                // The value must not be null, because its DocArchiveAttributes is read right away.
                currentConfig = value;

                // When the config has no attribute list, the current collection is kept; this is
                // the empty one created with the window unless a collection was set earlier.
                if (currentConfig.DocArchiveAttributes != null)
                {
                    DocArchiveAttributes = DocArchiveAttributeVisual.ToVisual(
                        () => { return AvailableProperties; },
                        ConfigData.DocArchiveAttributes);
                }
            }
        }
        
        public Dictionary<string, string> PluginConfig
        {
            get { return ConfigData.ConvertToPluginConfig(); }
            set { ConfigData = new Config(value); }
        }

        public ICommand btnSaveConfig
        {
            get { return new DelegateCommand(() => 
                            {
                                // Rows are copied into ConfigData only here, so when the dialog is
                                // cancelled, edits to the rows never reach the config.
                                ConfigData.DocArchiveAttributes = DocArchiveAttributeVisual.ToBase(DocArchiveAttributes);
                                // Setting DialogResult requires that the window was opened with
                                // ShowDialog.
                                DialogResult = true;
                                Close();
                            }, 
                            () => { return true; }
                            ); }
        }

        public ICommand btnCancelConfig
        {
            get { return new DelegateCommand(() => { DialogResult = false; Close(); }); }
        }

        public ICommand Button_AddAttribute
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // The new row gets a fresh Guid, which the remove command later matches on.
                    DocArchiveAttributes.Add(new DocArchiveAttributeVisual(()=> { return AvailableProperties; }));
                    OnPropertyChanged("DocArchiveAttributes");
                });
            }
        }
        public ICommand Button_RemoveAttribute
        {
            get
            {
                return new DelegateCommand<object>((id) =>
                {
                    // Guid.Equals(object) is true only for a boxed Guid of the same value, so the
                    // command parameter must be the row's ID as a Guid. A string form of the ID
                    // matches nothing, and the command then does nothing.
                    var del = DocArchiveAttributes.FirstOrDefault(m => m.ID.Equals(id));
                    if (del != null)
                    {
                        DocArchiveAttributes.Remove(del);
                        OnPropertyChanged("DocArchiveAttributes");
                    }
                });
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public Dictionary<string, string> AvailableProperties { get; set; }
        public Dictionary<string, string> AvailableDocAttributes { get; set; }

        private ObservableCollection<DocArchiveAttributeVisual> _docArchiveAttributes = new ObservableCollection<DocArchiveAttributeVisual>();
        public ObservableCollection<DocArchiveAttributeVisual> DocArchiveAttributes
        {
            get { return _docArchiveAttributes; }
            set 
            {
                _docArchiveAttributes = value;
                OnPropertyChanged("DocArchiveAttributes");
            }
        }
    }
}
