namespace cyroRel.Resources {
    public partial class Localization {

        public static string Share_Timelimit {
            get {
                return ResourceManager.GetString("Share_Timelimit", resourceCulture);
            }
        }
        
        public static string Share_Title {
            get {
                return ResourceManager.GetString("Share_Title", resourceCulture);
            }
        }

        public static string SharedDocumentsFolderName {
            get {
                return ResourceManager.GetString("SharedDocumentsFolderName", resourceCulture);
            }
        }
        
        public static string SharedSite {
            get {
                return ResourceManager.GetString("SharedSite", resourceCulture);
            }
        }
        
        public static string ShareList_Title {
            get {
                return ResourceManager.GetString("ShareList_Title", resourceCulture);
            }
        }
        
        public static string ShareNotification_DoNotSendOption {
            get {
                return ResourceManager.GetString("ShareNotification_DoNotSendOption", resourceCulture);
            }
        }
        
        public static string ShareNotification_Header1_Name {
            get {
                return ResourceManager.GetString("ShareNotification_Header1_Name", resourceCulture);
            }
        }
        
        public static string ShareNotification_Header1_NoName {
            get {
                return ResourceManager.GetString("ShareNotification_Header1_NoName", resourceCulture);
            }
        }
        
        public static string ShareNotification_Header1Create_Name {
            get {
                return ResourceManager.GetString("ShareNotification_Header1Create_Name", resourceCulture);
            }
        }
        
        public static string ShareNotification_Header1Create_NoName {
            get {
                return ResourceManager.GetString("ShareNotification_Header1Create_NoName", resourceCulture);
            }
        }
        
        public static string ShareNotification_Header2 {
            get {
                return ResourceManager.GetString("ShareNotification_Header2", resourceCulture);
            }
        }
        
        public static string ShareNotification_SendToAllOption {
            get {
                return ResourceManager.GetString("ShareNotification_SendToAllOption", resourceCulture);
            }
        }
        
        public static string ShareNotification_SendToChangedOption {
            get {
                return ResourceManager.GetString("ShareNotification_SendToChangedOption", resourceCulture);
            }
        }
        
        public static string ShareNotification_Title {
            get {
                return ResourceManager.GetString("ShareNotification_Title", resourceCulture);
            }
        }
        
        public static string Shell_CleanupMessage {
            get {
                return ResourceManager.GetString("Shell_CleanupMessage", resourceCulture);
            }
        }
        
        public static string Shell_CleanupName {
            get {
                return ResourceManager.GetString("Shell_CleanupName", resourceCulture);
            }
        }
        
        public static string Shell_DownloadingCaption {
            get {
                return ResourceManager.GetString("Shell_DownloadingCaption", resourceCulture);
            }
        }
        
        public static string Shell_DownloadingMessage {
            get {
                return ResourceManager.GetString("Shell_DownloadingMessage", resourceCulture);
            }
        }
        
        public static string Shell_EditDocument {
            get {
                return ResourceManager.GetString("Shell_EditDocument", resourceCulture);
            }
        }
        
        public static string Shell_FailedFilesToDrop {
            get {
                return ResourceManager.GetString("Shell_FailedFilesToDrop", resourceCulture);
            }
        }
        
        public static string Shell_FailedFilesToDrop_Error {
            get {
                return ResourceManager.GetString("Shell_FailedFilesToDrop_Error", resourceCulture);
            }
        }
        
        public static string Shell_FailedFilesToDrop_Exists {
            get {
                return ResourceManager.GetString("Shell_FailedFilesToDrop_Exists", resourceCulture);
            }
        }
        
        public static string Shell_FileDropNotSupported {
            get {
                return ResourceManager.GetString("Shell_FileDropNotSupported", resourceCulture);
            }
        }
        
        public static string Shell_GlobalPropertiesApp {
            get {
                return ResourceManager.GetString("Shell_GlobalPropertiesApp", resourceCulture);
            }
        }
        
        public static string Shell_GlobalPropertiesCacheFolder {
            get {
                return ResourceManager.GetString("Shell_GlobalPropertiesCacheFolder", resourceCulture);
            }
        }
        
        public static string Shell_GlobalPropertiesCleanupButton {
            get {
                return ResourceManager.GetString("Shell_GlobalPropertiesCleanupButton", resourceCulture);
            }
        }
        
