namespace cyroRel.Resources {
    public partial class Localization {
        
        public static string Archive_Searching {
            get {
                return ResourceManager.GetString("Archive_Searching", resourceCulture);
            }
        }
        
        public static string Archive_Suggestions {
            get {
                return ResourceManager.GetString("Archive_Suggestions", resourceCulture);
            }
        }
        
        public static string Archive_Tab_Auto {
            get {
                return ResourceManager.GetString("Archive_Tab_Auto", resourceCulture);
            }
        }
        
        public static string Archive_Tab_Browse {
            get {
                return ResourceManager.GetString("Archive_Tab_Browse", resourceCulture);
            }
        }
        
        public static string Archive_Tab_Search {
            get {
                return ResourceManager.GetString("Archive_Tab_Search", resourceCulture);
            }
        }
        
        public static string Archive_Title {
            get {
                return ResourceManager.GetString("Archive_Title", resourceCulture);
            }
        }
        
        public static string ArchiveRule_AddMatch {
            get {
                return ResourceManager.GetString("ArchiveRule_AddMatch", resourceCulture);
            }
        }
        
        public static string ArchiveRule_DelMatch {
            get {
                return ResourceManager.GetString("ArchiveRule_DelMatch", resourceCulture);
            }
        }
        
        public static string ArchiveRule_InvalidExpression {
            get {
                return ResourceManager.GetString("ArchiveRule_InvalidExpression", resourceCulture);
            }
        }
        
        public static string ArchiveRule_MatchOperand_AND {
            get {
                return ResourceManager.GetString("ArchiveRule_MatchOperand_AND", resourceCulture);
            }
        }
        
        public static string ArchiveRule_MatchOperand_OR {
            get {
                return ResourceManager.GetString("ArchiveRule_MatchOperand_OR", resourceCulture);
            }
        }
        
        public static string ArchiveRule_MatchProperty_Separator {
            get {
                return ResourceManager.GetString("ArchiveRule_MatchProperty_Separator", resourceCulture);
            }
        }
        
        public static string ArchiveRule_Name {
            get {
                return ResourceManager.GetString("ArchiveRule_Name", resourceCulture);
            }
        }
        
        public static string ArchiveRule_PropertyContains {
            get {
                return ResourceManager.GetString("ArchiveRule_PropertyContains", resourceCulture);
            }
        }
        
        public static string ArchiveRule_Title {
            get {
                return ResourceManager.GetString("ArchiveRule_Title", resourceCulture);
            }
        }
        
        public static string ArchiveRule_ToFolder {
            get {
                return ResourceManager.GetString("ArchiveRule_ToFolder", resourceCulture);
            }
        }
        
        public static string AssignElementFormat_ApplyFailed {
            get {
                return ResourceManager.GetString("AssignElementFormat_ApplyFailed", resourceCulture);
            }
        }
        
        public static string AssignElementFormat_ApplyToElement {
            get {
                return ResourceManager.GetString("AssignElementFormat_ApplyToElement", resourceCulture);
            }
        }
        
        public static string AssignElementFormat_ApplyToElementAndChildren {
            get {
                return ResourceManager.GetString("AssignElementFormat_ApplyToElementAndChildren", resourceCulture);
            }
        }
        
        public static string AssignElementFormat_ApplyToLevel {
            get {
                return ResourceManager.GetString("AssignElementFormat_ApplyToLevel", resourceCulture);
            }
        }
        
        public static string AssignElementFormat_ApplyToSite {
            get {
                return ResourceManager.GetString("AssignElementFormat_ApplyToSite", resourceCulture);
            }
        }
        
        public static string AssignElementFormat_ElementFormat {
            get {
                return ResourceManager.GetString("AssignElementFormat_ElementFormat", resourceCulture);
            }
        }
        
        public static string AssignElementFormat_Info {
            get {
                return ResourceManager.GetString("AssignElementFormat_Info", resourceCulture);
            }
        }
        
