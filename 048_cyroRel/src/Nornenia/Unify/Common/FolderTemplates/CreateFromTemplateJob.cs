// Added for the build: further types that 048's own files use and no part declares
// (PrincipalSearchScope, SearchFieldOccurance, CreateFromTemplateJob, BreadCrumb_GetExResult, cyroRelFault).
using System;
using System.Runtime.Serialization;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using ProtoBuf;

namespace Nornenia.API
{
    /// <summary>Which principal properties a principal search looks in (flags, as in the WCF contract of 059).</summary>
    [Flags, DataContract]
    public enum PrincipalSearchScope
    {
        [EnumMember] NotSet = 0,
        [EnumMember] DisplayName = 1,
        [EnumMember] Fqdn = 2,
        [EnumMember] Mail = 4,
        [EnumMember] Guid = 8,
        [EnumMember] Sid = 16,
        [EnumMember] DownlevelLogonName = 32,
        [EnumMember] Local = 64,
        [EnumMember] Immediate = 128,
        [EnumMember] All = DisplayName | Fqdn | Mail | Guid | Sid | DownlevelLogonName,
    }
}

namespace Nornenia.Security
{
    /// <summary>How a rule parameter takes part in the search (same meaning as SearchOccurance).</summary>
    [DataContract]
    public enum SearchFieldOccurance
    {
        [EnumMember] NotSet = 0,
        [EnumMember] Must = 1,
        [EnumMember] Should = 2,
        [EnumMember] MustNot = 3,
    }
}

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

namespace cyroRel.Common.Breadcrumb
{
    /// <summary>Result of IBreadcrumbBuilderEx.BreadCrumb_GetExAsync: the breadcrumb data of the item.</summary>
    public class BreadCrumb_GetExResult
    {
        public BreadcrumbData bcData { get; set; }

        public BreadCrumb_GetExResult() { }
        public BreadCrumb_GetExResult(BreadcrumbData data) { bcData = data; }
        /// <summary>True when the item and its first parent could not be read (035 BreadcrumbBuilderEx climbs to the next readable ancestor).</summary>
        public bool ParentNotFound { get; set; }
        public BreadCrumb_GetExResult(BreadcrumbData data, bool parentNotFound) { bcData = data; ParentNotFound = parentNotFound; }
    }
}

namespace Nornenia.Unify.Common
{
    /// <summary>Fault detail of the cyroRel services (FaultException&lt;cyroRelFault&gt;).</summary>
    [DataContract, ProtoContract]
    public class cyroRelFault
    {
        [DataMember, ProtoMember(1)] public cyroRelStatus ErrorCode { get; set; }
        [DataMember, ProtoMember(2)] public string ErrorMessage { get; set; }
        [DataMember, ProtoMember(3)] public string ExceptionMessage { get; set; }
        [DataMember, ProtoMember(4)] public string Type { get; set; }

        public override string ToString() => $"cyroRelFault: ErrorCode='{ErrorCode}', ErrorMessage='{ErrorMessage}', Type='{Type}'";
    }

    /// <summary>
    /// Fault kinds under the names 031 (ApiExceptionFilter) compares cyroRelFault.ErrorCode with.
    /// ErrorCode stays a cyroRelStatus (035 switches on its members), so these are its values.
    /// </summary>
    public static class cyroRelFaultType
    {
        public const cyroRelStatus AccessException = cyroRelStatus.NotAllowed;
    }
}