        public static string Shell_GlobalPropertiesCompany {
            get {
                return ResourceManager.GetString("Shell_GlobalPropertiesCompany", resourceCulture);
            }
        }
        
        public static string Shell_GlobalPropertiesCopyright {
            get {
                return ResourceManager.GetString("Shell_GlobalPropertiesCopyright", resourceCulture);
            }
        }
        
        public static string Shell_GlobalPropertiesFileVersion {
            get {
                return ResourceManager.GetString("Shell_GlobalPropertiesFileVersion", resourceCulture);
            }
        }
        
        public static string Shell_GlobalPropertiesLocalSettings {
            get {
                return ResourceManager.GetString("Shell_GlobalPropertiesLocalSettings", resourceCulture);
            }
        }
        
        public static string Shell_GlobalPropertiesName {
            get {
                return ResourceManager.GetString("Shell_GlobalPropertiesName", resourceCulture);
            }
        }
        
        public static string Shell_GlobalPropertiesResetButton {
            get {
                return ResourceManager.GetString("Shell_GlobalPropertiesResetButton", resourceCulture);
            }
        }
        
        public static string Shell_GlobalPropertiesServer {
            get {
                return ResourceManager.GetString("Shell_GlobalPropertiesServer", resourceCulture);
            }
        }
        
        public static string Shell_GlobalPropertiesTab {
            get {
                return ResourceManager.GetString("Shell_GlobalPropertiesTab", resourceCulture);
            }
        }
        
        public static string Shell_GlobalPropertiesValue {
            get {
                return ResourceManager.GetString("Shell_GlobalPropertiesValue", resourceCulture);
            }
        }
        
        public static string Shell_GlobalPropertiesVersion {
            get {
                return ResourceManager.GetString("Shell_GlobalPropertiesVersion", resourceCulture);
            }
        }
        
        public static string Shell_Locked {
            get {
                return ResourceManager.GetString("Shell_Locked", resourceCulture);
            }
        }
        
        public static string Shell_LockedCaption {
            get {
                return ResourceManager.GetString("Shell_LockedCaption", resourceCulture);
            }
        }
        
        public static string Shell_OnlyFilesCanBeDropped {
            get {
                return ResourceManager.GetString("Shell_OnlyFilesCanBeDropped", resourceCulture);
            }
        }
        
        public static string Shell_PreviewDocument {
            get {
                return ResourceManager.GetString("Shell_PreviewDocument", resourceCulture);
            }
        }
        
        public static string Shell_PrintDocument {
            get {
                return ResourceManager.GetString("Shell_PrintDocument", resourceCulture);
            }
        }
        
        public static string Shell_RetrievingInfo {
            get {
                return ResourceManager.GetString("Shell_RetrievingInfo", resourceCulture);
            }
        }
        
        public static string ShowFileCannotBeArchived_Delete {
            get {
                return ResourceManager.GetString("ShowFileCannotBeArchived_Delete", resourceCulture);
            }
        }
        
        public static string ShowFileCannotBeArchived_Message {
            get {
                return ResourceManager.GetString("ShowFileCannotBeArchived_Message", resourceCulture);
            }
        }
        
        public static string ShowFileCannotBeArchived_Replace {
            get {
                return ResourceManager.GetString("ShowFileCannotBeArchived_Replace", resourceCulture);
            }
        }
        
        public static string ShowFileCannotBeArchived_Skip {
            get {
                return ResourceManager.GetString("ShowFileCannotBeArchived_Skip", resourceCulture);
            }
        }
        
        public static string ShowFileCannotBeArchived_Title {
            get {
                return ResourceManager.GetString("ShowFileCannotBeArchived_Title", resourceCulture);
            }
        }
        
        public static string ShowSearchForm_SearchFormUnavailable {
            get {
                return ResourceManager.GetString("ShowSearchForm_SearchFormUnavailable", resourceCulture);
            }
        }
        
        public static string Site {
            get {
                return ResourceManager.GetString("Site", resourceCulture);
            }
        }
        
        public static string Skype {
            get {
                return ResourceManager.GetString("Skype", resourceCulture);
            }
        }
        
