/*
 * Backs a modal WPF dialog for editing a DocArchiveAttributes plugin configuration, with the
 * window itself raising INotifyPropertyChanged for its bindings. Configuration arrives through
 * PluginConfig or ConfigData, and its attribute list is turned into an observable collection of
 * visual rows that the add and remove commands edit in place. Only the save command copies the
 * rows back into ConfigData before closing with DialogResult true; cancel leaves ConfigData's list
 * untouched. Rows read AvailableProperties through a delegate, so that dictionary is looked up
 * when a row asks for it rather than when the rows are built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Plugins.WPF.WpfHelpers;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace cyroRel.Plugins.WPF.Classification.DocAttributes
{
    /// <summary>
    /// Interaction logic for ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow : Window, IPluginConfigWindow, INotifyPropertyChanged
    {
        public ConfigWindow()
        {
            InitializeComponent();
        }

        #region Handling data

        private cyroRel.Plugins.Classification.DocAttributes.Config currentConfig;

        public cyroRel.Plugins.Classification.DocAttributes.Config ConfigData
        {
            get { return currentConfig; }
            set
            {
                currentConfig = value;
                // Replaces the row collection only when the new configuration has an attribute
                // list; with a null list the previous rows stay as they were.
                if (currentConfig.DocArchiveAttributes != null)
                {
                    // The lambda returns whatever AvailableProperties holds at the moment it is
                    // invoked, not its value at this assignment.
                    DocArchiveAttributes = DocArchiveAttributeVisual.ToVisual(() => AvailableProperties, ConfigData.DocArchiveAttributes);
                }
            }
        }

        /// <summary>
        /// The getter serializes ConfigData back to a string dictionary; the setter builds a new
        /// Config from one and routes it through ConfigData so the rows are rebuilt.
        /// </summary>
        public Dictionary<string, string> PluginConfig { get => ConfigData.ConvertToPluginConfig(); set => ConfigData = new cyroRel.Plugins.Classification.DocAttributes.Config(value); }

        public ICommand btnSaveConfig
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Rows are converted back only here, so edits made in the dialog reach
                    // ConfigData solely on save.
                    ConfigData.DocArchiveAttributes = DocArchiveAttributeVisual.ToBase(DocArchiveAttributes);
                    this.DialogResult = true;
                    this.Close();
                }, () => true);
            }
        }

        public ICommand btnCancelConfig
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    this.DialogResult = false;
                    this.Close();
                });
            }
        }

        public ICommand Button_AddAttribute
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DocArchiveAttributes.Add(new DocArchiveAttributeVisual(() =>
                    {
                        return AvailableProperties;
                    }));
                    // The name is passed explicitly because inside this lambda CallerMemberName
                    // would supply the command property's name instead.
                    OnPropertyChanged("DocArchiveAttributes");
                });
            }
        }

        public ICommand Button_RemoveAttribute
        {
            get
            {
                return new DelegateCommand<object>(id =>
                {
                    // Compares the command parameter against each row's ID with Equals; only the
                    // first match is removed, and an unknown id changes nothing.
                    DocArchiveAttributeVisual attributeToRemove = DocArchiveAttributes.FirstOrDefault(m => m.ID.Equals(id));

                    if (attributeToRemove != null)
                    {
                        DocArchiveAttributes.Remove(attributeToRemove);
                        OnPropertyChanged("DocArchiveAttributes");
                    }
                });
            }
        }

        public Dictionary<string, string> AvailableProperties
        {
            get; set;
        }

        public Dictionary<string, string> AvailableDocAttributes
        {
            get; set;
        }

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

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
