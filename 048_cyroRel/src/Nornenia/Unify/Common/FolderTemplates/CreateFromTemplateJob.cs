using System.Runtime.Serialization;
using cyroRel.Plugins.CommandAction.FolderTemplates;

namespace Nornenia.Unify.Common.FolderTemplates
{
    /// <summary>The server job that creates a folder tree from a folder template.</summary>
    public static class CreateFromTemplateJob
    {
        [DataContract]
        public class Settings
        {
            [DataMember] public HierarchyElementRecursive Folder { get; set; }
            [DataMember] public string FolderName { get; set; }
            [DataMember] public int CreatorId { get; set; }
            [DataMember] public bool IncludeAttributes { get; set; } = true;
            [DataMember] public bool SkipRootFolder { get; set; }
            [DataMember] public bool SkipSecurity { get; set; }

            public Settings() { }

            public Settings(HierarchyElementRecursive folder, string folderName, int creatorId,
                bool includeAttributes = true, bool skipRootFolder = false, bool skipSecurity = false)
            {
                Folder = folder;
                FolderName = folderName;
                CreatorId = creatorId;
                IncludeAttributes = includeAttributes;
                SkipRootFolder = skipRootFolder;
                SkipSecurity = skipSecurity;
            }

            /// <summary>The job payload: UTF-8 JSON, as DeleteRequestFromSearchJob.Settings.ToBytes writes its settings.</summary>
            public byte[] ToBytes()
            {
                var data = SerializationHelper.ToJSON(this);
                return data != null ? System.Text.Encoding.UTF8.GetBytes(data) : null;
            }
        }

        /// <summary>The job message when the job has ended (cyroRelJob.JobMsg): the new folder's item URI, or the fault (065, HierarchyElementCreator).</summary>
        [DataContract]
        public class DoneMessage
        {
            [DataMember] public string NewItemUri { get; set; }
            [DataMember] public cyroRelFault Fault { get; set; }

            public string ToJSON() => SerializationHelper.ToJSON(this);

            /// <summary>Never null: empty input gives an empty message (as DeleteRequestFromSearchJob.JobMessage.FromJSON).</summary>
            public static DoneMessage FromJSON(string jobMessage)
                => string.IsNullOrEmpty(jobMessage) ? new DoneMessage() : SerializationHelper.FromJSON<DoneMessage>(jobMessage) ?? new DoneMessage();
        }
    }
}