        public static string SkypeCallNoAnswer {
            get {
                return ResourceManager.GetString("SkypeCallNoAnswer", resourceCulture);
            }
        }
        
        public static string SkypeConverterCallEnd {
            get {
                return ResourceManager.GetString("SkypeConverterCallEnd", resourceCulture);
            }
        }
        
        public static string SkypeConverterCallStart {
            get {
                return ResourceManager.GetString("SkypeConverterCallStart", resourceCulture);
            }
        }
        
        public static string SkypeConverterFileSend {
            get {
                return ResourceManager.GetString("SkypeConverterFileSend", resourceCulture);
            }
        }
        
        public static string SkypeGetUser {
            get {
                return ResourceManager.GetString("SkypeGetUser", resourceCulture);
            }
        }
        
        public static string SkypeHistoryCreatorConPartner {
            get {
                return ResourceManager.GetString("SkypeHistoryCreatorConPartner", resourceCulture);
            }
        }
        
        public static string SkypeLoginInfo {
            get {
                return ResourceManager.GetString("SkypeLoginInfo", resourceCulture);
            }
        }
        
        public static string SkypeName {
            get {
                return ResourceManager.GetString("SkypeName", resourceCulture);
            }
        }
        
        public static string SkypeOld_From {
            get {
                return ResourceManager.GetString("SkypeOld_From", resourceCulture);
            }
        }
        
        public static string SkypeOld_To {
            get {
                return ResourceManager.GetString("SkypeOld_To", resourceCulture);
            }
        }
        
        public static string SkypeOld_User {
            get {
                return ResourceManager.GetString("SkypeOld_User", resourceCulture);
            }
        }
        
        public static string SkypeSelectMessages {
            get {
                return ResourceManager.GetString("SkypeSelectMessages", resourceCulture);
            }
        }
        
        public static string SkypeStartConversationButton {
            get {
                return ResourceManager.GetString("SkypeStartConversationButton", resourceCulture);
            }
        }
        
        public static string SourceProperty_FileCreator {
            get {
                return ResourceManager.GetString("SourceProperty_FileCreator", resourceCulture);
            }
        }
        
        public static string SourceProperty_FileDescription {
            get {
                return ResourceManager.GetString("SourceProperty_FileDescription", resourceCulture);
            }
        }
        
        public static string SourceProperty_FileKeywords {
            get {
                return ResourceManager.GetString("SourceProperty_FileKeywords", resourceCulture);
            }
        }
        
        public static string SourceProperty_FileName {
            get {
                return ResourceManager.GetString("SourceProperty_FileName", resourceCulture);
            }
        }
        
        public static string SourceProperty_FileSubject {
            get {
                return ResourceManager.GetString("SourceProperty_FileSubject", resourceCulture);
            }
        }
        
        public static string SourceProperty_FileTitle {
            get {
                return ResourceManager.GetString("SourceProperty_FileTitle", resourceCulture);
            }
        }
        
        public static string SourceProperty_FileVersion {
            get {
                return ResourceManager.GetString("SourceProperty_FileVersion", resourceCulture);
            }
        }
        
        public static string SourceProperty_MailBody {
            get {
                return ResourceManager.GetString("SourceProperty_MailBody", resourceCulture);
            }
        }
        
        public static string SourceProperty_MailConversationIndex {
            get {
                return ResourceManager.GetString("SourceProperty_MailConversationIndex", resourceCulture);
            }
        }
        
        public static string SourceProperty_MailFolderEntryID {
            get {
                return ResourceManager.GetString("SourceProperty_MailFolderEntryID", resourceCulture);
            }
        }
        
        public static string SourceProperty_MailFolderName {
            get {
                return ResourceManager.GetString("SourceProperty_MailFolderName", resourceCulture);
            }
        }
        
        public static string SourceProperty_MailFolderPath {
            get {
                return ResourceManager.GetString("SourceProperty_MailFolderPath", resourceCulture);
            }
        }
        
        public static string SourceProperty_MailReceivedTime {
            get {
                return ResourceManager.GetString("SourceProperty_MailReceivedTime", resourceCulture);
            }
        }
        
        public static string SourceProperty_MailRecipientEmailAddress {
            get {
                return ResourceManager.GetString("SourceProperty_MailRecipientEmailAddress", resourceCulture);
            }
        }
        
