/*
 * Exposes a job-queue classification Config as a binding source, together with save and cancel
 * commands and two lists of id/name pairs for groups and storage schemes. The runtime constructor
 * rejects a null config and stores the other arguments as given. Every property is get-only, so
 * bindings edit members of the Config object itself rather than replacing it. A parameterless
 * constructor fills sample values for the designer, and its Obsolete error flag makes any compiled
 * call to it fail.
 */
using cyroRel.Plugins.Classification.JobQueue;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace cyroRel.Plugins.WPF.Classification.JobQueue
{
    public class JobQueueConfigViewModel : INotifyPropertyChanged
    {
        // Parameterless constructor needed for Designer data
        [Obsolete("Design Time Contructor", true)]
        public JobQueueConfigViewModel()
        {
            // Sample values for the designer view only. The Config is built from an empty
            // dictionary, and the commands stay null.
            Config = new Plugins.Classification.JobQueue.Config(new System.Collections.Generic.Dictionary<string, string>())
            {
                RequiredGroupId = 42,
                RetentionTimeMonths = 4300,
                KeepVersions = true,
                StorageSchemeId = 44,
                DeleteNamedSubFolders = "Folder1 Folder2",
            };
            // The sample ids match RequiredGroupId and StorageSchemeId above, so selectors bound
            // to those ids find an entry.
            AvailableGroups = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(42, "group42") };
            AvailableStorageSchemes = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(44, "sheme44") };
        }

        public JobQueueConfigViewModel(Plugins.Classification.JobQueue.Config config, ICommand saveCommand, ICommand cancelCommand, List<KeyValuePair<int, string>> availableGroups, List<KeyValuePair<int, string>> availableStorageSchemes)
        {
            // Only config is null-checked; the commands and lists may be null.
            Config = config ?? throw new ArgumentNullException(nameof(config));
            SaveCommand = saveCommand;
            CancelCommand = cancelCommand;
            AvailableGroups = availableGroups;
            AvailableStorageSchemes = availableStorageSchemes;
        }

        public Plugins.Classification.JobQueue.Config Config { get; }
        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }

        public List<KeyValuePair<int, string>> AvailableGroups { get; }
        public List<KeyValuePair<int, string>> AvailableStorageSchemes { get; }

        private void NotifyPropertyChanges(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