        public static string AssignElementFormat_Question_LayoutsWillBeDeleted {
            get {
                return ResourceManager.GetString("AssignElementFormat_Question_LayoutsWillBeDeleted", resourceCulture);
            }
        }
        
        public static string AssignElementFormat_Title {
            get {
                return ResourceManager.GetString("AssignElementFormat_Title", resourceCulture);
            }
        }
        
        public static string BreadCrumb_ClickToolTip_NavigateDeletedDocument {
            get {
                return ResourceManager.GetString("BreadCrumb_ClickToolTip_NavigateDeletedDocument", resourceCulture);
            }
        }
        
        public static string BreadCrumb_ClickToolTip_NavigateDeletedFolder {
            get {
                return ResourceManager.GetString("BreadCrumb_ClickToolTip_NavigateDeletedFolder", resourceCulture);
            }
        }
        
        public static string BreadCrumb_ClickToolTip_NavigateDocument {
            get {
                return ResourceManager.GetString("BreadCrumb_ClickToolTip_NavigateDocument", resourceCulture);
            }
        }
        
        public static string BreadCrumb_ClickToolTip_NavigateFolder {
            get {
                return ResourceManager.GetString("BreadCrumb_ClickToolTip_NavigateFolder", resourceCulture);
            }
        }
        
        public static string Button_AddExternalUser {
            get {
                return ResourceManager.GetString("Button_AddExternalUser", resourceCulture);
            }
        }
        
        public static string Button_Advanced {
            get {
                return ResourceManager.GetString("Button_Advanced", resourceCulture);
            }
        }
        
        public static string Button_Apply {
            get {
                return ResourceManager.GetString("Button_Apply", resourceCulture);
            }
        }
        
        public static string Button_Apply_ToolTip {
            get {
                return ResourceManager.GetString("Button_Apply_ToolTip", resourceCulture);
            }
        }
        
        public static string Button_Basic {
            get {
                return ResourceManager.GetString("Button_Basic", resourceCulture);
            }
        }
        
        public static string Button_Cancel {
            get {
                return ResourceManager.GetString("Button_Cancel", resourceCulture);
            }
        }
        
        public static string Button_Cancel_ToolTip {
            get {
                return ResourceManager.GetString("Button_Cancel_ToolTip", resourceCulture);
            }
        }
        
        public static string Button_Cancel_WithShortcut {
            get {
                return ResourceManager.GetString("Button_Cancel_WithShortcut", resourceCulture);
            }
        }
        
        public static string Button_Close {
            get {
                return ResourceManager.GetString("Button_Close", resourceCulture);
            }
        }
        
        public static string Button_Copy {
            get {
                return ResourceManager.GetString("Button_Copy", resourceCulture);
            }
        }
        
        public static string Button_CopyClipboard {
            get {
                return ResourceManager.GetString("Button_CopyClipboard", resourceCulture);
            }
        }
        
        public static string Button_Delete {
            get {
                return ResourceManager.GetString("Button_Delete", resourceCulture);
            }
        }
        
        public static string Button_DeleteAll {
            get {
                return ResourceManager.GetString("Button_DeleteAll", resourceCulture);
            }
        }
        
        public static string Button_New {
            get {
                return ResourceManager.GetString("Button_New", resourceCulture);
            }
        }
        
        public static string Button_NewRule {
            get {
                return ResourceManager.GetString("Button_NewRule", resourceCulture);
            }
        }
        
        public static string Button_Next {
            get {
                return ResourceManager.GetString("Button_Next", resourceCulture);
            }
        }
        
        public static string Button_OK {
            get {
                return ResourceManager.GetString("Button_OK", resourceCulture);
            }
        }
        
        public static string Button_OK_ToolTip {
            get {
                return ResourceManager.GetString("Button_OK_ToolTip", resourceCulture);
            }
        }
        
        public static string Button_OK_WithShortcut {
            get {
                return ResourceManager.GetString("Button_OK_WithShortcut", resourceCulture);
            }
        }
        
        public static string Button_Rename {
            get {
                return ResourceManager.GetString("Button_Rename", resourceCulture);
            }
        }
        
