using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace cyroRel.Plugins.Classification.SaveClassificationTest
{
	/// <summary>
	/// Plugin configuration data class
	/// </summary>
	public class Config : INotifyPropertyChanged
	{
		#region config members and property implementation
		private bool _showMessage;
		/// <summary>
		/// Show a messagebox to the user.
		/// </summary>
		public bool ShowMessage
		{
			get { return _showMessage; }
			set { SetProperty(ref _showMessage, value); }
		}

		private bool _logMessage;
		/// <summary>
		/// Log a message into the cyroRel14 logs.
		/// </summary>
		public bool LogMessage
		{
			get { return _logMessage; }
			set { SetProperty(ref _logMessage, value); }
		}

		private string _label;
		/// <summary>
		/// Add an optional label to the messagebox. (audit UI vs. Classification5 UI)
		/// </summary>
		public string Label
		{
			get { return _label; }
			set { SetProperty(ref _label, value); }
		}

		private bool _notifyBeforeSaveClassification;
		/// <summary>
		/// Notify on method call "BeforeSaveClassification()"
		/// </summary>
		public bool NotifyBeforeSaveClassification
		{
			get { return _notifyBeforeSaveClassification; }
			set { SetProperty(ref _notifyBeforeSaveClassification, value); }
		}

		private bool _notifySaveClassification;
		/// <summary>
		/// Notify on method call "SaveClassification()"
		/// </summary>
		public bool NotifySaveClassification
		{
			get { return _notifySaveClassification; }
			set { SetProperty(ref _notifySaveClassification, value); }
		}

		private bool _notifyAfterSaveClassification;
		/// <summary>
		/// Notify on method call "AfterSaveClassification()"
		/// </summary>
		public bool NotifyAfterSaveClassification
		{
			get { return _notifyAfterSaveClassification; }
			set { SetProperty(ref _notifyAfterSaveClassification, value); }
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged on every set, even when the value does not change.
		/// </summary>
		private void SetProperty<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
		{
			field = value;
			// Provide the name of the property of this class, not anyone else.
			// https://learn.microsoft.com/en-us/dotnet/csharp/language-reference/attributes/caller-information
			// https://stackoverflow.com/a/12019079/1084057
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion


		#region constructors
		/// <summary>
		/// The default constructor of the class. It initializes the
		/// <see cref="Config"/> class with default values.
		/// </summary>
		public Config()
		{
			_showMessage = true;
			_logMessage = true;
			_label = "";
			_notifyBeforeSaveClassification = _notifySaveClassification = _notifyAfterSaveClassification = true;
		}

		/// <summary>
		/// Custom constructor that gets the plugin's configuration from unify.
		/// If a value does not exist within the provided Dictionary it is 
		/// initialized with default values.
		/// </summary>
		/// <param name="pluginConfig"> Configuration dictionary </param>
		public Config(Dictionary<string, string> pluginConfig)
		{
			// Defaults are set first so that keys missing from the dictionary keep them. A null
			// dictionary gives the same result as the default constructor.
			_showMessage = true;
			_logMessage = true;
			_label = "";
			_notifyBeforeSaveClassification = _notifySaveClassification = _notifyAfterSaveClassification = true;

			if (pluginConfig != null)
			{
				// These values go through the setters, but no handler can be attached yet, so no
				// one receives a PropertyChanged.
				ShowMessage = parseBool(pluginConfig, nameof(ShowMessage), ShowMessage);
				LogMessage  = parseBool(pluginConfig, nameof(LogMessage), LogMessage);
				if (pluginConfig.ContainsKey(nameof(Label)))
				{
					// A key with a null value gives an empty label, which matches the null that
					// ConvertToPluginConfig writes for a blank label.
					Label = pluginConfig[nameof(Label)]?.Trim() ?? "";
				}
				NotifyBeforeSaveClassification = parseBool(pluginConfig, nameof(NotifyBeforeSaveClassification), NotifyBeforeSaveClassification);
				NotifySaveClassification = parseBool(pluginConfig, nameof(NotifySaveClassification), NotifySaveClassification);
				NotifyAfterSaveClassification = parseBool(pluginConfig, nameof(NotifyAfterSaveClassification), NotifyAfterSaveClassification);
			}
		}

		/// <summary>
		/// Reads one flag. A missing key keeps currentValue, and an unparsable value gives true.
		/// For example, "False" gives false, "no" gives true, and an absent key keeps the default
		/// true.
		/// </summary>
		private bool parseBool(Dictionary<string, string> pluginConfig, string key, bool currentValue)
		{
			if (pluginConfig.ContainsKey(key))
			{
				// bool.TryParse ignores case and surrounding whitespace, so the "True"/"False"
				// written by ConvertToPluginConfig reads back unchanged.
				if (bool.TryParse(pluginConfig[key], out var result))
				{
					return result;
				}
				else
				{
					return true;
				}
			}
			else
			{
				return currentValue;
			}
		}
		#endregion


		#region configuration converter

		/// <summary>
		/// Flags are stored as "True"/"False". A blank label is stored as null and any other label
		/// is trimmed, so "  Audit " becomes "Audit".
		/// </summary>
		internal Dictionary<string, string> ConvertToPluginConfig()
		{
			return new Dictionary<string, string> {
				{nameof(ShowMessage), ShowMessage.ToString()},
				{nameof(LogMessage), LogMessage.ToString()},
				{nameof(Label), string.IsNullOrWhiteSpace(Label) ? null : Label.Trim()},
				{nameof(NotifyBeforeSaveClassification), NotifyBeforeSaveClassification.ToString()},
				{nameof(NotifySaveClassification), NotifySaveClassification.ToString()},
				{nameof(NotifyAfterSaveClassification), NotifyAfterSaveClassification.ToString()},
			};
		}

		#endregion
	}
}