        public static string SourceProperty_MailSenderEmailAddress {
            get {
                return ResourceManager.GetString("SourceProperty_MailSenderEmailAddress", resourceCulture);
            }
        }
        
        public static string SourceProperty_MailSenderName {
            get {
                return ResourceManager.GetString("SourceProperty_MailSenderName", resourceCulture);
            }
        }
        
        public static string SourceProperty_MailSubject {
            get {
                return ResourceManager.GetString("SourceProperty_MailSubject", resourceCulture);
            }
        }
        
        public static string Standalone_AlreadyRunning {
            get {
                return ResourceManager.GetString("Standalone_AlreadyRunning", resourceCulture);
            }
        }
        
        public static string Subscribe_Failed {
            get {
                return ResourceManager.GetString("Subscribe_Failed", resourceCulture);
            }
        }
        
        public static string Sync_CheckedOutDiffMachine_Prompt {
            get {
                return ResourceManager.GetString("Sync_CheckedOutDiffMachine_Prompt", resourceCulture);
            }
        }
        
        public static string Sync_Cleanup {
            get {
                return ResourceManager.GetString("Sync_Cleanup", resourceCulture);
            }
        }
        
        public static string Sync_Conflict_FileAuthor {
            get {
                return ResourceManager.GetString("Sync_Conflict_FileAuthor", resourceCulture);
            }
        }
        
        public static string Sync_Conflict_FileModified {
            get {
                return ResourceManager.GetString("Sync_Conflict_FileModified", resourceCulture);
            }
        }
        
        public static string Sync_Conflict_FileSize {
            get {
                return ResourceManager.GetString("Sync_Conflict_FileSize", resourceCulture);
            }
        }
        
        public static string Sync_Conflict_FileVersion {
            get {
                return ResourceManager.GetString("Sync_Conflict_FileVersion", resourceCulture);
            }
        }
        
        public static string Sync_Conflict_RemoteNewer {
            get {
                return ResourceManager.GetString("Sync_Conflict_RemoteNewer", resourceCulture);
            }
        }
        
        public static string Sync_Conflict_Title {
            get {
                return ResourceManager.GetString("Sync_Conflict_Title", resourceCulture);
            }
        }
        
        public static string Sync_Conflict_UseLocal {
            get {
                return ResourceManager.GetString("Sync_Conflict_UseLocal", resourceCulture);
            }
        }
        
        public static string Sync_Conflict_UseRemote {
            get {
                return ResourceManager.GetString("Sync_Conflict_UseRemote", resourceCulture);
            }
        }
        
        public static string Sync_DeleteFile {
            get {
                return ResourceManager.GetString("Sync_DeleteFile", resourceCulture);
            }
        }
        
        public static string Sync_Error_DeleteFile {
            get {
                return ResourceManager.GetString("Sync_Error_DeleteFile", resourceCulture);
            }
        }
        
        public static string Sync_Error_Lock {
            get {
                return ResourceManager.GetString("Sync_Error_Lock", resourceCulture);
            }
        }
        
        public static string Sync_Error_Locked {
            get {
                return ResourceManager.GetString("Sync_Error_Locked", resourceCulture);
            }
        }
        
        public static string Sync_Error_ModifyRight {
            get {
                return ResourceManager.GetString("Sync_Error_ModifyRight", resourceCulture);
            }
        }
        
        public static string Sync_Error_UploadError {
            get {
                return ResourceManager.GetString("Sync_Error_UploadError", resourceCulture);
            }
        }
        
        public static string Sync_Exit {
            get {
                return ResourceManager.GetString("Sync_Exit", resourceCulture);
            }
        }
        
        public static string Sync_FileCannotBeArchived {
            get {
                return ResourceManager.GetString("Sync_FileCannotBeArchived", resourceCulture);
            }
        }
        
        public static string Sync_NotAvailableWhenOffline {
            get {
                return ResourceManager.GetString("Sync_NotAvailableWhenOffline", resourceCulture);
            }
        }
        
        public static string Sync_OfflineMessage {
            get {
                return ResourceManager.GetString("Sync_OfflineMessage", resourceCulture);
            }
        }
        
        public static string Sync_OnlineMessage {
            get {
                return ResourceManager.GetString("Sync_OnlineMessage", resourceCulture);
            }
        }
        
