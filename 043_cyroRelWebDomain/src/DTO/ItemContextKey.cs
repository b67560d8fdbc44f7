/*
 * Keys and flags for item context. ItemContextKey names each value a context response can hold and
 * is serialized as a string. ItemContexts is the bit set a request uses to ask for groups of those
 * values. Providers declare the keys they provide and require, and decide from the requested flags
 * whether to run.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// StringEnumConverter writes each key by its EnumMember value, so ItemUri goes out as "itemUri"
/// rather than as a number.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum ItemContextKey
{
    [EnumMember(Value = "itemUri")] ItemUri,
    [EnumMember(Value = "formatId")] FormatId,
    [EnumMember(Value = "isDoc")] IsDoc,
    [EnumMember(Value = "isFlatAU")] IsFlatAU,
    [EnumMember(Value = "isReadOnly")] IsReadOnly,
    /// <summary>
    /// Here the wire name differs from the member name: ViewName is sent as "viewNameType".
    /// </summary>
    [EnumMember(Value = "viewNameType")] ViewName,
    [EnumMember(Value = "itemStatus")] ItemStatus,
    [EnumMember(Value = "hasWorkflow")] HasWorkflow,
    /// <summary>
    /// WebDavName is sent as "name", not "webDavName".
    /// </summary>
    [EnumMember(Value = "name")] WebDavName,
    [EnumMember(Value = "cyroRelSyncIntegration")] CyroRelSyncIntegration,
    [EnumMember(Value = "isFolderClassificationEditAllowed")] IsFolderClassificationEditAllowed,
    [EnumMember(Value = "isEditAllowed")] IsEditAllowed,
    /// <summary>
    /// Extension and Filesize go out under the short names "ext" and "size".
    /// </summary>
    [EnumMember(Value = "ext")] Extension,
    [EnumMember(Value = "size")] Filesize,
    [EnumMember(Value = "isDocClassificationEditAllowed")] IsDocClassificationEditAllowed,
    [EnumMember(Value = "isDocEditAllowed")] IsDocEditAllowed,
    [EnumMember(Value = "isDocDownloadAllowed")] IsDocDownloadAllowed,
    [EnumMember(Value = "isDocAssignmentAllowed")] IsDocAssignmentAllowed,
    [EnumMember(Value = "isDocSendByEmailAllowed")] IsDocSendByEmailAllowed,
    [EnumMember(Value = "isContinuousPreview")] IsContinuousPreview,
    [EnumMember(Value = "isOffline")] IsOffline,
    [EnumMember(Value = "hasPdf")] HasPdf,
    [EnumMember(Value = "canPdf")] CanPdf,
    [EnumMember(Value = "isPdf")] IsPdf,
    [EnumMember(Value = "siteType")] SiteType,
    /// <summary>
    /// ViewerUrl is sent as "customViewerUrl".
    /// </summary>
    [EnumMember(Value = "customViewerUrl")] ViewerUrl,
    [EnumMember(Value = "canBeShared")] CanBeShared,
    [EnumMember(Value = "icon")] Icon,
    /// <summary>
    /// IconColor is sent as "color".
    /// </summary>
    [EnumMember(Value = "color")] IconColor,
    [EnumMember(Value = "toggles")] Toggles,
    [EnumMember(Value = "isLockedForUser")] IsLockedForUser,
    [EnumMember(Value = "custom")] Custom,

    // Keys that 031 and 065 use; without an
    // EnumMember name they go to the client under their member names.
    Count,
    CreatePdfForAttachments,
    ELEMENT_NAME,
    FolderItemUri,
    GenerateBlockPdf,
    GeneratePdf,
    IS_CAN_CONVERT_DOCUMENT_TO_PDF,
    IS_CAN_MAKE_VERSION,
    IS_DOCUMENT_NEED_CONVERT_TO_PDF,
    IS_LOCKED_BY_ME,
    IS_LOCKED_INFO_EXISTS,
    IS_RESULT_DOCUMENT_FREEZE,
    IS_RESULT_DOCUMENT_NOT_READONLY,
    IS_RESULT_DOCUMENT_READONLY,
    IS_RESULT_DOCUMENT_UNFREEZE,
    IS_RESULT_DOCUMENT_UNLOCK,
    IS_RESULT_FOLDERITEM_FREEZE,
    IS_RESULT_FOLDERITEM_UNFREEZE,
    IS_RESULT_FOLDERITEM_UNLOCK,
    IS_SPECIAL_URL,
    IsAdministrativeUnit,
    IsFlat,
    IsFlatAuOrMailbox,
    SendAttachments,
    ShareExternalServer,
    ShareExternalWeb,
}

/// <summary>
/// A flag set; a request ORs members to choose which context groups get filled.
/// </summary>
[Flags]
public enum ItemContexts
{
    /// <summary>
    /// None is zero, and HasFlag(None) is true for any value.
    /// </summary>
    None = 0,
    ItemType = 1 << 0,
    ItemStatus = 1 << 1,
    ResultFlags = 1 << 2,
    Offline = 1 << 3,
    /// <summary>
    /// Pdf combines bits 1, 4 and 6, so it overlaps ItemStatus (2) and Extension (64). Requesting
    /// Pdf sets 2+16+64 = 82.
    /// </summary>
    Pdf = 1 << 1 | 1 << 4 | 1 << 6,
    WebDavName = 1 << 5,
    Extension = 1 << 6,
    Filesize = 1 << 7,
    ViewerUrl = 1 << 8,
    ViewName = 1 << 9,
    Workflow = 1 << 10,
    CustomIcon = 1 << 11,
    Toggles = 1 << 12,
    Custom = 1 << 13,
    // members cyroRel.Web.EnterpriseServices (065) names (Document/FolderContextProvider): the contexts
    // those providers fill (a document's name, extension and size; a folder's name)
    OperationRelated = WebDavName | Extension | Filesize,
    /// <summary>
    /// FolderRelated has the same value as WebDavName, 32, so the two are interchangeable in any
    /// flag test.
    /// </summary>
    FolderRelated = WebDavName,
    /// <summary>
    /// All sets bits 0 to 12, summing to 8191. Custom (bit 13) is not part of it.
    /// </summary>
    All = ItemType | ItemStatus | ResultFlags | Offline | Pdf | Extension | Filesize | WebDavName | ViewerUrl | ViewName | Workflow | CustomIcon | Toggles
}
