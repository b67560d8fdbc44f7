namespace cyroRel.Resources {
    public partial class Localization {
        
        public static string Import_Error_ReplaceDoc_Locked {
            get {
                return ResourceManager.GetString("Import_Error_ReplaceDoc_Locked", resourceCulture);
            }
        }
        
        public static string Import_HandleAction_Copy {
            get {
                return ResourceManager.GetString("Import_HandleAction_Copy", resourceCulture);
            }
        }
        
        public static string Import_HandleAction_Import {
            get {
                return ResourceManager.GetString("Import_HandleAction_Import", resourceCulture);
            }
        }
        
        public static string Import_HandleAction_Move {
            get {
                return ResourceManager.GetString("Import_HandleAction_Move", resourceCulture);
            }
        }
        
        public static string Import_ImportFromToNElements {
            get {
                return ResourceManager.GetString("Import_ImportFromToNElements", resourceCulture);
            }
        }
        
        public static string Import_ImportFromToOneElement {
            get {
                return ResourceManager.GetString("Import_ImportFromToOneElement", resourceCulture);
            }
        }
        
        public static string Import_ImportNMails {
            get {
                return ResourceManager.GetString("Import_ImportNMails", resourceCulture);
            }
        }
        
        public static string Import_ImportOneMail {
            get {
                return ResourceManager.GetString("Import_ImportOneMail", resourceCulture);
            }
        }
        
        public static string Import_MoveNDocuments {
            get {
                return ResourceManager.GetString("Import_MoveNDocuments", resourceCulture);
            }
        }
        
        public static string Import_MoveOneDocument {
            get {
                return ResourceManager.GetString("Import_MoveOneDocument", resourceCulture);
            }
        }
        
        public static string Import_MoveOneFolder {
            get {
                return ResourceManager.GetString("Import_MoveOneFolder", resourceCulture);
            }
        }
        
        public static string Import_NotSupported_CopyFolder {
            get {
                return ResourceManager.GetString("Import_NotSupported_CopyFolder", resourceCulture);
            }
        }
        
        public static string Import_NotSupported_MoveMultipleFolders {
            get {
                return ResourceManager.GetString("Import_NotSupported_MoveMultipleFolders", resourceCulture);
            }
        }
        
        public static string Import_PercentFinished {
            get {
                return ResourceManager.GetString("Import_PercentFinished", resourceCulture);
            }
        }
        
        public static string Import_ProgressComplete {
            get {
                return ResourceManager.GetString("Import_ProgressComplete", resourceCulture);
            }
        }
        
        public static string Import_ProgressLabel {
            get {
                return ResourceManager.GetString("Import_ProgressLabel", resourceCulture);
            }
        }
        
        public static string Import_Title {
            get {
                return ResourceManager.GetString("Import_Title", resourceCulture);
            }
        }
        
        public static string inMailContextMenu {
            get {
                return ResourceManager.GetString("inMailContextMenu", resourceCulture);
            }
        }
        
        public static string JumpTo_Title {
            get {
                return ResourceManager.GetString("JumpTo_Title", resourceCulture);
            }
        }
        
        public static string KidsGrid_Config_Height {
            get {
                return ResourceManager.GetString("KidsGrid_Config_Height", resourceCulture);
            }
        }
        
        public static string KidsGrid_Config_Title {
            get {
                return ResourceManager.GetString("KidsGrid_Config_Title", resourceCulture);
            }
        }
        
        public static string Language_English {
            get {
                return ResourceManager.GetString("Language_English", resourceCulture);
            }
        }
        
        public static string Language_German {
            get {
                return ResourceManager.GetString("Language_German", resourceCulture);
            }
        }
        
        public static string LayoutSave_ClearUserLayoutQuestion {
            get {
                return ResourceManager.GetString("LayoutSave_ClearUserLayoutQuestion", resourceCulture);
            }
        }
        
        public static string LayoutSave_Failed {
            get {
                return ResourceManager.GetString("LayoutSave_Failed", resourceCulture);
            }
        }
        
        public static string LayoutSave_Question_LayoutsWillBeDeleted {
            get {
                return ResourceManager.GetString("LayoutSave_Question_LayoutsWillBeDeleted", resourceCulture);
            }
        }
        
        public static string LayoutSave_Question_LayoutsWillBeDeletedUser {
            get {
                return ResourceManager.GetString("LayoutSave_Question_LayoutsWillBeDeletedUser", resourceCulture);
            }
        }
        
        public static string LayoutSave_Successfully {
            get {
                return ResourceManager.GetString("LayoutSave_Successfully", resourceCulture);
            }
        }
        
        public static string Link_Error_Generic {
            get {
                return ResourceManager.GetString("Link_Error_Generic", resourceCulture);
            }
        }
        
        public static string Link_Error_NameExists {
            get {
                return ResourceManager.GetString("Link_Error_NameExists", resourceCulture);
            }
        }
        
        public static string Link_Error_Recursion {
            get {
                return ResourceManager.GetString("Link_Error_Recursion", resourceCulture);
            }
        }
        
        public static string LoadingMessage {
            get {
                return ResourceManager.GetString("LoadingMessage", resourceCulture);
            }
        }
        
        public static string LoadingMessage_Error {
            get {
                return ResourceManager.GetString("LoadingMessage_Error", resourceCulture);
            }
        }
        
        public static string LoadingMessage_LoginFailure {
            get {
                return ResourceManager.GetString("LoadingMessage_LoginFailure", resourceCulture);
            }
        }
        
        public static string LoadingMessage_NetworkDown {
            get {
                return ResourceManager.GetString("LoadingMessage_NetworkDown", resourceCulture);
            }
        }
        
        public static string LoadingMessage_NotCompatible {
            get {
                return ResourceManager.GetString("LoadingMessage_NotCompatible", resourceCulture);
            }
        }
        
        public static string LockList_Title {
            get {
                return ResourceManager.GetString("LockList_Title", resourceCulture);
            }
        }
        
        public static string Locks_DetailsClippedFormat {
            get {
                return ResourceManager.GetString("Locks_DetailsClippedFormat", resourceCulture);
            }
        }
        
        public static string Locks_DetailsFormat {
            get {
                return ResourceManager.GetString("Locks_DetailsFormat", resourceCulture);
            }
        }
        
        public static string Locks_ErrorFetchingCommandAction {
            get {
                return ResourceManager.GetString("Locks_ErrorFetchingCommandAction", resourceCulture);
            }
        }
        
        public static string Locks_ErrorLoadingDocuments {
            get {
                return ResourceManager.GetString("Locks_ErrorLoadingDocuments", resourceCulture);
            }
        }
        
        public static string Locks_ErrorUnlocking {
            get {
                return ResourceManager.GetString("Locks_ErrorUnlocking", resourceCulture);
            }
        }
        
        public static string Locks_Grid_Breadcrumb {
            get {
                return ResourceManager.GetString("Locks_Grid_Breadcrumb", resourceCulture);
            }
        }
        
        public static string Locks_Grid_Machine {
            get {
                return ResourceManager.GetString("Locks_Grid_Machine", resourceCulture);
            }
        }
        
        public static string Locks_Grid_Timestamp {
            get {
                return ResourceManager.GetString("Locks_Grid_Timestamp", resourceCulture);
            }
        }
        
        public static string Locks_Grid_TimestampFormat {
            get {
                return ResourceManager.GetString("Locks_Grid_TimestampFormat", resourceCulture);
            }
        }
        
        public static string Locks_Grid_User {
            get {
                return ResourceManager.GetString("Locks_Grid_User", resourceCulture);
            }
        }
        
        public static string Locks_Grid_WebDavName {
            get {
                return ResourceManager.GetString("Locks_Grid_WebDavName", resourceCulture);
            }
        }
        
        public static string Locks_OpenManyClassifications {
            get {
                return ResourceManager.GetString("Locks_OpenManyClassifications", resourceCulture);
            }
        }
        
        public static string MarkFolderToDeleteDefinitelyNow_Failed {
            get {
                return ResourceManager.GetString("MarkFolderToDeleteDefinitelyNow_Failed", resourceCulture);
            }
        }
        
        public static string MarkFolderToDeleteDefinitelyNow_FailedDetails {
            get {
                return ResourceManager.GetString("MarkFolderToDeleteDefinitelyNow_FailedDetails", resourceCulture);
            }
        }
        
        public static string MarkFolderToDeleteDefinitelyNow_Progress {
            get {
                return ResourceManager.GetString("MarkFolderToDeleteDefinitelyNow_Progress", resourceCulture);
            }
        }
        
        public static string MarkFolderToDeleteDefinitelyNow_Question {
            get {
                return ResourceManager.GetString("MarkFolderToDeleteDefinitelyNow_Question", resourceCulture);
            }
        }
        
        public static string MarkFolderToDeleteDefinitelyNow_Title {
            get {
                return ResourceManager.GetString("MarkFolderToDeleteDefinitelyNow_Title", resourceCulture);
            }
        }
        
        public static string ModifyField_ColumWidthHintFormat {
            get {
                return ResourceManager.GetString("ModifyField_ColumWidthHintFormat", resourceCulture);
            }
        }
        
        public static string ModifyField_Title {
            get {
                return ResourceManager.GetString("ModifyField_Title", resourceCulture);
            }
        }
        
        public static string MySite {
            get {
                return ResourceManager.GetString("MySite", resourceCulture);
            }
        }
        
        public static string NameExists_ApplyToAll {
            get {
                return ResourceManager.GetString("NameExists_ApplyToAll", resourceCulture);
            }
        }
        
        public static string NameExists_FileLabel {
            get {
                return ResourceManager.GetString("NameExists_FileLabel", resourceCulture);
            }
        }
        
        public static string NameExists_FolderLabel {
            get {
                return ResourceManager.GetString("NameExists_FolderLabel", resourceCulture);
            }
        }
        
        public static string NameExists_FromToLabel {
            get {
                return ResourceManager.GetString("NameExists_FromToLabel", resourceCulture);
            }
        }
        
        public static string NameExists_ItemLabel {
            get {
                return ResourceManager.GetString("NameExists_ItemLabel", resourceCulture);
            }
        }
        
        public static string NameExists_TargetLabel {
            get {
                return ResourceManager.GetString("NameExists_TargetLabel", resourceCulture);
            }
        }
        
        public static string NameExists_Title {
            get {
                return ResourceManager.GetString("NameExists_Title", resourceCulture);
            }
        }
        
        public static string NewElement_ElementFormat {
            get {
                return ResourceManager.GetString("NewElement_ElementFormat", resourceCulture);
            }
        }
        
        public static string NewElement_Name {
            get {
                return ResourceManager.GetString("NewElement_Name", resourceCulture);
            }
        }
        
        public static string NewElement_NewFolderName {
            get {
                return ResourceManager.GetString("NewElement_NewFolderName", resourceCulture);
            }
        }
        
        public static string NewElement_Title {
            get {
                return ResourceManager.GetString("NewElement_Title", resourceCulture);
            }
        }
        
        public static string NewElement_Typ {
            get {
                return ResourceManager.GetString("NewElement_Typ", resourceCulture);
            }
        }
        
        public static string Notes_FailedFindConfig {
            get {
                return ResourceManager.GetString("Notes_FailedFindConfig", resourceCulture);
            }
        }
        
        public static string Notes_OpenNewMailFailed {
            get {
                return ResourceManager.GetString("Notes_OpenNewMailFailed", resourceCulture);
            }
        }
        
        public static string Notes_OpenNewMailWithAttachmentsFailed {
            get {
                return ResourceManager.GetString("Notes_OpenNewMailWithAttachmentsFailed", resourceCulture);
            }
        }
        
        public static string OfficeBackStage_CreateEmailLink {
            get {
                return ResourceManager.GetString("OfficeBackStage_CreateEmailLink", resourceCulture);
            }
        }
        
        public static string OfficeBackStage_CreateEmailLink_Bullet1 {
            get {
                return ResourceManager.GetString("OfficeBackStage_CreateEmailLink_Bullet1", resourceCulture);
            }
        }
        
        public static string OfficeBackStage_CreateEmailLink_Bullet2 {
            get {
                return ResourceManager.GetString("OfficeBackStage_CreateEmailLink_Bullet2", resourceCulture);
            }
        }
        
        public static string OfficeBackStage_NotArchived {
            get {
                return ResourceManager.GetString("OfficeBackStage_NotArchived", resourceCulture);
            }
        }
        
        public static string OptionsEnum_CreateLink_File {
            get {
                return ResourceManager.GetString("OptionsEnum_CreateLink_File", resourceCulture);
            }
        }
        
        public static string OptionsEnum_DoItAnyway_File {
            get {
                return ResourceManager.GetString("OptionsEnum_DoItAnyway_File", resourceCulture);
            }
        }
        
        public static string OptionsEnum_Rename_File {
            get {
                return ResourceManager.GetString("OptionsEnum_Rename_File", resourceCulture);
            }
        }
        
        public static string OptionsEnum_Rename_Folder {
            get {
                return ResourceManager.GetString("OptionsEnum_Rename_Folder", resourceCulture);
            }
        }
        
        public static string OptionsEnum_Replace_File {
            get {
                return ResourceManager.GetString("OptionsEnum_Replace_File", resourceCulture);
            }
        }
        
        public static string OptionsEnum_Skip_File {
            get {
                return ResourceManager.GetString("OptionsEnum_Skip_File", resourceCulture);
            }
        }
        
        public static string OptionsEnum_Skip_Folder {
            get {
                return ResourceManager.GetString("OptionsEnum_Skip_Folder", resourceCulture);
            }
        }
        
        public static string OriginalLocation {
            get {
                return ResourceManager.GetString("OriginalLocation", resourceCulture);
            }
        }
        
        public static string Outlook_CreateCalendarFailed {
            get {
                return ResourceManager.GetString("Outlook_CreateCalendarFailed", resourceCulture);
            }
        }
        
        public static string Outlook_CreateTaskFailed {
            get {
                return ResourceManager.GetString("Outlook_CreateTaskFailed", resourceCulture);
            }
        }
        
        public static string Outlook_Emailing {
            get {
                return ResourceManager.GetString("Outlook_Emailing", resourceCulture);
            }
        }
        
        public static string Outlook_NewLinksMailMessage {
            get {
                return ResourceManager.GetString("Outlook_NewLinksMailMessage", resourceCulture);
            }
        }
        
        public static string Outlook_NewMailMessage {
            get {
                return ResourceManager.GetString("Outlook_NewMailMessage", resourceCulture);
            }
        }
        
        public static string Outlook_OpenNewMailFailed {
            get {
                return ResourceManager.GetString("Outlook_OpenNewMailFailed", resourceCulture);
            }
        }
        
        public static string Outlook_OpenNewMailWithAttachmentsFailed {
            get {
                return ResourceManager.GetString("Outlook_OpenNewMailWithAttachmentsFailed", resourceCulture);
            }
        }
        
        public static string Outlook_RestartApplication {
            get {
                return ResourceManager.GetString("Outlook_RestartApplication", resourceCulture);
            }
        }
        
        public static string PagingControl_PageLabel {
            get {
                return ResourceManager.GetString("PagingControl_PageLabel", resourceCulture);
            }
        }
        
        public static string PreferredClient_Outlook_DisplayName {
            get {
                return ResourceManager.GetString("PreferredClient_Outlook_DisplayName", resourceCulture);
            }
        }
        
        public static string PreferredClient_Prompt_DisplayName {
            get {
                return ResourceManager.GetString("PreferredClient_Prompt_DisplayName", resourceCulture);
            }
        }
        
        public static string PreferredClient_Standalone_DisplayName {
            get {
                return ResourceManager.GetString("PreferredClient_Standalone_DisplayName", resourceCulture);
            }
        }
        
        public static string PreferredClient_Web_DisplayName {
            get {
                return ResourceManager.GetString("PreferredClient_Web_DisplayName", resourceCulture);
            }
        }
        
        public static string Preview_Failure_GetDocument {
            get {
                return ResourceManager.GetString("Preview_Failure_GetDocument", resourceCulture);
            }
        }
        
        public static string Preview_Failure_GetPDF {
            get {
                return ResourceManager.GetString("Preview_Failure_GetPDF", resourceCulture);
            }
        }
        
        public static string Preview_Question_SaveNotes {
            get {
                return ResourceManager.GetString("Preview_Question_SaveNotes", resourceCulture);
            }
        }
        
        public static string PstExport_BasefolderName {
            get {
                return ResourceManager.GetString("PstExport_BasefolderName", resourceCulture);
            }
        }
        
        public static string PstExport_Browse {
            get {
                return ResourceManager.GetString("PstExport_Browse", resourceCulture);
            }
        }
        
        public static string PstExport_CreateStructure {
            get {
                return ResourceManager.GetString("PstExport_CreateStructure", resourceCulture);
            }
        }
        
        public static string PstExport_Flat {
            get {
                return ResourceManager.GetString("PstExport_Flat", resourceCulture);
            }
        }
        
        public static string PstExport_FolderStructure {
            get {
                return ResourceManager.GetString("PstExport_FolderStructure", resourceCulture);
            }
        }
        
        public static string PstExport_OutputFile {
            get {
                return ResourceManager.GetString("PstExport_OutputFile", resourceCulture);
            }
        }
        
        public static string PstExport_Resume {
            get {
                return ResourceManager.GetString("PstExport_Resume", resourceCulture);
            }
        }
        
        public static string PstExport_SearchFailedFormat {
            get {
                return ResourceManager.GetString("PstExport_SearchFailedFormat", resourceCulture);
            }
        }
        
        public static string PstExport_SeparatePerUser {
            get {
                return ResourceManager.GetString("PstExport_SeparatePerUser", resourceCulture);
            }
        }
        
        public static string PstExport_Start {
            get {
                return ResourceManager.GetString("PstExport_Start", resourceCulture);
            }
        }
        
        public static string PstExport_StoreTitle {
            get {
                return ResourceManager.GetString("PstExport_StoreTitle", resourceCulture);
            }
        }
        
        public static string PstExport_WindowTitle {
            get {
                return ResourceManager.GetString("PstExport_WindowTitle", resourceCulture);
            }
        }
        
        public static string PstExportCreatingPst {
            get {
                return ResourceManager.GetString("PstExportCreatingPst", resourceCulture);
            }
        }
        
        public static string PstExportExportingMails {
            get {
                return ResourceManager.GetString("PstExportExportingMails", resourceCulture);
            }
        }
        
        public static string PstExportGatherInfo {
            get {
                return ResourceManager.GetString("PstExportGatherInfo", resourceCulture);
            }
        }
        
        public static string PurgeRequest_AddAreYouSureMany {
            get {
                return ResourceManager.GetString("PurgeRequest_AddAreYouSureMany", resourceCulture);
            }
        }
        
        public static string PurgeRequest_AddAreYouSureOne {
            get {
                return ResourceManager.GetString("PurgeRequest_AddAreYouSureOne", resourceCulture);
            }
        }
        
        public static string PurgeRequest_AddAreYouSureUnknown {
            get {
                return ResourceManager.GetString("PurgeRequest_AddAreYouSureUnknown", resourceCulture);
            }
        }
        
        public static string PurgeRequest_AddFromSearchProgress_StepCount {
            get {
                return ResourceManager.GetString("PurgeRequest_AddFromSearchProgress_StepCount", resourceCulture);
            }
        }
        
        public static string PurgeRequest_AddFromSearchProgress_Steps {
            get {
                return ResourceManager.GetString("PurgeRequest_AddFromSearchProgress_Steps", resourceCulture);
            }
        }
        
        public static string PurgeRequest_AddFromSearchProgress_Title {
            get {
                return ResourceManager.GetString("PurgeRequest_AddFromSearchProgress_Title", resourceCulture);
            }
        }
        
        public static string PurgeRequest_ConfigurationError {
            get {
                return ResourceManager.GetString("PurgeRequest_ConfigurationError", resourceCulture);
            }
        }
        
        public static string PurgeRequest_CreateFailed {
            get {
                return ResourceManager.GetString("PurgeRequest_CreateFailed", resourceCulture);
            }
        }
        
        public static string PurgeRequest_CreateTitle {
            get {
                return ResourceManager.GetString("PurgeRequest_CreateTitle", resourceCulture);
            }
        }
        
        public static string PurgeRequest_ErrorAdd {
            get {
                return ResourceManager.GetString("PurgeRequest_ErrorAdd", resourceCulture);
            }
        }
        
        public static string PurgeRequest_ErrorCancel {
            get {
                return ResourceManager.GetString("PurgeRequest_ErrorCancel", resourceCulture);
            }
        }
        
        public static string PurgeRequest_ErrorFinish {
            get {
                return ResourceManager.GetString("PurgeRequest_ErrorFinish", resourceCulture);
            }
        }
        
        public static string PurgeRequest_ErrorFinishWorkflowConfig {
            get {
                return ResourceManager.GetString("PurgeRequest_ErrorFinishWorkflowConfig", resourceCulture);
            }
        }
        
        public static string PurgeRequest_NotAllowedOrStarted {
            get {
                return ResourceManager.GetString("PurgeRequest_NotAllowedOrStarted", resourceCulture);
            }
        }
        
        public static string PurgeRequest_NotFound {
            get {
                return ResourceManager.GetString("PurgeRequest_NotFound", resourceCulture);
            }
        }
        
        public static string PurgeRequest_SuccessAdd {
            get {
                return ResourceManager.GetString("PurgeRequest_SuccessAdd", resourceCulture);
            }
        }
        
        public static string PurgeRequest_SuccessAddBackground {
            get {
                return ResourceManager.GetString("PurgeRequest_SuccessAddBackground", resourceCulture);
            }
        }
        
        public static string QueryHints_Expander {
            get {
                return ResourceManager.GetString("QueryHints_Expander", resourceCulture);
            }
        }
        
        public static string QueryHints_Export {
            get {
                return ResourceManager.GetString("QueryHints_Export", resourceCulture);
            }
        }
        
        public static string QueryHints_Export_Successfull {
            get {
                return ResourceManager.GetString("QueryHints_Export_Successfull", resourceCulture);
            }
        }
        
        public static string QueryHints_Import {
            get {
                return ResourceManager.GetString("QueryHints_Import", resourceCulture);
            }
        }
        
        public static string QueryHints_Import_Failed {
            get {
                return ResourceManager.GetString("QueryHints_Import_Failed", resourceCulture);
            }
        }
        
        public static string QueryHints_Import_Question {
            get {
                return ResourceManager.GetString("QueryHints_Import_Question", resourceCulture);
            }
        }
        
        public static string QueryHints_Import_Successfull {
            get {
                return ResourceManager.GetString("QueryHints_Import_Successfull", resourceCulture);
            }
        }
        
        public static string Question_LoadTreeItemChilds {
            get {
                return ResourceManager.GetString("Question_LoadTreeItemChilds", resourceCulture);
            }
        }
        
        public static string Question_RestartOutlook {
            get {
                return ResourceManager.GetString("Question_RestartOutlook", resourceCulture);
            }
        }
        
        public static string Question_RestartStandalone {
            get {
                return ResourceManager.GetString("Question_RestartStandalone", resourceCulture);
            }
        }
        
        public static string Rating_Hate {
            get {
                return ResourceManager.GetString("Rating_Hate", resourceCulture);
            }
        }
        
        public static string Rating_Like {
            get {
                return ResourceManager.GetString("Rating_Like", resourceCulture);
            }
        }
        
        public static string Rating_Title {
            get {
                return ResourceManager.GetString("Rating_Title", resourceCulture);
            }
        }
        
        public static string RecycledDocumentsFolderName {
            get {
                return ResourceManager.GetString("RecycledDocumentsFolderName", resourceCulture);
            }
        }
        
        public static string RelatedDocuments_Title {
            get {
                return ResourceManager.GetString("RelatedDocuments_Title", resourceCulture);
            }
        }
        
        public static string Reminder_CalendarButton {
            get {
                return ResourceManager.GetString("Reminder_CalendarButton", resourceCulture);
            }
        }
        
        public static string Reminder_CalendarButtonToolTip {
            get {
                return ResourceManager.GetString("Reminder_CalendarButtonToolTip", resourceCulture);
            }
        }
        
        public static string Reminder_CalendarCopied {
            get {
                return ResourceManager.GetString("Reminder_CalendarCopied", resourceCulture);
            }
        }
        
        public static string Reminder_CalendarError {
            get {
                return ResourceManager.GetString("Reminder_CalendarError", resourceCulture);
            }
        }
        
        public static string Reminder_ErrorLoading {
            get {
                return ResourceManager.GetString("Reminder_ErrorLoading", resourceCulture);
            }
        }
        
        public static string Reminder_NoNotification {
            get {
                return ResourceManager.GetString("Reminder_NoNotification", resourceCulture);
            }
        }
        
        public static string Reminder_ReasonEmpty {
            get {
                return ResourceManager.GetString("Reminder_ReasonEmpty", resourceCulture);
            }
        }
        
        public static string Reminder_RecipientEmpty {
            get {
                return ResourceManager.GetString("Reminder_RecipientEmpty", resourceCulture);
            }
        }
        
        public static string ReminderList_Button_ShowTimeline_Label {
            get {
                return ResourceManager.GetString("ReminderList_Button_ShowTimeline_Label", resourceCulture);
            }
        }
        
        public static string ReportPortalWindow_Title {
            get {
                return ResourceManager.GetString("ReportPortalWindow_Title", resourceCulture);
            }
        }
        
        public static string SAYTSuggestionCount {
            get {
                return ResourceManager.GetString("SAYTSuggestionCount", resourceCulture);
            }
        }
        
        public static string SAYTSuggestionNoResults {
            get {
                return ResourceManager.GetString("SAYTSuggestionNoResults", resourceCulture);
            }
        }
        
        public static string SAYTSuggestionScore {
            get {
                return ResourceManager.GetString("SAYTSuggestionScore", resourceCulture);
            }
        }
        
        public static string SAYTSuggestionText {
            get {
                return ResourceManager.GetString("SAYTSuggestionText", resourceCulture);
            }
        }
        
        public static string Search_DidYouMean {
            get {
                return ResourceManager.GetString("Search_DidYouMean", resourceCulture);
            }
        }
        
        public static string Search_CyroRelStatus_InvalidArgument {
            get {
                return ResourceManager.GetString("Search_CyroRelStatus_InvalidArgument", resourceCulture);
            }
        }
        
        public static string Search_CyroRelStatus_SearchResultLimitReached {
            get {
                return ResourceManager.GetString("Search_CyroRelStatus_SearchResultLimitReached", resourceCulture);
            }
        }
        
        public static string Search_CyroRelStatus_SearchValueExpansionLimitReached {
            get {
                return ResourceManager.GetString("Search_CyroRelStatus_SearchValueExpansionLimitReached", resourceCulture);
            }
        }
        
        public static string Search_CyroRelStatus_UnknownError {
            get {
                return ResourceManager.GetString("Search_CyroRelStatus_UnknownError", resourceCulture);
            }
        }
        
        public static string Search_Next {
            get {
                return ResourceManager.GetString("Search_Next", resourceCulture);
            }
        }
        
        public static string Search_NotValid {
            get {
                return ResourceManager.GetString("Search_NotValid", resourceCulture);
            }
        }
        
        public static string Search_Previous {
            get {
                return ResourceManager.GetString("Search_Previous", resourceCulture);
            }
        }
        
        public static string Search_Search {
            get {
                return ResourceManager.GetString("Search_Search", resourceCulture);
            }
        }
        
        public static string Search_SortAscending {
            get {
                return ResourceManager.GetString("Search_SortAscending", resourceCulture);
            }
        }
        
        public static string Search_SortDescending {
            get {
                return ResourceManager.GetString("Search_SortDescending", resourceCulture);
            }
        }
        
        public static string SearchAttributeOperator_Contains {
            get {
                return ResourceManager.GetString("SearchAttributeOperator_Contains", resourceCulture);
            }
        }
        
        public static string SearchAttributeOperator_EndsWith {
            get {
                return ResourceManager.GetString("SearchAttributeOperator_EndsWith", resourceCulture);
            }
        }
        
        public static string SearchAttributeOperator_From {
            get {
                return ResourceManager.GetString("SearchAttributeOperator_From", resourceCulture);
            }
        }
        
        public static string SearchAttributeOperator_StartsWith {
            get {
                return ResourceManager.GetString("SearchAttributeOperator_StartsWith", resourceCulture);
            }
        }
        
        public static string SearchAttributeOperator_To {
            get {
                return ResourceManager.GetString("SearchAttributeOperator_To", resourceCulture);
            }
        }
        
        public static string SearchAttributeType_CreationDate {
            get {
                return ResourceManager.GetString("SearchAttributeType_CreationDate", resourceCulture);
            }
        }
        
        public static string SearchAttributeType_FileSize {
            get {
                return ResourceManager.GetString("SearchAttributeType_FileSize", resourceCulture);
            }
        }
        
        public static string SearchAttributeType_LastModifiedDate {
            get {
                return ResourceManager.GetString("SearchAttributeType_LastModifiedDate", resourceCulture);
            }
        }
        
        public static string SearchAttributeType_Type {
            get {
                return ResourceManager.GetString("SearchAttributeType_Type", resourceCulture);
            }
        }
        
        public static string SearchForm_CalendarButton {
            get {
                return ResourceManager.GetString("SearchForm_CalendarButton", resourceCulture);
            }
        }
        
        public static string SearchForm_CalendarButtonToolTip {
            get {
                return ResourceManager.GetString("SearchForm_CalendarButtonToolTip", resourceCulture);
            }
        }
        
        public static string SearchForm_CannotBeZeroOrEmpty {
            get {
                return ResourceManager.GetString("SearchForm_CannotBeZeroOrEmpty", resourceCulture);
            }
        }
        
        public static string SearchForm_CannotBeZeroOrEmptyFormat {
            get {
                return ResourceManager.GetString("SearchForm_CannotBeZeroOrEmptyFormat", resourceCulture);
            }
        }
        
        public static string SearchForm_CloseForm {
            get {
                return ResourceManager.GetString("SearchForm_CloseForm", resourceCulture);
            }
        }
        
        public static string SearchForm_EditButton {
            get {
                return ResourceManager.GetString("SearchForm_EditButton", resourceCulture);
            }
        }
        
        public static string SearchForm_ExpectingArea {
            get {
                return ResourceManager.GetString("SearchForm_ExpectingArea", resourceCulture);
            }
        }
        
        public static string SearchForm_ExpectingPoint {
            get {
                return ResourceManager.GetString("SearchForm_ExpectingPoint", resourceCulture);
            }
        }
        
        public static string SearchForm_InvalidValue {
            get {
                return ResourceManager.GetString("SearchForm_InvalidValue", resourceCulture);
            }
        }
        
        public static string SearchForm_InvalidValueFormat {
            get {
                return ResourceManager.GetString("SearchForm_InvalidValueFormat", resourceCulture);
            }
        }
        
        public static string SearchForm_SearchButton {
            get {
                return ResourceManager.GetString("SearchForm_SearchButton", resourceCulture);
            }
        }
        
        public static string SearchForm_ValidateNotEmpty {
            get {
                return ResourceManager.GetString("SearchForm_ValidateNotEmpty", resourceCulture);
            }
        }
        
        public static string SearchForm_ValidateNotEmptyFormat {
            get {
                return ResourceManager.GetString("SearchForm_ValidateNotEmptyFormat", resourceCulture);
            }
        }
        
        public static string SearchFormAttributeWizardViewModel_SearchBox_DefaultCaption {
            get {
                return ResourceManager.GetString("SearchFormAttributeWizardViewModel_SearchBox_DefaultCaption", resourceCulture);
            }
        }
        
        public static string SearchFormField_MoreButton {
            get {
                return ResourceManager.GetString("SearchFormField_MoreButton", resourceCulture);
            }
        }
        
        public static string SearchFormFieldDisplayTypeEnum_Contains {
            get {
                return ResourceManager.GetString("SearchFormFieldDisplayTypeEnum_Contains", resourceCulture);
            }
        }
        
        public static string SearchFormFieldDisplayTypeEnum_Contextor {
            get {
                return ResourceManager.GetString("SearchFormFieldDisplayTypeEnum_Contextor", resourceCulture);
            }
        }
        
        public static string SearchFormFieldDisplayTypeEnum_ContextorContains {
            get {
                return ResourceManager.GetString("SearchFormFieldDisplayTypeEnum_ContextorContains", resourceCulture);
            }
        }
        
        public static string SearchFormFieldDisplayTypeEnum_EndsWith {
            get {
                return ResourceManager.GetString("SearchFormFieldDisplayTypeEnum_EndsWith", resourceCulture);
            }
        }
        
        public static string SearchFormFieldDisplayTypeEnum_Equals {
            get {
                return ResourceManager.GetString("SearchFormFieldDisplayTypeEnum_Equals", resourceCulture);
            }
        }
        
        public static string SearchFormFieldDisplayTypeEnum_EqualsWithTime {
            get {
                return ResourceManager.GetString("SearchFormFieldDisplayTypeEnum_EqualsWithTime", resourceCulture);
            }
        }
    }
}