        public static string Sync_OpenFile {
            get {
                return ResourceManager.GetString("Sync_OpenFile", resourceCulture);
            }
        }
        
        public static string Sync_Question_DeleteFile {
            get {
                return ResourceManager.GetString("Sync_Question_DeleteFile", resourceCulture);
            }
        }
        
        public static string Sync_Rescan {
            get {
                return ResourceManager.GetString("Sync_Rescan", resourceCulture);
            }
        }
        
        public static string Sync_StartSync {
            get {
                return ResourceManager.GetString("Sync_StartSync", resourceCulture);
            }
        }
        
        public static string Sync_StartSyncMessage {
            get {
                return ResourceManager.GetString("Sync_StartSyncMessage", resourceCulture);
            }
        }
        
        public static string Sync_StatusConflict {
            get {
                return ResourceManager.GetString("Sync_StatusConflict", resourceCulture);
            }
        }
        
        public static string Sync_StatusError {
            get {
                return ResourceManager.GetString("Sync_StatusError", resourceCulture);
            }
        }
        
        public static string Sync_StatusError_DocumentModifyAllowed {
            get {
                return ResourceManager.GetString("Sync_StatusError_DocumentModifyAllowed", resourceCulture);
            }
        }
        
        public static string Sync_StatusError_Lock {
            get {
                return ResourceManager.GetString("Sync_StatusError_Lock", resourceCulture);
            }
        }
        
        public static string Sync_StatusError_LockDiffMachine {
            get {
                return ResourceManager.GetString("Sync_StatusError_LockDiffMachine", resourceCulture);
            }
        }
        
        public static string Sync_StatusError_Locked {
            get {
                return ResourceManager.GetString("Sync_StatusError_Locked", resourceCulture);
            }
        }
        
        public static string Sync_StatusNew {
            get {
                return ResourceManager.GetString("Sync_StatusNew", resourceCulture);
            }
        }
        
        public static string Sync_StatusQueued {
            get {
                return ResourceManager.GetString("Sync_StatusQueued", resourceCulture);
            }
        }
        
        public static string Sync_StatusStorageLimit {
            get {
                return ResourceManager.GetString("Sync_StatusStorageLimit", resourceCulture);
            }
        }
        
        public static string Sync_StatusSynced {
            get {
                return ResourceManager.GetString("Sync_StatusSynced", resourceCulture);
            }
        }
        
        public static string Sync_StatusSyncing {
            get {
                return ResourceManager.GetString("Sync_StatusSyncing", resourceCulture);
            }
        }
        
        public static string Sync_StopSync {
            get {
                return ResourceManager.GetString("Sync_StopSync", resourceCulture);
            }
        }
        
        public static string Sync_StopSyncMessage {
            get {
                return ResourceManager.GetString("Sync_StopSyncMessage", resourceCulture);
            }
        }
        
        public static string Sync_SyncedMessage {
            get {
                return ResourceManager.GetString("Sync_SyncedMessage", resourceCulture);
            }
        }
        
        public static string Sync_SyncedTimeMessage {
            get {
                return ResourceManager.GetString("Sync_SyncedTimeMessage", resourceCulture);
            }
        }
        
        public static string Sync_UserAborted {
            get {
                return ResourceManager.GetString("Sync_UserAborted", resourceCulture);
            }
        }
        
        public static string Sync_VersionNotCompatibleMessage {
            get {
                return ResourceManager.GetString("Sync_VersionNotCompatibleMessage", resourceCulture);
            }
        }
        
        public static string TestConnection_Core_failed {
            get {
                return ResourceManager.GetString("TestConnection_Core_failed", resourceCulture);
            }
        }
        
        public static string TestConnection_Core_succeeded {
            get {
                return ResourceManager.GetString("TestConnection_Core_succeeded", resourceCulture);
            }
        }
        
        public static string TestConnection_gRpc_failed {
            get {
                return ResourceManager.GetString("TestConnection_gRpc_failed", resourceCulture);
            }
        }
        
        public static string TestConnection_gRpc_succeeded {
            get {
                return ResourceManager.GetString("TestConnection_gRpc_succeeded", resourceCulture);
            }
        }
        
