/*
 * Bindable settings model with five boolean options and a text label, each of which raises
 * PropertyChanged when set. A Config is created either with defaults, where every flag is true and
 * the label is empty, or from a string dictionary that overrides only the keys it contains.
 * ConvertToPluginConfig writes the same six keys back out, so a dictionary can round-trip through
 * the two.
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
        private string? _label;

        private bool _notifyBeforeSaveClassification;
        private bool _notifySaveClassification;
        private bool _notifyAfterSaveClassification;

        public event PropertyChangedEventHandler? PropertyChanged;

        public bool ShowMessage
        {
            get => _showMessage;
            set => SetProperty(ref _showMessage, value);
        }
        public bool LogMessage
        {
            get => _logMessage;
            set => SetProperty(ref _logMessage, value);
        }
        public string? Label
        {
            get => _label;
            set => SetProperty(ref _label, value);
        }

        public bool NotifyBeforeSaveClassification
        {
            get => _notifyBeforeSaveClassification;
            set => SetProperty(ref _notifyBeforeSaveClassification, value);
        }
        public bool NotifySaveClassification
        {
            get => _notifySaveClassification;
            set => SetProperty(ref _notifySaveClassification, value);
        }
        public bool NotifyAfterSaveClassification
        {
            get => _notifyAfterSaveClassification;
            set => SetProperty(ref _notifyAfterSaveClassification, value);
        }

        /// <summary>
        /// Assigns the value and raises PropertyChanged every time, even when the value has not
        /// changed. CallerMemberName supplies the calling property's name, so each setter reports
        /// its own property.
        /// </summary>
        private void SetProperty<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public Config()
        {
            _showMessage = true; _logMessage = true; _label = "";

            _notifyBeforeSaveClassification = _notifySaveClassification = _notifyAfterSaveClassification = true;
        }
        /// <summary>
        /// Starts from the same defaults as the parameterless constructor and then overrides each
        /// setting whose key is present. A null dictionary leaves every setting at its default.
        /// </summary>
        public Config(Dictionary<string, string>? pluginConfig)
        {
            _showMessage = true; _logMessage = true; _label = "";

            _notifyBeforeSaveClassification = _notifySaveClassification = _notifyAfterSaveClassification = true;

            if (pluginConfig != null)
            {
                ShowMessage = parseBool(pluginConfig, nameof(ShowMessage), ShowMessage);
                LogMessage = parseBool(pluginConfig, nameof(LogMessage), LogMessage);
                // Label is read only when its key exists. A null stored value becomes an empty
                // string, and any other value is trimmed, so "  A1 " becomes "A1".
                if (pluginConfig.ContainsKey(nameof(Label)))
                {
                    Label = pluginConfig[nameof(Label)]?.Trim() ?? "";
                }

                NotifyBeforeSaveClassification = parseBool(pluginConfig, nameof(NotifyBeforeSaveClassification), NotifyBeforeSaveClassification);
                NotifySaveClassification = parseBool(pluginConfig, nameof(NotifySaveClassification), NotifySaveClassification);
                NotifyAfterSaveClassification = parseBool(pluginConfig, nameof(NotifyAfterSaveClassification), NotifyAfterSaveClassification);
            }
        }

        /// <summary>
        /// Returns the parsed value when the key exists and parses. Returns true when the key
        /// exists but cannot be parsed, so "yes" gives true. Returns currentValue when the key is
        /// absent. bool.TryParse accepts "True" or "false" in any letter case.
        /// </summary>
        private bool parseBool(Dictionary<string, string>? pluginConfig, string key, bool currentValue)
        {
            if (pluginConfig!.ContainsKey(key))
            {
                if (bool.TryParse(pluginConfig[key], out bool result))
                {
                    return result;
                }
                return true;
            }
            return currentValue;
        }

        /// <summary>
        /// bool.ToString produces "True" or "False", which parseBool reads back. A blank Label is
        /// stored as a null value, and the dictionary constructor turns that back into an empty
        /// string.
        /// </summary>
        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>
            {
                { nameof(ShowMessage), ShowMessage.ToString() },
                { nameof(LogMessage), LogMessage.ToString() },
                { nameof(Label), string.IsNullOrWhiteSpace(Label) ? null! : Label.Trim() },
                { nameof(NotifyBeforeSaveClassification), NotifyBeforeSaveClassification.ToString() },
                { nameof(NotifySaveClassification), NotifySaveClassification.ToString() },
                { nameof(NotifyAfterSaveClassification), NotifyAfterSaveClassification.ToString() }
            };
        }
    }
}
