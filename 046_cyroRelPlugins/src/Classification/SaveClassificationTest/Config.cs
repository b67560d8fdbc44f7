/*
 * Holds the settings of the save-classification test plugins: whether to show and log messages, an
 * optional label, and one switch for each of the three save notifications. Every property setter
 * raises PropertyChanged, so bound controls in the config window update. The dictionary
 * constructor starts from the same defaults as the parameterless one and overwrites a value only
 * for keys that are present. ConvertToPluginConfig writes the values in a form that the dictionary
 * constructor reads back.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace cyroRel.Plugins.Classification.SaveClassificationTest
{
    public class Config : INotifyPropertyChanged
    {
        private bool _showMessage;
        private bool _logMessage;
        private string _label;

        private bool _notifyBeforeSaveClassification;
        private bool _notifySaveClassification;
        private bool _notifyAfterSaveClassification;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool ShowMessage
        {
            get { return _showMessage; }
            set { SetProperty(ref _showMessage, value); }
        }
        public bool LogMessage
        {
            get { return _logMessage; }
            set { SetProperty(ref _logMessage, value); }
        }

        public string Label
        {
            get { return _label; }
            set { SetProperty(ref _label, value); }
        }

        public bool NotifyBeforeSaveClassification
        {
            get { return _notifyBeforeSaveClassification; }
            set { SetProperty(ref _notifyBeforeSaveClassification, value); }
        }
        public bool NotifySaveClassification
        {
            get { return _notifySaveClassification; }
            set { SetProperty(ref _notifySaveClassification, value); }
        }
        public bool NotifyAfterSaveClassification
        {
            get { return _notifyAfterSaveClassification; }
            set { SetProperty(ref _notifyAfterSaveClassification, value); }
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged; CallerMemberName
        /// supplies the calling property's name.
        /// </summary>
        private void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public Config()
        {
            _showMessage = true;
            _logMessage = true;
            _label = "";
            // All three notification switches default to true, so a fresh Config reports every
            // save call, shows it and logs it.
            _notifyBeforeSaveClassification = _notifySaveClassification = _notifyAfterSaveClassification = true;
        }

        public Config(Dictionary<string, string> pluginConfig)
        {
            // Repeats the parameterless defaults so that keys missing from the dictionary keep
            // them.
            _showMessage = true;
            _logMessage = true;
            _label = "";
            _notifyBeforeSaveClassification = _notifySaveClassification = _notifyAfterSaveClassification = true;

            if (pluginConfig != null)
            {
                // Goes through the property setters; nothing can be subscribed to PropertyChanged
                // yet during construction.
                ShowMessage = parseBool(pluginConfig, "ShowMessage", ShowMessage);
                LogMessage = parseBool(pluginConfig, "LogMessage", LogMessage);
                // A present but null label becomes empty; otherwise whitespace is trimmed, so "
                // Test " becomes "Test".
                if (pluginConfig.ContainsKey("Label")) { Label = pluginConfig["Label"]?.Trim() ?? ""; }
                NotifyBeforeSaveClassification = parseBool(pluginConfig, "NotifyBeforeSaveClassification", NotifyBeforeSaveClassification);
                NotifySaveClassification = parseBool(pluginConfig, "NotifySaveClassification", NotifySaveClassification);
                NotifyAfterSaveClassification = parseBool(pluginConfig, "NotifyAfterSaveClassification", NotifyAfterSaveClassification);
            }
        }

        /// <summary>
        /// Returns the parsed value when the key is present and parses. Returns true when the key
        /// is present but unparseable, such as "yes" or null. Returns currentValue when the key is
        /// absent. bool.TryParse accepts "True" or "false" in any case.
        /// </summary>
        private bool parseBool(Dictionary<string, string> pluginConfig, string key, bool currentValue)
        {
            if (pluginConfig.ContainsKey(key))
            {
                bool result;
                if (bool.TryParse(pluginConfig[key], out result)) { return result; }
                return true; // true is default
            }
            else
            {
                return currentValue;
            }
        }

        /// <summary>
        /// Booleans become "True" or "False", which parseBool reads back. A null or whitespace-only
        /// label is stored as null, which the constructor turns into an empty label.
        /// </summary>
        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>()
            {
                { "ShowMessage", ShowMessage.ToString() },
                { "LogMessage", LogMessage.ToString() },
                { "Label", string.IsNullOrWhiteSpace(Label) ? null : Label.Trim() },
                { "NotifyBeforeSaveClassification", NotifyBeforeSaveClassification.ToString() },
                { "NotifySaveClassification", NotifySaveClassification.ToString() },
                { "NotifyAfterSaveClassification", NotifyAfterSaveClassification.ToString() }
            };
        }
    }
}
