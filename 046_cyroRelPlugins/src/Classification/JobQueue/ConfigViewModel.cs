/*
 * Holds what a job-queue settings view binds to: the configuration, the save and cancel commands,
 * and the id-to-name choice lists for groups and storage schemes. The parameterless constructor is
 * marked obsolete with error set to true, so any call to it fails to compile, and it only fills in
 * sample values. The other constructor rejects a null config but accepts null commands and lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace cyroRel.Plugins.Classification.JobQueue
{
	public class ConfigViewModel : INotifyPropertyChanged
	{
		//Design Time Contructor
		[Obsolete("Design Time Contructor", true)]
		public ConfigViewModel()
		{
			Config = new Config(new Dictionary<string, string>() { }) { RequiredGroupId = 42, RetentionTimeMonths = 4300, KeepVersions = true, StorageSchemeId = 44, DeleteNamedSubFolders = "Folder1 Folder2" };
			AvailableGroups = new List<KeyValuePair<int, string>>() { new KeyValuePair<int, string>(42,"group42") };
			AvailableStorageSchemes = new List<KeyValuePair<int, string>>() { new KeyValuePair<int, string>(44, "sheme44") };
		}

		public ConfigViewModel(Config config, ICommand saveCommand, ICommand cancelCommand, List<KeyValuePair<int, string>> availableGroups, List<KeyValuePair<int, string>> availableStorageSchemes)
		{
			Config = config ?? throw new ArgumentNullException(nameof(config));
			SaveCommand = saveCommand;
			CancelCommand = cancelCommand;
			AvailableGroups = availableGroups;
			AvailableStorageSchemes = availableStorageSchemes;
		}

		public Config Config { get; }
		public ICommand SaveCommand { get; }
		public ICommand CancelCommand { get; }
		public List<KeyValuePair<int, string>> AvailableGroups { get; }
		public List<KeyValuePair<int, string>> AvailableStorageSchemes { get; }
		private void NotifyPropertyChanges(string propertyName)
		{
			// The null check makes raising the event with no subscribers a no-op.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
