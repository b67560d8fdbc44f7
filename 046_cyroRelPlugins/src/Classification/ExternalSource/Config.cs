/*
 * Holds the settings for an external-source classification step: a layout, SQL connection string,
 * table, key and text column names, an ID field name and a folder-name flag. Config is built from
 * a string dictionary of plugin settings, with defaults for absent entries, and
 * ConvertToPluginConfig writes each property back under its own name. ConfigViewModel exposes one
 * Config with save and cancel commands for a bound view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.Properties;

namespace cyroRel.Plugins.Classification.ExternalSource
{
    /// <summary>
    /// Holds the Config by reference, so edits made through bindings change that instance directly;
    /// the get-only property is set only in the constructors.
    /// </summary>
    public class ConfigViewModel : INotifyPropertyChanged
    {
        public Config Config { get; }

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }


        // Design Time constructor sample data
        [Obsolete("Design Time Contructor", true)]
        public ConfigViewModel()
        {
            // Obsolete with the error flag makes any compiled call to this constructor fail, so
            // this sample data is seen only by design tools that create the object by reflection.
            Config = new Config(new Dictionary<string, string>())
            {
                Layout = "my Layout",
                SqlConnectionString = "connection string",
                SqlTableName = "sql table name",
                SqlKeyColumn = "sql key column",
                SqlTextColumn = "sql text column",
                IdFieldName = "id field name",
                SetFolderName = true,
            };
        }

        /// <summary>
        /// A null config throws ArgumentNullException; the two commands are stored as given and may
        /// be null.
        /// </summary>
        public ConfigViewModel(Config config, ICommand saveCommand, ICommand cancelCommand)
        {
            Config = config ?? throw new ArgumentNullException(nameof(config));
            SaveCommand = saveCommand;
            CancelCommand = cancelCommand;
        }

        private void NotifyPropertyChanges(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }


    [Serializable]
    public class Config
    {
        public string Layout { get; set; }
        public string SqlConnectionString { get; set; }
        public string SqlTableName { get; set; }
        public string SqlKeyColumn { get; set; }
        public string SqlTextColumn { get; set; }
        public string IdFieldName { get; set; }
        public bool SetFolderName { get; set; }

        /// <summary>
        /// These are the defaults used when no settings exist: empty strings, "Kommentar" as the ID
        /// field name and SetFolderName off.
        /// </summary>
        public Config()
        {
            Layout = string.Empty;
            SqlConnectionString = string.Empty;
            SqlTableName = string.Empty;
            SqlKeyColumn = string.Empty;
            SqlTextColumn = string.Empty;
            IdFieldName = "Kommentar";
            SetFolderName = false;
        }

        /// <summary>
        /// Chaining to the parameterless constructor first means a null dictionary leaves every
        /// default in place; otherwise each property is read under its own name with the same
        /// default as fallback.
        /// </summary>
        public Config(Dictionary<string, string> pluginConfig) : this()
        {
            if (pluginConfig != null)
            {
                Layout = pluginConfig.GetValue(nameof(Layout), string.Empty);
                SqlConnectionString = pluginConfig.GetValue(nameof(SqlConnectionString), string.Empty);
                SqlTableName = pluginConfig.GetValue(nameof(SqlTableName), string.Empty);
                SqlKeyColumn = pluginConfig.GetValue(nameof(SqlKeyColumn), string.Empty);
                SqlTextColumn = pluginConfig.GetValue(nameof(SqlTextColumn), string.Empty);
                IdFieldName = pluginConfig.GetValue(nameof(IdFieldName), "Kommentar");
                SetFolderName = pluginConfig.GetValue(nameof(SetFolderName), false);
            }
        }

        /// <summary>
        /// Keys are the property names, matching what the dictionary constructor reads;
        /// SetFolderName is stored as bool.ToString text, "True" or "False".
        /// </summary>
        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>()
            {
                { nameof(Layout), Layout },
                { nameof(SqlConnectionString), SqlConnectionString },
                { nameof(SqlTableName), SqlTableName },
                { nameof(SqlKeyColumn), SqlKeyColumn },
                { nameof(SqlTextColumn), SqlTextColumn },
                { nameof(IdFieldName), IdFieldName },
                { nameof(SetFolderName), SetFolderName.ToString() },
            };
        }
    }
}
