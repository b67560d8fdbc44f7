/*
 * Holds a plugin Config for an editing form, together with save and cancel commands supplied by
 * the caller, and raises PropertyChanged so bindings can react to a named property. Config and
 * both commands are set only in a constructor and are read-only afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Input;
using System.Xml.Serialization;

namespace cyroRel.Plugins.Classification.ExternalSource
{
    public class ConfigViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Конфигурационный файл плагина
        /// </summary>
        public Config Config { get; }
        /// <summary>
        /// Комманда, которая должна вызываться после сохранения данных плагина
        /// </summary>
        public ICommand SaveCommand { get; }
        /// <summary>
        /// Комманда, которая должна вызываться при отмене редактирования и закрытии окна формы
        /// </summary>
        public ICommand CancelCommand { get; }

        #region Конструкторы (2)

        /// <summary>
        /// Конструктор дизайнтайма
        /// </summary>
        [Obsolete("Design Time Contructor", true)]
        public ConfigViewModel()
        {
            // The Obsolete attribute is marked as an error, so compiled code cannot call this
            // constructor; it fills a Config built from an empty dictionary with sample values for
            // design time.
            Config = new Config(new Dictionary<string, string>())
            {
                Layout = "my Layout",
                SqlConnectionString = "connection string",
                SqlTableName = "sql table name",
                SqlKeyColumn = "sql key column",
                SqlTextColumn = "sql text column",
                IdFieldName = "id field name",
                SetFolderName = true
            };
        }

        public ConfigViewModel(Config config, ICommand saveCommand, ICommand cancelCommand)
        {
            // A null config is rejected here, so Config is never null afterwards; the commands are
            // not checked and may be null.
            Config = config ?? throw new ArgumentNullException(nameof(config));
            SaveCommand = saveCommand;
            CancelCommand = cancelCommand;
        }

        #endregion

        private void NotifyPropertyChanges(string propertyName)
        {
            // The null-conditional call skips raising the event when no handler is subscribed.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