        public static string Button_Reply {
            get {
                return ResourceManager.GetString("Button_Reply", resourceCulture);
            }
        }
        
        public static string Button_Reply_NoMessage {
            get {
                return ResourceManager.GetString("Button_Reply_NoMessage", resourceCulture);
            }
        }
        
        public static string Button_Reset {
            get {
                return ResourceManager.GetString("Button_Reset", resourceCulture);
            }
        }
        
        public static string Button_ResetAll {
            get {
                return ResourceManager.GetString("Button_ResetAll", resourceCulture);
            }
        }
        
        public static string Button_Retry {
            get {
                return ResourceManager.GetString("Button_Retry", resourceCulture);
            }
        }
        
        public static string Button_Save {
            get {
                return ResourceManager.GetString("Button_Save", resourceCulture);
            }
        }
        
        public static string Button_Save_WithShortcut {
            get {
                return ResourceManager.GetString("Button_Save_WithShortcut", resourceCulture);
            }
        }
        
        public static string Button_SelectAll {
            get {
                return ResourceManager.GetString("Button_SelectAll", resourceCulture);
            }
        }
        
        public static string Button_Share {
            get {
                return ResourceManager.GetString("Button_Share", resourceCulture);
            }
        }
        
        public static string Button_UnSelectAll {
            get {
                return ResourceManager.GetString("Button_UnSelectAll", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_DeepDetailsCopyFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_DeepDetailsCopyFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_DeepDetailsLinkFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_DeepDetailsLinkFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_DeepDetailsMoveFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_DeepDetailsMoveFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_DeepHeaderFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_DeepHeaderFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_DeletedDetailsCopyFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_DeletedDetailsCopyFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_DeletedDetailsLinkFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_DeletedDetailsLinkFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_DeletedDetailsMoveFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_DeletedDetailsMoveFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_DeletedFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_DeletedFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HasADeletedFolderFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HasADeletedFolderFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HeaderFormatCopyDocument {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HeaderFormatCopyDocument", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HeaderFormatLinkDocument {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HeaderFormatLinkDocument", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HeaderFormatLinkFolder {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HeaderFormatLinkFolder", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HeaderFormatMoveDocument {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HeaderFormatMoveDocument", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HeaderFormatMoveFolder {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HeaderFormatMoveFolder", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HiddenDeletedDetailsFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HiddenDeletedDetailsFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HiddenDeletedFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HiddenDeletedFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HiddenDetailsFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HiddenDetailsFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HiddenElementsAndDeletedCopyToolTip {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HiddenElementsAndDeletedCopyToolTip", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HiddenElementsAndDeletedLinkToolTip {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HiddenElementsAndDeletedLinkToolTip", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HiddenElementsAndDeletedMoveToolTip {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HiddenElementsAndDeletedMoveToolTip", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HiddenElementsCopyToolTip {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HiddenElementsCopyToolTip", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HiddenElementsLinkToolTip {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HiddenElementsLinkToolTip", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HiddenElementsMoveToolTip {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HiddenElementsMoveToolTip", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_HiddenFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_HiddenFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_ReasonsFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_ReasonsFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_RenameToolTipFormat {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_RenameToolTipFormat", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_SourceLabel {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_SourceLabel", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_TargetLabel {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_TargetLabel", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_TitleCopyDocument {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_TitleCopyDocument", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_TitleLinkDocument {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_TitleLinkDocument", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_TitleLinkFolder {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_TitleLinkFolder", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_TitleMoveDocument {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_TitleMoveDocument", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_TitleMoveFolder {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_TitleMoveFolder", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_TooManyLevelsCommonToolTip {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_TooManyLevelsCommonToolTip", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_TooManyLevelsCopyToolTip {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_TooManyLevelsCopyToolTip", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_TooManyLevelsDeletedCopyToolTip {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_TooManyLevelsDeletedCopyToolTip", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_TooManyLevelsDeletedLinkToolTip {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_TooManyLevelsDeletedLinkToolTip", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_TooManyLevelsDeletedMoveToolTip {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_TooManyLevelsDeletedMoveToolTip", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_TooManyLevelsLinkToolTip {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_TooManyLevelsLinkToolTip", resourceCulture);
            }
        }
        
        public static string CannotMoveReasonsWindow_TooManyLevelsMoveToolTip {
            get {
                return ResourceManager.GetString("CannotMoveReasonsWindow_TooManyLevelsMoveToolTip", resourceCulture);
            }
        }
        
        public static string Classification_AbortChanges {
            get {
                return ResourceManager.GetString("Classification_AbortChanges", resourceCulture);
            }
        }
        
        public static string Classification_AbortChanges_NewDocument {
            get {
                return ResourceManager.GetString("Classification_AbortChanges_NewDocument", resourceCulture);
            }
        }
        
        public static string Classification_AbortChanges_NewElement {
            get {
                return ResourceManager.GetString("Classification_AbortChanges_NewElement", resourceCulture);
            }
        }
        
        public static string Classification_ApplyToAll {
            get {
                return ResourceManager.GetString("Classification_ApplyToAll", resourceCulture);
            }
        }
        
        public static string Classification_DeleteSource {
            get {
                return ResourceManager.GetString("Classification_DeleteSource", resourceCulture);
            }
        }
        
        public static string Classification_DocumentNameExists {
            get {
                return ResourceManager.GetString("Classification_DocumentNameExists", resourceCulture);
            }
        }
        
        public static string Classification_DocumentsManuallyClassify {
            get {
                return ResourceManager.GetString("Classification_DocumentsManuallyClassify", resourceCulture);
            }
        }
        
        public static string Classification_DocumentsNotMoveAble {
            get {
                return ResourceManager.GetString("Classification_DocumentsNotMoveAble", resourceCulture);
            }
        }
        
        public static string Classification_ErrorCopyDocument {
            get {
                return ResourceManager.GetString("Classification_ErrorCopyDocument", resourceCulture);
            }
        }
        
        public static string Classification_ErrorDocument {
            get {
                return ResourceManager.GetString("Classification_ErrorDocument", resourceCulture);
            }
        }
        
        public static string Classification_ErrorElement {
            get {
                return ResourceManager.GetString("Classification_ErrorElement", resourceCulture);
            }
        }
        
        public static string Classification_ErrorModifyDocument {
            get {
                return ResourceManager.GetString("Classification_ErrorModifyDocument", resourceCulture);
            }
        }
        
        public static string Classification_ErrorModifyElement {
            get {
                return ResourceManager.GetString("Classification_ErrorModifyElement", resourceCulture);
            }
        }
        
        public static string Classification_ErrorMoveDocument {
            get {
                return ResourceManager.GetString("Classification_ErrorMoveDocument", resourceCulture);
            }
        }
        
        public static string Classification_ErrorMoveElement {
            get {
                return ResourceManager.GetString("Classification_ErrorMoveElement", resourceCulture);
            }
        }
        
        public static string Classification_ErrorNameUnique {
            get {
                return ResourceManager.GetString("Classification_ErrorNameUnique", resourceCulture);
            }
        }
        
        public static string Classification_ErrorOpenDocument {
            get {
                return ResourceManager.GetString("Classification_ErrorOpenDocument", resourceCulture);
            }
        }
        
        public static string Classification_FirstLine {
            get {
                return ResourceManager.GetString("Classification_FirstLine", resourceCulture);
            }
        }
        
        public static string Classification_FolderNameExists {
            get {
                return ResourceManager.GetString("Classification_FolderNameExists", resourceCulture);
            }
        }
        
        public static string Classification_ImageNotFound {
            get {
                return ResourceManager.GetString("Classification_ImageNotFound", resourceCulture);
            }
        }
        
        public static string Classification_ImageNotLoadAble {
            get {
                return ResourceManager.GetString("Classification_ImageNotLoadAble", resourceCulture);
            }
        }
        
        public static string Classification_ItemNameExists {
            get {
                return ResourceManager.GetString("Classification_ItemNameExists", resourceCulture);
            }
        }
        
        public static string Classification_ItemNotes {
            get {
                return ResourceManager.GetString("Classification_ItemNotes", resourceCulture);
            }
        }
        
        public static string Classification_ItemNotes_Add {
            get {
                return ResourceManager.GetString("Classification_ItemNotes_Add", resourceCulture);
            }
        }
        
        public static string Classification_ItemNotes_Delete {
            get {
                return ResourceManager.GetString("Classification_ItemNotes_Delete", resourceCulture);
            }
        }
        
        public static string Classification_ItemProperties {
            get {
                return ResourceManager.GetString("Classification_ItemProperties", resourceCulture);
            }
        }
        
        public static string Classification_NothingToDisplay {
            get {
                return ResourceManager.GetString("Classification_NothingToDisplay", resourceCulture);
            }
        }
        
        public static string Classification_Properties_Created {
            get {
                return ResourceManager.GetString("Classification_Properties_Created", resourceCulture);
            }
        }
        
        public static string Classification_Properties_CreatedBy {
            get {
                return ResourceManager.GetString("Classification_Properties_CreatedBy", resourceCulture);
            }
        }
        
        public static string Classification_Properties_CreatedOn {
            get {
                return ResourceManager.GetString("Classification_Properties_CreatedOn", resourceCulture);
            }
        }
        
        public static string Classification_Properties_IsFavorite {
            get {
                return ResourceManager.GetString("Classification_Properties_IsFavorite", resourceCulture);
            }
        }
        
        public static string Classification_Properties_IsOffline {
            get {
                return ResourceManager.GetString("Classification_Properties_IsOffline", resourceCulture);
            }
        }
        
        public static string Classification_Properties_IsSubscribed {
            get {
                return ResourceManager.GetString("Classification_Properties_IsSubscribed", resourceCulture);
            }
        }
        
        public static string Classification_Properties_Locked {
            get {
                return ResourceManager.GetString("Classification_Properties_Locked", resourceCulture);
            }
        }
        
        public static string Classification_Properties_LockedBy {
            get {
                return ResourceManager.GetString("Classification_Properties_LockedBy", resourceCulture);
            }
        }
        
        public static string Classification_Properties_LockedOn {
            get {
                return ResourceManager.GetString("Classification_Properties_LockedOn", resourceCulture);
            }
        }
        
        public static string Classification_Properties_Modified {
            get {
                return ResourceManager.GetString("Classification_Properties_Modified", resourceCulture);
            }
        }
        
        public static string Classification_Properties_ModifiedBy {
            get {
                return ResourceManager.GetString("Classification_Properties_ModifiedBy", resourceCulture);
            }
        }
        
        public static string Classification_Properties_ModifiedOn {
            get {
                return ResourceManager.GetString("Classification_Properties_ModifiedOn", resourceCulture);
            }
        }
        
        public static string Classification_Properties_Size {
            get {
                return ResourceManager.GetString("Classification_Properties_Size", resourceCulture);
            }
        }
        
        public static string Classification_Properties_Type {
            get {
                return ResourceManager.GetString("Classification_Properties_Type", resourceCulture);
            }
        }
        
        public static string Classification_Properties_Unlock {
            get {
                return ResourceManager.GetString("Classification_Properties_Unlock", resourceCulture);
            }
        }
        
        public static string Classification_Properties_UnlockFailed {
            get {
                return ResourceManager.GetString("Classification_Properties_UnlockFailed", resourceCulture);
            }
        }
        
        public static string Classification_Properties_UnlockSucceeded {
            get {
                return ResourceManager.GetString("Classification_Properties_UnlockSucceeded", resourceCulture);
            }
        }
        
        public static string Classification_Properties_Version {
            get {
                return ResourceManager.GetString("Classification_Properties_Version", resourceCulture);
            }
        }
        
        public static string Classification_RequiredText {
            get {
                return ResourceManager.GetString("Classification_RequiredText", resourceCulture);
            }
        }
        
        public static string Classification_SaveChanges {
            get {
                return ResourceManager.GetString("Classification_SaveChanges", resourceCulture);
            }
        }
        
        public static string Classification_SelectImage {
            get {
                return ResourceManager.GetString("Classification_SelectImage", resourceCulture);
            }
        }
        
        public static string Classification_SelectImageTitle {
            get {
                return ResourceManager.GetString("Classification_SelectImageTitle", resourceCulture);
            }
        }
        
        public static string Classification_Title {
            get {
                return ResourceManager.GetString("Classification_Title", resourceCulture);
            }
        }
        
        public static string Classification_ValueRequired {
            get {
                return ResourceManager.GetString("Classification_ValueRequired", resourceCulture);
            }
        }
        
        public static string CleanupKeepVersionType_All_DisplayName {
            get {
                return ResourceManager.GetString("CleanupKeepVersionType_All_DisplayName", resourceCulture);
            }
        }
        
        public static string CleanupKeepVersionType_Last_DisplayName {
            get {
                return ResourceManager.GetString("CleanupKeepVersionType_Last_DisplayName", resourceCulture);
            }
        }
        
        public static string CleanupKeepVersionType_PerDay_DisplayName {
            get {
                return ResourceManager.GetString("CleanupKeepVersionType_PerDay_DisplayName", resourceCulture);
            }
        }
        
        public static string CleanupKeepVersionType_PerUser_DisplayName {
            get {
                return ResourceManager.GetString("CleanupKeepVersionType_PerUser_DisplayName", resourceCulture);
            }
        }
        
        public static string ClientSettings_FailedLoading {
            get {
                return ResourceManager.GetString("ClientSettings_FailedLoading", resourceCulture);
            }
        }
        
        public static string ClientSettings_FailedSaving {
            get {
                return ResourceManager.GetString("ClientSettings_FailedSaving", resourceCulture);
            }
        }
        
        public static string ComboBox_AUSites {
            get {
                return ResourceManager.GetString("ComboBox_AUSites", resourceCulture);
            }
        }
        
        public static string ComboBox_GlobalSite {
            get {
                return ResourceManager.GetString("ComboBox_GlobalSite", resourceCulture);
            }
        }
        
        public static string ComboBox_MailBox {
            get {
                return ResourceManager.GetString("ComboBox_MailBox", resourceCulture);
            }
        }
        
        public static string ComboBox_MySite {
            get {
                return ResourceManager.GetString("ComboBox_MySite", resourceCulture);
            }
        }
        
        public static string ComboBox_RecycleBin {
            get {
                return ResourceManager.GetString("ComboBox_RecycleBin", resourceCulture);
            }
        }
        
        public static string ComboBox_SharedSite {
            get {
                return ResourceManager.GetString("ComboBox_SharedSite", resourceCulture);
            }
        }
        
        public static string ContextorLinkButton_ToolTip_1 {
            get {
                return ResourceManager.GetString("ContextorLinkButton_ToolTip_1", resourceCulture);
            }
        }
        
        public static string ContextorLinkButton_ToolTip_2 {
            get {
                return ResourceManager.GetString("ContextorLinkButton_ToolTip_2", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Activate {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Activate", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_AddFav {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_AddFav", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_AddToBasket {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_AddToBasket", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_ColumnDelete {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_ColumnDelete", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Copy {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Copy", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Cut {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Cut", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Delete {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Delete", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_DeleteDefinite {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_DeleteDefinite", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_DeleteVersions {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_DeleteVersions", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_DelFav {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_DelFav", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_EditAttributes {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_EditAttributes", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_EditFields {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_EditFields", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Export {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Export", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_FeedAdd {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_FeedAdd", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_FeedDelete {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_FeedDelete", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_FieldGrouping {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_FieldGrouping", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_FieldSelection {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_FieldSelection", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Filter {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Filter", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_FollowUp {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_FollowUp", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_GoToDocument {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_GoToDocument", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_GroupBy {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_GroupBy", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_HateIt {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_HateIt", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_ItemPurgeRequestAdd {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_ItemPurgeRequestAdd", resourceCulture);
            }
        }
    }
}
