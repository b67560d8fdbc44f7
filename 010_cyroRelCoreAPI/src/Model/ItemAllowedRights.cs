using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    /// <summary>
    /// The possible access rights for a user to an object, e.g. Folder or Document.
    /// </summary>
    /// <remarks>
    /// These enum flags and values are always filled by the server and can be used to selectively enable/disable UI controls.
    /// You can rely on the backend, that it will reject any call without approriate rights, even manipulation of UI controls.
    /// </remarks>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ItemAllowedRights : int

    {
        /// <summary>
        /// NoAccess is a separate member, not the absence of the others.
        /// </summary>
        [EnumMember(Value = "NoAccess")]
        NoAccess = 1,

        [EnumMember(Value = "FolderRead")]
        FolderRead = 2,

        [EnumMember(Value = "FolderCreate")]
        FolderCreate = 3,

        [EnumMember(Value = "FolderModify")]
        FolderModify = 4,

        [EnumMember(Value = "FolderDelete")]
        FolderDelete = 5,

        [EnumMember(Value = "FolderShare")]
        FolderShare = 6,

        [EnumMember(Value = "FolderChangePermissions")]
        FolderChangePermissions = 7,

        [EnumMember(Value = "FolderEditReminder")]
        FolderEditReminder = 8,

        [EnumMember(Value = "FolderStartWorkflow")]
        FolderStartWorkflow = 9,
        
        [EnumMember(Value = "FolderChangeFormat")]
        FolderChangeFormat = 10,
        
        [EnumMember(Value = "FolderCreateExternalUser")]
        FolderCreateExternalUser = 11,

        /// <summary>
        /// Folder rights take 2 to 11 and document rights 12 to 20. A new folder right cannot join
        /// the folder range without renumbering.
        /// </summary>
        [EnumMember(Value = "DocumentRead")]
        DocumentRead = 12,

        [EnumMember(Value = "DocumentCreate")]
        DocumentCreate = 13,

        [EnumMember(Value = "DocumentModify")]
        DocumentModify = 14,

        [EnumMember(Value = "DocumentDelete")]
        DocumentDelete = 15,

        [EnumMember(Value = "DocumentShare")]
        DocumentShare = 16,

        [EnumMember(Value = "DocumentChangePermissions")]
        DocumentChangePermissions = 17,

        [EnumMember(Value = "DocumentEditReminder")]
        DocumentEditReminder = 18,

        [EnumMember(Value = "DocumentStartWorkflow")]
        DocumentStartWorkflow = 19,

        [EnumMember(Value = "DocumentSendByEmail")]
        DocumentSendByEmail = 20

    }

}