        public static string TestConnection_NorneniaWcf_failed {
            get {
                return ResourceManager.GetString("TestConnection_NorneniaWcf_failed", resourceCulture);
            }
        }
        
        public static string TestConnection_NorneniaWcf_succeeded {
            get {
                return ResourceManager.GetString("TestConnection_NorneniaWcf_succeeded", resourceCulture);
            }
        }
        
        public static string TestConnection_UnifyWcf_failed {
            get {
                return ResourceManager.GetString("TestConnection_UnifyWcf_failed", resourceCulture);
            }
        }
        
        public static string TestConnection_UnifyWcf_succeeded {
            get {
                return ResourceManager.GetString("TestConnection_UnifyWcf_succeeded", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_AddFav {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_AddFav", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_AdminFolder {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_AdminFolder", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_AssignFormat {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_AssignFormat", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_AssignMailbox {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_AssignMailbox", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_Copy {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_Copy", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_CreateGlobalSite {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_CreateGlobalSite", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_Cut {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_Cut", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_Delete {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_Delete", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_DeleteFolderDefinite {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_DeleteFolderDefinite", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_DelFav {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_DelFav", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_EditAttributes {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_EditAttributes", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_EditFolderTemplates {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_EditFolderTemplates", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_ElementAsLink {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_ElementAsLink", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_Export {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_Export", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_ExportFiles {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_ExportFiles", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_ExportImport {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_ExportImport", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_ExportToPst {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_ExportToPst", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_FeedAdd {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_FeedAdd", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_FeedDelete {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_FeedDelete", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_FolderPurgeRequestCancel {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_FolderPurgeRequestCancel", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_FolderPurgeRequestFinish {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_FolderPurgeRequestFinish", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_FollowUp {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_FollowUp", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_GoToFolder {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_GoToFolder", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_HateIt {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_HateIt", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_ItemPurgeRequestAdd {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_ItemPurgeRequestAdd", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_LikeIt {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_LikeIt", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_MakeAvailableOffline {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_MakeAvailableOffline", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_ModifyGlobalSite {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_ModifyGlobalSite", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_Move {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_Move", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_NewDocument {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_NewDocument", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_NewElement {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_NewElement", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_NewElementFromTemplate {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_NewElementFromTemplate", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_NewRootElement {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_NewRootElement", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_NewsReader {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_NewsReader", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_OpenWFCases {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_OpenWFCases", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_Paste {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_Paste", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_PurgeRequestConfigureFolder {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_PurgeRequestConfigureFolder", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_Refresh {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_Refresh", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_Rename {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_Rename", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_RestoreElement {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_RestoreElement", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_RevisioningConfigure {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_RevisioningConfigure", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_SaveElementAsTemplate {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_SaveElementAsTemplate", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_Security {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_Security", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_Share {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_Share", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_StartWorkflow {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_StartWorkflow", resourceCulture);
            }
        }
        
        public static string Tree_ContextMenu_Subscribe {
            get {
                return ResourceManager.GetString("Tree_ContextMenu_Subscribe", resourceCulture);
            }
        }
        
        public static string UnhandledExceptionMessage {
            get {
                return ResourceManager.GetString("UnhandledExceptionMessage", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonAdmin {
            get {
                return ResourceManager.GetString("UnRibbonButtonAdmin", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonAdmin_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonAdmin_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonAllSites {
            get {
                return ResourceManager.GetString("UnRibbonButtonAllSites", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonAllSites_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonAllSites_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonArchive {
            get {
                return ResourceManager.GetString("UnRibbonButtonArchive", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonArchive_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonArchive_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonBrowseItem {
            get {
                return ResourceManager.GetString("UnRibbonButtonBrowseItem", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonBrowseItem_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonBrowseItem_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonClear {
            get {
                return ResourceManager.GetString("UnRibbonButtonClear", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonClear_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonClear_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonClose {
            get {
                return ResourceManager.GetString("UnRibbonButtonClose", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonClose_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonClose_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonColumns {
            get {
                return ResourceManager.GetString("UnRibbonButtonColumns", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCopy {
            get {
                return ResourceManager.GetString("UnRibbonButtonCopy", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCopy_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCopy_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_LastMonth {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_LastMonth", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_LastMonth_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_LastMonth_ToolTip", resourceCulture);
            }
        }
    }
}
