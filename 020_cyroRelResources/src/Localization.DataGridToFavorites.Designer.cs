#pragma warning disable 1591

namespace cyroRel.Resources {
    public partial class Localization {
        
        public static string DataGrid_ContextMenu_LayoutAdjust {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_LayoutAdjust", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_LayoutSave {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_LayoutSave", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_LayoutSaveUser {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_LayoutSaveUser", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_LikeIt {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_LikeIt", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Lock {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Lock", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_MoreFunctions {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_MoreFunctions", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_NewDocument {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_NewDocument", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_NewDocumentAsLink {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_NewDocumentAsLink", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_NewDocumentWithTemplate {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_NewDocumentWithTemplate", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_NewEmailWithAttachments {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_NewEmailWithAttachments", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_NewEmailWithLinks {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_NewEmailWithLinks", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_NewEmailWithTemplate {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_NewEmailWithTemplate", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Open {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Open", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_OpenWFCases {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_OpenWFCases", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_OrderBy {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_OrderBy", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Paste {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Paste", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_RelatedDocuments {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_RelatedDocuments", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_RelatedDocumentsDiagram {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_RelatedDocumentsDiagram", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Restore_Document {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Restore_Document", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Revisioning {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Revisioning", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_SaveAs {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_SaveAs", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Security {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Security", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Share {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Share", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_SortInvert {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_SortInvert", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Subscribe {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Subscribe", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Unlock {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Unlock", resourceCulture);
            }
        }
        
        public static string DataGrid_ContextMenu_Unsubscribe {
            get {
                return ResourceManager.GetString("DataGrid_ContextMenu_Unsubscribe", resourceCulture);
            }
        }
        
        public static string DataGrid_Open_HyperLink {
            get {
                return ResourceManager.GetString("DataGrid_Open_HyperLink", resourceCulture);
            }
        }
        
        public static string DataGrid_Open_HyperLink_NoLink {
            get {
                return ResourceManager.GetString("DataGrid_Open_HyperLink_NoLink", resourceCulture);
            }
        }
        
        public static string DateTimeResolution_Truncate_10min_DisplayName {
            get {
                return ResourceManager.GetString("DateTimeResolution_Truncate_10min_DisplayName", resourceCulture);
            }
        }
        
        public static string DateTimeResolution_Truncate_15min_DisplayName {
            get {
                return ResourceManager.GetString("DateTimeResolution_Truncate_15min_DisplayName", resourceCulture);
            }
        }
        
        public static string DateTimeResolution_Truncate_1min_DisplayName {
            get {
                return ResourceManager.GetString("DateTimeResolution_Truncate_1min_DisplayName", resourceCulture);
            }
        }
        
        public static string DateTimeResolution_Truncate_30min_DisplayName {
            get {
                return ResourceManager.GetString("DateTimeResolution_Truncate_30min_DisplayName", resourceCulture);
            }
        }
        
        public static string DateTimeResolution_Truncate_5min_DisplayName {
            get {
                return ResourceManager.GetString("DateTimeResolution_Truncate_5min_DisplayName", resourceCulture);
            }
        }
        
        public static string Delete_DocumentDefinitely_Error_CouldNotDelete {
            get {
                return ResourceManager.GetString("Delete_DocumentDefinitely_Error_CouldNotDelete", resourceCulture);
            }
        }
        
        public static string Delete_DocumentDefinitely_Error_ReasonProtected {
            get {
                return ResourceManager.GetString("Delete_DocumentDefinitely_Error_ReasonProtected", resourceCulture);
            }
        }
        
        public static string Delete_DocumentDefinitely_Error_WantToContinueOrCancel {
            get {
                return ResourceManager.GetString("Delete_DocumentDefinitely_Error_WantToContinueOrCancel", resourceCulture);
            }
        }
        
        public static string Delete_DocumentDefinitely_Label {
            get {
                return ResourceManager.GetString("Delete_DocumentDefinitely_Label", resourceCulture);
            }
        }
        
        public static string Delete_DocumentDefinitely_ReportDeleted {
            get {
                return ResourceManager.GetString("Delete_DocumentDefinitely_ReportDeleted", resourceCulture);
            }
        }
        
        public static string Delete_DocumentDefinitely_ReportDeleting {
            get {
                return ResourceManager.GetString("Delete_DocumentDefinitely_ReportDeleting", resourceCulture);
            }
        }
        
        public static string Delete_DocumentDefinitely_ReportFailed {
            get {
                return ResourceManager.GetString("Delete_DocumentDefinitely_ReportFailed", resourceCulture);
            }
        }
        
        public static string Delete_DocumentDefinitely_ReportPurged {
            get {
                return ResourceManager.GetString("Delete_DocumentDefinitely_ReportPurged", resourceCulture);
            }
        }
        
        public static string Delete_DocumentDefinitelyMessages {
            get {
                return ResourceManager.GetString("Delete_DocumentDefinitelyMessages", resourceCulture);
            }
        }
        
        public static string Delete_DocumentMessage {
            get {
                return ResourceManager.GetString("Delete_DocumentMessage", resourceCulture);
            }
        }
        
        public static string Delete_DocumentsDefinitelyMessages {
            get {
                return ResourceManager.GetString("Delete_DocumentsDefinitelyMessages", resourceCulture);
            }
        }
        
        public static string Delete_DocumentsMessage {
            get {
                return ResourceManager.GetString("Delete_DocumentsMessage", resourceCulture);
            }
        }
        
        public static string Delete_DocumentWithLinksFormat {
            get {
                return ResourceManager.GetString("Delete_DocumentWithLinksFormat", resourceCulture);
            }
        }
        
        public static string Delete_ElementDefinitely_Question {
            get {
                return ResourceManager.GetString("Delete_ElementDefinitely_Question", resourceCulture);
            }
        }
        
        public static string Delete_ElementMessage {
            get {
                return ResourceManager.GetString("Delete_ElementMessage", resourceCulture);
            }
        }
        
        public static string Delete_ElementsDefinitely_Question {
            get {
                return ResourceManager.GetString("Delete_ElementsDefinitely_Question", resourceCulture);
            }
        }
        
        public static string Delete_ItemsMessage {
            get {
                return ResourceManager.GetString("Delete_ItemsMessage", resourceCulture);
            }
        }
        
        public static string Delete_LockedItem {
            get {
                return ResourceManager.GetString("Delete_LockedItem", resourceCulture);
            }
        }
        
        public static string Delete_LockedOne {
            get {
                return ResourceManager.GetString("Delete_LockedOne", resourceCulture);
            }
        }
        
        public static string Delete_LockedSome {
            get {
                return ResourceManager.GetString("Delete_LockedSome", resourceCulture);
            }
        }
        
        public static string Delete_TitleDocument {
            get {
                return ResourceManager.GetString("Delete_TitleDocument", resourceCulture);
            }
        }
        
        public static string Delete_TitleDocumentDefinitely {
            get {
                return ResourceManager.GetString("Delete_TitleDocumentDefinitely", resourceCulture);
            }
        }
        
        public static string Delete_TitleElement {
            get {
                return ResourceManager.GetString("Delete_TitleElement", resourceCulture);
            }
        }
        
        public static string Delete_TitleItems {
            get {
                return ResourceManager.GetString("Delete_TitleItems", resourceCulture);
            }
        }
        
        public static string DeleteDocument_Locked {
            get {
                return ResourceManager.GetString("DeleteDocument_Locked", resourceCulture);
            }
        }
        
        public static string DeleteVersions_Failed {
            get {
                return ResourceManager.GetString("DeleteVersions_Failed", resourceCulture);
            }
        }
        
        public static string DeleteVersions_Failed_RetentionDate {
            get {
                return ResourceManager.GetString("DeleteVersions_Failed_RetentionDate", resourceCulture);
            }
        }
        
        public static string DeleteVersions_LatestVersion {
            get {
                return ResourceManager.GetString("DeleteVersions_LatestVersion", resourceCulture);
            }
        }
        
        public static string DeleteVersions_Locked {
            get {
                return ResourceManager.GetString("DeleteVersions_Locked", resourceCulture);
            }
        }
        
        public static string DeleteVersions_Question {
            get {
                return ResourceManager.GetString("DeleteVersions_Question", resourceCulture);
            }
        }
        
        public static string DeleteVersions_Successfully {
            get {
                return ResourceManager.GetString("DeleteVersions_Successfully", resourceCulture);
            }
        }
        
        public static string DocHistory_CompareButton {
            get {
                return ResourceManager.GetString("DocHistory_CompareButton", resourceCulture);
            }
        }
        
        public static string DocHistory_Title {
            get {
                return ResourceManager.GetString("DocHistory_Title", resourceCulture);
            }
        }
        
        public static string DocInNewFolder_ErrorRetrievingFileFormat {
            get {
                return ResourceManager.GetString("DocInNewFolder_ErrorRetrievingFileFormat", resourceCulture);
            }
        }
        
        public static string DocListPagingEnabled {
            get {
                return ResourceManager.GetString("DocListPagingEnabled", resourceCulture);
            }
        }
        
        public static string DocPreview_Button_Close_ToolTip {
            get {
                return ResourceManager.GetString("DocPreview_Button_Close_ToolTip", resourceCulture);
            }
        }
        
        public static string DocPreview_Button_FitWidth_Tooltip {
            get {
                return ResourceManager.GetString("DocPreview_Button_FitWidth_Tooltip", resourceCulture);
            }
        }
        
        public static string DocPreview_Button_Maximize_ToolTip {
            get {
                return ResourceManager.GetString("DocPreview_Button_Maximize_ToolTip", resourceCulture);
            }
        }
        
        public static string DocPreview_Button_NextDocument_ToolTip {
            get {
                return ResourceManager.GetString("DocPreview_Button_NextDocument_ToolTip", resourceCulture);
            }
        }
        
        public static string DocPreview_Button_NextPage_ToolTip {
            get {
                return ResourceManager.GetString("DocPreview_Button_NextPage_ToolTip", resourceCulture);
            }
        }
        
        public static string DocPreview_Button_Open {
            get {
                return ResourceManager.GetString("DocPreview_Button_Open", resourceCulture);
            }
        }
        
        public static string DocPreview_Button_Pin_Tooltip_Pin {
            get {
                return ResourceManager.GetString("DocPreview_Button_Pin_Tooltip_Pin", resourceCulture);
            }
        }
        
        public static string DocPreview_Button_Pin_Tooltip_PinNotes {
            get {
                return ResourceManager.GetString("DocPreview_Button_Pin_Tooltip_PinNotes", resourceCulture);
            }
        }
        
        public static string DocPreview_Button_Pin_Tooltip_UnPin {
            get {
                return ResourceManager.GetString("DocPreview_Button_Pin_Tooltip_UnPin", resourceCulture);
            }
        }
        
        public static string DocPreview_Button_Pin_Tooltip_UnPinNotes {
            get {
                return ResourceManager.GetString("DocPreview_Button_Pin_Tooltip_UnPinNotes", resourceCulture);
            }
        }
        
        public static string DocPreview_Button_PreviousDocument_ToolTip {
            get {
                return ResourceManager.GetString("DocPreview_Button_PreviousDocument_ToolTip", resourceCulture);
            }
        }
        
        public static string DocPreview_Button_PreviousPage_ToolTip {
            get {
                return ResourceManager.GetString("DocPreview_Button_PreviousPage_ToolTip", resourceCulture);
            }
        }
        
        public static string DocPreview_Button_Rotate_ToolTip {
            get {
                return ResourceManager.GetString("DocPreview_Button_Rotate_ToolTip", resourceCulture);
            }
        }
        
        public static string DocPreview_Heading_Document_Attributes {
            get {
                return ResourceManager.GetString("DocPreview_Heading_Document_Attributes", resourceCulture);
            }
        }
        
        public static string DocumentBasket_ClearAll {
            get {
                return ResourceManager.GetString("DocumentBasket_ClearAll", resourceCulture);
            }
        }
        
        public static string DocumentBasket_SelectAction {
            get {
                return ResourceManager.GetString("DocumentBasket_SelectAction", resourceCulture);
            }
        }
        
        public static string DocumentBasket_Title {
            get {
                return ResourceManager.GetString("DocumentBasket_Title", resourceCulture);
            }
        }
        
        public static string DocumentLock_Failed {
            get {
                return ResourceManager.GetString("DocumentLock_Failed", resourceCulture);
            }
        }
        
        public static string DocumentLock_Failed_IsCheckedout {
            get {
                return ResourceManager.GetString("DocumentLock_Failed_IsCheckedout", resourceCulture);
            }
        }
        
        public static string DocumentLock_Label {
            get {
                return ResourceManager.GetString("DocumentLock_Label", resourceCulture);
            }
        }
        
        public static string DocumentPasteAdLink_Error_LinkDocument {
            get {
                return ResourceManager.GetString("DocumentPasteAdLink_Error_LinkDocument", resourceCulture);
            }
        }
        
        public static string DocumentPasteAsLink_Failed {
            get {
                return ResourceManager.GetString("DocumentPasteAsLink_Failed", resourceCulture);
            }
        }
        
        public static string DocumentPasteAsLink_Failed_DocumentExists {
            get {
                return ResourceManager.GetString("DocumentPasteAsLink_Failed_DocumentExists", resourceCulture);
            }
        }
        
        public static string DocumentPasteAsLink_Failed_NameExists {
            get {
                return ResourceManager.GetString("DocumentPasteAsLink_Failed_NameExists", resourceCulture);
            }
        }
        
        public static string DocumentPasteAsLink_Label {
            get {
                return ResourceManager.GetString("DocumentPasteAsLink_Label", resourceCulture);
            }
        }
        
        public static string DocumentRestore_Failed {
            get {
                return ResourceManager.GetString("DocumentRestore_Failed", resourceCulture);
            }
        }
        
        public static string DocumentRights_NoRight {
            get {
                return ResourceManager.GetString("DocumentRights_NoRight", resourceCulture);
            }
        }
        
        public static string DocumentStartWFQuickCommandAction {
            get {
                return ResourceManager.GetString("DocumentStartWFQuickCommandAction", resourceCulture);
            }
        }
        
        public static string DocumentSubscribe_Label {
            get {
                return ResourceManager.GetString("DocumentSubscribe_Label", resourceCulture);
            }
        }
        
        public static string DocumentUnlock_Failed {
            get {
                return ResourceManager.GetString("DocumentUnlock_Failed", resourceCulture);
            }
        }
        
        public static string DocumentUnlock_Failed_IsCheckedout {
            get {
                return ResourceManager.GetString("DocumentUnlock_Failed_IsCheckedout", resourceCulture);
            }
        }
        
        public static string DocumentUnlock_Label {
            get {
                return ResourceManager.GetString("DocumentUnlock_Label", resourceCulture);
            }
        }
        
        public static string DocumentUnsubscribe_Label {
            get {
                return ResourceManager.GetString("DocumentUnsubscribe_Label", resourceCulture);
            }
        }
        
        public static string DuplicatesWindow_AbortToolTip {
            get {
                return ResourceManager.GetString("DuplicatesWindow_AbortToolTip", resourceCulture);
            }
        }
        
        public static string DuplicatesWindow_ArchiveToolTip {
            get {
                return ResourceManager.GetString("DuplicatesWindow_ArchiveToolTip", resourceCulture);
            }
        }
        
        public static string DuplicatesWindow_Document {
            get {
                return ResourceManager.GetString("DuplicatesWindow_Document", resourceCulture);
            }
        }
        
        public static string DuplicatesWindow_Header {
            get {
                return ResourceManager.GetString("DuplicatesWindow_Header", resourceCulture);
            }
        }
        
        public static string DuplicatesWindow_SkipToolTip {
            get {
                return ResourceManager.GetString("DuplicatesWindow_SkipToolTip", resourceCulture);
            }
        }
        
        public static string DuplicatesWindow_Target {
            get {
                return ResourceManager.GetString("DuplicatesWindow_Target", resourceCulture);
            }
        }
        
        public static string DuplicatesWindow_Title {
            get {
                return ResourceManager.GetString("DuplicatesWindow_Title", resourceCulture);
            }
        }
        
        public static string EmailExportCreatingPst {
            get {
                return ResourceManager.GetString("EmailExportCreatingPst", resourceCulture);
            }
        }
        
        public static string EmailExportExportingEmails {
            get {
                return ResourceManager.GetString("EmailExportExportingEmails", resourceCulture);
            }
        }
        
        public static string EmailExportFail {
            get {
                return ResourceManager.GetString("EmailExportFail", resourceCulture);
            }
        }
        
        public static string EmailExportGatheringInformation {
            get {
                return ResourceManager.GetString("EmailExportGatheringInformation", resourceCulture);
            }
        }
        
        public static string EmailExportSuccess {
            get {
                return ResourceManager.GetString("EmailExportSuccess", resourceCulture);
            }
        }
        
        public static string EmailPreferredClient_Notes_DisplayName {
            get {
                return ResourceManager.GetString("EmailPreferredClient_Notes_DisplayName", resourceCulture);
            }
        }
        
        public static string EmailPreferredClient_Outlook_DisplayName {
            get {
                return ResourceManager.GetString("EmailPreferredClient_Outlook_DisplayName", resourceCulture);
            }
        }
        
        public static string EmailPreferredClient_Prompt_DisplayName {
            get {
                return ResourceManager.GetString("EmailPreferredClient_Prompt_DisplayName", resourceCulture);
            }
        }
        
        public static string Enum_DocumentVisibility_DocumentGrid {
            get {
                return ResourceManager.GetString("Enum_DocumentVisibility_DocumentGrid", resourceCulture);
            }
        }
        
        public static string Enum_DocumentVisibility_DocumentToolTip {
            get {
                return ResourceManager.GetString("Enum_DocumentVisibility_DocumentToolTip", resourceCulture);
            }
        }
        
        public static string Enum_DocumentVisibility_EditClassification {
            get {
                return ResourceManager.GetString("Enum_DocumentVisibility_EditClassification", resourceCulture);
            }
        }
        
        public static string Enum_DocumentVisibility_NewClassification {
            get {
                return ResourceManager.GetString("Enum_DocumentVisibility_NewClassification", resourceCulture);
            }
        }
        
        public static string Enum_DocumentVisibility_Properties {
            get {
                return ResourceManager.GetString("Enum_DocumentVisibility_Properties", resourceCulture);
            }
        }
        
        public static string Enum_DocumentVisibility_SearchResult {
            get {
                return ResourceManager.GetString("Enum_DocumentVisibility_SearchResult", resourceCulture);
            }
        }
        
        public static string Enum_DocumentVisibility_VersionGrid {
            get {
                return ResourceManager.GetString("Enum_DocumentVisibility_VersionGrid", resourceCulture);
            }
        }
        
        public static string Enum_ElementVisibility_EditClassification {
            get {
                return ResourceManager.GetString("Enum_ElementVisibility_EditClassification", resourceCulture);
            }
        }
        
        public static string Enum_ElementVisibility_ElementToolTip {
            get {
                return ResourceManager.GetString("Enum_ElementVisibility_ElementToolTip", resourceCulture);
            }
        }
        
        public static string Enum_ElementVisibility_NewClassification {
            get {
                return ResourceManager.GetString("Enum_ElementVisibility_NewClassification", resourceCulture);
            }
        }
        
        public static string Enum_ElementVisibility_Properties {
            get {
                return ResourceManager.GetString("Enum_ElementVisibility_Properties", resourceCulture);
            }
        }
        
        public static string Enum_ElementVisibility_SearchResult {
            get {
                return ResourceManager.GetString("Enum_ElementVisibility_SearchResult", resourceCulture);
            }
        }
        
        public static string Error_Cannot_Continue {
            get {
                return ResourceManager.GetString("Error_Cannot_Continue", resourceCulture);
            }
        }
        
        public static string Export_CSVCulturesToolTip {
            get {
                return ResourceManager.GetString("Export_CSVCulturesToolTip", resourceCulture);
            }
        }
        
        public static string Export_CSVDelimiterComma {
            get {
                return ResourceManager.GetString("Export_CSVDelimiterComma", resourceCulture);
            }
        }
        
        public static string Export_CSVDelimiterOther {
            get {
                return ResourceManager.GetString("Export_CSVDelimiterOther", resourceCulture);
            }
        }
        
        public static string Export_CSVDelimiterSemicolon {
            get {
                return ResourceManager.GetString("Export_CSVDelimiterSemicolon", resourceCulture);
            }
        }
        
        public static string Export_CSVDelimitersLabel {
            get {
                return ResourceManager.GetString("Export_CSVDelimitersLabel", resourceCulture);
            }
        }
        
        public static string Export_CSVDelimiterSpace {
            get {
                return ResourceManager.GetString("Export_CSVDelimiterSpace", resourceCulture);
            }
        }
        
        public static string Export_CSVDelimiterTab {
            get {
                return ResourceManager.GetString("Export_CSVDelimiterTab", resourceCulture);
            }
        }
        
        public static string Export_CSVEncodingsToolTip {
            get {
                return ResourceManager.GetString("Export_CSVEncodingsToolTip", resourceCulture);
            }
        }
        
        public static string Export_CSVFetchFormats {
            get {
                return ResourceManager.GetString("Export_CSVFetchFormats", resourceCulture);
            }
        }
        
        public static string Export_CSVFormatDecimalComma {
            get {
                return ResourceManager.GetString("Export_CSVFormatDecimalComma", resourceCulture);
            }
        }
        
        public static string Export_CSVFormatDecimalCommaToolTip {
            get {
                return ResourceManager.GetString("Export_CSVFormatDecimalCommaToolTip", resourceCulture);
            }
        }
        
        public static string Export_CSVFormatDecimalDot {
            get {
                return ResourceManager.GetString("Export_CSVFormatDecimalDot", resourceCulture);
            }
        }
        
        public static string Export_CSVFormatDecimalDotToolTip {
            get {
                return ResourceManager.GetString("Export_CSVFormatDecimalDotToolTip", resourceCulture);
            }
        }
        
        public static string Export_CSVFormatting {
            get {
                return ResourceManager.GetString("Export_CSVFormatting", resourceCulture);
            }
        }
        
        public static string Export_CSVFoundFormat {
            get {
                return ResourceManager.GetString("Export_CSVFoundFormat", resourceCulture);
            }
        }
        
        public static string Export_CSVIcludeSEP_ToolTip {
            get {
                return ResourceManager.GetString("Export_CSVIcludeSEP_ToolTip", resourceCulture);
            }
        }
        
        public static string Export_CSVLabel {
            get {
                return ResourceManager.GetString("Export_CSVLabel", resourceCulture);
            }
        }
        
        public static string Export_CSVQueryFormats {
            get {
                return ResourceManager.GetString("Export_CSVQueryFormats", resourceCulture);
            }
        }
        
        public static string Export_CSVQueryTooManyColumns {
            get {
                return ResourceManager.GetString("Export_CSVQueryTooManyColumns", resourceCulture);
            }
        }
        
        public static string Export_CSVQueryTooManyElementFormats {
            get {
                return ResourceManager.GetString("Export_CSVQueryTooManyElementFormats", resourceCulture);
            }
        }
        
        public static string Export_ExportOptions {
            get {
                return ResourceManager.GetString("Export_ExportOptions", resourceCulture);
            }
        }
        
        public static string Export_IncludeBreadcrumb {
            get {
                return ResourceManager.GetString("Export_IncludeBreadcrumb", resourceCulture);
            }
        }
        
        public static string Export_IncludeBreadcrumb_ToolTip {
            get {
                return ResourceManager.GetString("Export_IncludeBreadcrumb_ToolTip", resourceCulture);
            }
        }
        
        public static string Export_IncludeItemUri {
            get {
                return ResourceManager.GetString("Export_IncludeItemUri", resourceCulture);
            }
        }
        
        public static string Export_IncludeItemUri_ToolTip {
            get {
                return ResourceManager.GetString("Export_IncludeItemUri_ToolTip", resourceCulture);
            }
        }
        
        public static string Export_IncludeType {
            get {
                return ResourceManager.GetString("Export_IncludeType", resourceCulture);
            }
        }
        
        public static string Export_IncludeType_ToolTip {
            get {
                return ResourceManager.GetString("Export_IncludeType_ToolTip", resourceCulture);
            }
        }
        
        public static string Export_PSTLabel {
            get {
                return ResourceManager.GetString("Export_PSTLabel", resourceCulture);
            }
        }
        
        public static string Export_SelectionLabel {
            get {
                return ResourceManager.GetString("Export_SelectionLabel", resourceCulture);
            }
        }
        
        public static string ExportMailbox {
            get {
                return ResourceManager.GetString("ExportMailbox", resourceCulture);
            }
        }
        
        public static string ExportToExcel {
            get {
                return ResourceManager.GetString("ExportToExcel", resourceCulture);
            }
        }
        
        public static string Failure_ActivateDocument {
            get {
                return ResourceManager.GetString("Failure_ActivateDocument", resourceCulture);
            }
        }
        
        public static string Failure_AddCategoryToMail {
            get {
                return ResourceManager.GetString("Failure_AddCategoryToMail", resourceCulture);
            }
        }
        
        public static string Failure_AttributNotFound {
            get {
                return ResourceManager.GetString("Failure_AttributNotFound", resourceCulture);
            }
        }
        
        public static string Failure_CantFindPlugin {
            get {
                return ResourceManager.GetString("Failure_CantFindPlugin", resourceCulture);
            }
        }
        
        public static string Failure_CantSelectFolder {
            get {
                return ResourceManager.GetString("Failure_CantSelectFolder", resourceCulture);
            }
        }
        
        public static string Failure_CopyDocument {
            get {
                return ResourceManager.GetString("Failure_CopyDocument", resourceCulture);
            }
        }
        
        public static string Failure_CreateCustomAction {
            get {
                return ResourceManager.GetString("Failure_CreateCustomAction", resourceCulture);
            }
        }
        
        public static string Failure_DeleteDocsFromBasket {
            get {
                return ResourceManager.GetString("Failure_DeleteDocsFromBasket", resourceCulture);
            }
        }
        
        public static string Failure_DeleteDocument {
            get {
                return ResourceManager.GetString("Failure_DeleteDocument", resourceCulture);
            }
        }
        
        public static string Failure_DeleteDocumentShortcut {
            get {
                return ResourceManager.GetString("Failure_DeleteDocumentShortcut", resourceCulture);
            }
        }
        
        public static string Failure_DeleteFavorite {
            get {
                return ResourceManager.GetString("Failure_DeleteFavorite", resourceCulture);
            }
        }
        
        public static string Failure_DownloadDocument {
            get {
                return ResourceManager.GetString("Failure_DownloadDocument", resourceCulture);
            }
        }
        
        public static string Failure_FetchDocument {
            get {
                return ResourceManager.GetString("Failure_FetchDocument", resourceCulture);
            }
        }
        
        public static string Failure_LoadingTreeItemChilds {
            get {
                return ResourceManager.GetString("Failure_LoadingTreeItemChilds", resourceCulture);
            }
        }
        
        public static string Failure_ModifyMail {
            get {
                return ResourceManager.GetString("Failure_ModifyMail", resourceCulture);
            }
        }
        
        public static string Failure_MoveDocument {
            get {
                return ResourceManager.GetString("Failure_MoveDocument", resourceCulture);
            }
        }
        
        public static string Failure_MoveElement {
            get {
                return ResourceManager.GetString("Failure_MoveElement", resourceCulture);
            }
        }
        
        public static string Failure_NoDocsAllowed {
            get {
                return ResourceManager.GetString("Failure_NoDocsAllowed", resourceCulture);
            }
        }
        
        public static string Failure_OfflineMailNotFound {
            get {
                return ResourceManager.GetString("Failure_OfflineMailNotFound", resourceCulture);
            }
        }
        
        public static string Failure_OpenDocument {
            get {
                return ResourceManager.GetString("Failure_OpenDocument", resourceCulture);
            }
        }
        
        public static string Failure_OpenDocument_InCloud {
            get {
                return ResourceManager.GetString("Failure_OpenDocument_InCloud", resourceCulture);
            }
        }
        
        public static string Failure_OpenDocumentSync {
            get {
                return ResourceManager.GetString("Failure_OpenDocumentSync", resourceCulture);
            }
        }
        
        public static string Failure_OpenDocumentWrongDate {
            get {
                return ResourceManager.GetString("Failure_OpenDocumentWrongDate", resourceCulture);
            }
        }
        
        public static string Failure_RetrieveDocsToCompare {
            get {
                return ResourceManager.GetString("Failure_RetrieveDocsToCompare", resourceCulture);
            }
        }
        
        public static string Failure_SelectValidFolder {
            get {
                return ResourceManager.GetString("Failure_SelectValidFolder", resourceCulture);
            }
        }
        
        public static string FavoritesDocumentsFolderName {
            get {
                return ResourceManager.GetString("FavoritesDocumentsFolderName", resourceCulture);
            }
        }
        
        public static string FavoriteSearchAddWindow_LabelText {
            get {
                return ResourceManager.GetString("FavoriteSearchAddWindow_LabelText", resourceCulture);
            }
        }
        
        public static string FavoriteSearchAddWindow_Title {
            get {
                return ResourceManager.GetString("FavoriteSearchAddWindow_Title", resourceCulture);
            }
        }
        
        public static string FavoritesRootFolderName {
            get {
                return ResourceManager.GetString("FavoritesRootFolderName", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
