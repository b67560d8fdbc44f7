/*
 * Lets a user edit a plugin's list of document archive attributes in a dialog. A dictionary passed
 * to PluginConfig becomes a Config, and the Config's attribute list is turned into an observable
 * collection of visual items that the window binds to. The Add and Remove commands change that
 * collection. Only the Save command writes the items back into the Config before the dialog closes
 * with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Classification.DocAttributes;

namespace cyroRel.Plugins.WPF.Classification.DocAttributes
{
    public partial class ConfigWindow : Window, IPluginConfigWindow, System.ComponentModel.INotifyPropertyChanged
    {
        #region Расширенные атрибуты
        /// <summary>
        /// Holds the Config behind ConfigData. The attribute list is converted out of it when a
        /// Config is assigned, and back into it only on save.
        /// </summary>
        private Config currentConfig;
        private ObservableCollection<DocArchiveAttributeVisual> _docArchiveAttributes = new ObservableCollection<DocArchiveAttributeVisual>();

        public ConfigWindow()
        {
            InitializeComponent();
        }

        public Config ConfigData
        {
            get => currentConfig;
            set
            {
                currentConfig = value;

                if (currentConfig.DocArchiveAttributes != null)
                {
                    // The lambda reads AvailableProperties each time an item calls it, so
                    // properties assigned after ConfigData still reach the items. When the Config
                    // has no attribute list, the previous collection is kept.
                    DocArchiveAttributes = DocArchiveAttributeVisual.ToVisual(() => AvailableProperties, ConfigData.DocArchiveAttributes);
                }
            }
        }

        /// <summary>
        /// Setting replaces the whole Config and rebuilds the item collection. Getting converts the
        /// current Config, which holds the edits only after Save has run.
        /// </summary>
        public Dictionary<string, string> PluginConfig
        {
            get => ConfigData.ConvertToPluginConfig();
            set => ConfigData = new Config(value);
        }

        //Сохранить введенные данные
        public ICommand btnSaveConfig =>
            new DelegateCommand(() =>
            {
                // Converts the edited items back before closing, so a later read of PluginConfig
                // includes them.
                ConfigData.DocArchiveAttributes = DocArchiveAttributeVisual.ToBase(DocArchiveAttributes);
                DialogResult = true;
                Close();
            },
            () => true);

        public ICommand btnCancelConfig =>
            new DelegateCommand(() =>
            {
                DialogResult = false;
                Close();
            });

        /// <summary>
        /// Each read of these command properties creates a new command object.
        /// </summary>
        public ICommand Button_AddAttribute =>
            new DelegateCommand(() =>
            {
                DocArchiveAttributes.Add(new DocArchiveAttributeVisual(() => AvailableProperties));
                OnPropertyChanged(nameof(DocArchiveAttributes));
            });

        public ICommand Button_RemoveAttribute =>
            new DelegateCommand<object>(id =>
            {
                // Removes the first item whose ID equals the command parameter. An ID with no
                // match leaves the list unchanged.
                var m = DocArchiveAttributes.FirstOrDefault(m => m.ID.Equals(id));
                if (m != null)
                {
                    DocArchiveAttributes.Remove(m);
                    OnPropertyChanged(nameof(DocArchiveAttributes));
                }
            });

        public Dictionary<string, string> AvailableProperties { get; set; }
        public Dictionary<string, string> AvailableDocAttributes { get; set; }

        public ObservableCollection<DocArchiveAttributeVisual> DocArchiveAttributes
        {
            get => _docArchiveAttributes;
            set
            {
                // When the whole collection is replaced, bindings only pick up the new instance
                // through this notification.
                _docArchiveAttributes = value;
                OnPropertyChanged(nameof(DocArchiveAttributes));
            }
        }
        #endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
