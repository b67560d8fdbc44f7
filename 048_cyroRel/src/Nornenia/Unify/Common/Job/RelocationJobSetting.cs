namespace Nornenia.Unify.Common.Job
{
    /// <summary>
    /// The settings of a relocation job (JobTypes.RelocationJob). The JobQueue view models fill them from the JobQueue
    /// plug-in config (RetentionTimeMonths int, StorageSchemeId int, KeepVersions bool) and queue them with
    /// SerializationHelper.WriteSettingsXML (XmlSerializer form: RelocationJobSetting with one element per member), as
    /// the server reads its job settings back as XML.
    /// </summary>
    public class RelocationJobSetting
    {
        /// <summary>Months a document stays unpublished before it qualifies for deletion (plug-in config RetentionTimeMonths).</summary>
        public int RetentionTimeMonths { get; set; }

        /// <summary>Target storage scheme (plug-in config StorageSchemeId; -1 there = not set).</summary>
        public int StorageSchemeId { get; set; }

        /// <summary>Keep the document versions when relocating (plug-in config KeepVersions).</summary>
        public bool KeepVersions { get; set; }
    }
}
