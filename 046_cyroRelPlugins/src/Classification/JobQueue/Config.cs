/*
 * Holds the settings of the job-queue classification plugin and converts them to and from the
 * string dictionary kept as plugin configuration. The parameterless constructor sets empty texts,
 * -1 ids, no retention and kept versions. The dictionary constructor runs it first and then
 * replaces every property with the dictionary entry or a fallback. ConvertToPluginConfig writes
 * each property back as a string under the key names the dictionary constructor reads.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Job;
using System;
using System.Collections.Generic;
using cyroRel.Plugins.Helpers;

namespace cyroRel.Plugins.Classification.JobQueue
{
    [Serializable]
    public class Config
    {
        public string ConfirmationText { get; set; }
        public string StatusText_AddJob { get; set; }
        public string StatusText_Queued { get; set; }
        public string StatusText_InProgress { get; set; }
        public string StatusText_Finished { get; set; }
        public string StatusText_FinishedWithErrors { get; set; }
        public int RequiredGroupId { get; set; }
        public string JobType { get; set; }
        public int RetentionTimeMonths { get; set; }
        public int StorageSchemeId { get; set; }
        public bool KeepVersions { get; set; }
        public string DeleteNamedSubFolders { get; set; }

        public Config()
        {
            ConfirmationText = string.Empty;
            StatusText_AddJob = string.Empty;
            StatusText_Queued = string.Empty;
            StatusText_InProgress = string.Empty;
            StatusText_Finished = string.Empty;
            StatusText_FinishedWithErrors = string.Empty;
            // -1 matches the fallback the dictionary constructor uses for RequiredGroupId, so both
            // constructors agree when the key is absent.
            RequiredGroupId = -1;
            // The job type is kept as the enum member's name, not its number, so it travels
            // through the string dictionary unchanged.
            JobType = JobTypes.Package.ToString();
            RetentionTimeMonths = 0;
            StorageSchemeId = -1;
            KeepVersions = true;
            DeleteNamedSubFolders = string.Empty;
        }

        public Config(Dictionary<string, string> pluginConfig)
            : this()
        {
            // A null dictionary keeps the parameterless defaults, including empty status texts
            // rather than the wording fallbacks below.
            if (pluginConfig != null)
            {
                // Each key has its own fallback, so a dictionary with some keys missing still
                // yields a complete Config.
                ConfirmationText = pluginConfig.GetValue("ConfirmationText", "Are you sure?");
                StatusText_AddJob = pluginConfig.GetValue("StatusText_AddJob", "Start Job");
                StatusText_Queued = pluginConfig.GetValue("StatusText_Queued", "Queued");
                StatusText_InProgress = pluginConfig.GetValue("StatusText_InProgress", "In progress since: {0}");
                StatusText_Finished = pluginConfig.GetValue("StatusText_Finished", "Finished on {0}: {1}");
                StatusText_FinishedWithErrors = pluginConfig.GetValue("StatusText_FinishedWithErrors", "Finished with errors on {0}: {1}");
                RequiredGroupId = pluginConfig.GetValue("RequiredGroupId", -1);
                JobType = pluginConfig.GetValue("JobType", JobTypes.Package.ToString());
                RetentionTimeMonths = pluginConfig.GetValue("RetentionTimeMonths", 0);
                StorageSchemeId = pluginConfig.GetValue("StorageSchemeId", -1);
                KeepVersions = pluginConfig.GetValue("KeepVersions", true);
                DeleteNamedSubFolders = pluginConfig.GetValue("DeleteNamedSubFolders", string.Empty);
            }
        }

        /// <summary>
        /// Numbers and the bool are written with ToString(), so for example KeepVersions true
        /// becomes "True" and StorageSchemeId -1 becomes "-1". Text values go in as they are, and
        /// the parameterless defaults are empty strings.
        /// </summary>
        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>()
            {
                { "ConfirmationText", ConfirmationText },
                { "StatusText_AddJob", StatusText_AddJob },
                { "StatusText_Queued", StatusText_Queued },
                { "StatusText_InProgress", StatusText_InProgress },
                { "StatusText_Finished", StatusText_Finished },
                { "StatusText_FinishedWithErrors", StatusText_FinishedWithErrors },
                { "RequiredGroupId", RequiredGroupId.ToString() },
                { "JobType", JobType },
                { "RetentionTimeMonths", RetentionTimeMonths.ToString() },
                { "StorageSchemeId", StorageSchemeId.ToString() },
                { "KeepVersions", KeepVersions.ToString() },
                { "DeleteNamedSubFolders", DeleteNamedSubFolders }
            };
        }
    }
}
