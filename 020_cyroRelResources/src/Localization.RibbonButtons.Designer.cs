namespace cyroRel.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Localization {
        
        public static string UnRibbonButtonCreationTimeFromTo_LastWeek {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_LastWeek", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_LastWeek_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_LastWeek_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_LastYear {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_LastYear", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_LastYear_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_LastYear_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_ThisMonth {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_ThisMonth", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_ThisMonth_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_ThisMonth_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_ThisWeek {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_ThisWeek", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_ThisWeek_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_ThisWeek_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_ThisYear {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_ThisYear", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_ThisYear_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_ThisYear_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_Today {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_Today", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_Today_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_Today_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_Yesterday {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_Yesterday", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCreationTimeFromTo_Yesterday_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCreationTimeFromTo_Yesterday_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCurrentElement {
            get {
                return ResourceManager.GetString("UnRibbonButtonCurrentElement", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCurrentFolder {
            get {
                return ResourceManager.GetString("UnRibbonButtonCurrentFolder", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCurrentFolder_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCurrentFolder_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCurrentSite {
            get {
                return ResourceManager.GetString("UnRibbonButtonCurrentSite", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCustom1 {
            get {
                return ResourceManager.GetString("UnRibbonButtonCustom1", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCustom2 {
            get {
                return ResourceManager.GetString("UnRibbonButtonCustom2", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCustom3 {
            get {
                return ResourceManager.GetString("UnRibbonButtonCustom3", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCustomPane_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCustomPane_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCustomPaneHidden {
            get {
                return ResourceManager.GetString("UnRibbonButtonCustomPaneHidden", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCustomPaneHidden_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCustomPaneHidden_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCustomPaneVisible {
            get {
                return ResourceManager.GetString("UnRibbonButtonCustomPaneVisible", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCustomPaneVisible_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCustomPaneVisible_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCut {
            get {
                return ResourceManager.GetString("UnRibbonButtonCut", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonCut_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonCut_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonDelete {
            get {
                return ResourceManager.GetString("UnRibbonButtonDelete", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonDesigner {
            get {
                return ResourceManager.GetString("UnRibbonButtonDesigner", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonDesigner_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonDesigner_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonDocBasket {
            get {
                return ResourceManager.GetString("UnRibbonButtonDocBasket", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonDocBasket_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonDocBasket_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonEmail {
            get {
                return ResourceManager.GetString("UnRibbonButtonEmail", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonEmail_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonEmail_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonEmailLink {
            get {
                return ResourceManager.GetString("UnRibbonButtonEmailLink", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonEmailLink_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonEmailLink_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonExport {
            get {
                return ResourceManager.GetString("UnRibbonButtonExport", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonExportPst {
            get {
                return ResourceManager.GetString("UnRibbonButtonExportPst", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonExportPst_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonExportPst_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFavoriteSearches {
            get {
                return ResourceManager.GetString("UnRibbonButtonFavoriteSearches", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFavoriteSearches_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonFavoriteSearches_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFeedAdd {
            get {
                return ResourceManager.GetString("UnRibbonButtonFeedAdd", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFeedDelete {
            get {
                return ResourceManager.GetString("UnRibbonButtonFeedDelete", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFeedList {
            get {
                return ResourceManager.GetString("UnRibbonButtonFeedList", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFieldSelection {
            get {
                return ResourceManager.GetString("UnRibbonButtonFieldSelection", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFieldSelection_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonFieldSelection_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_Empty {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_Empty", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_Empty_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_Empty_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_Huge {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_Huge", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_Huge_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_Huge_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_Large {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_Large", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_Large_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_Large_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_Medium {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_Medium", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_Medium_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_Medium_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_NotSet {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_NotSet", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_Small {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_Small", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_Small_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_Small_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_Tiny {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_Tiny", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_Tiny_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_Tiny_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_VeryHuge {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_VeryHuge", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFileSize_VeryHuge_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonFileSize_VeryHuge_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFilter {
            get {
                return ResourceManager.GetString("UnRibbonButtonFilter", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFilter_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonFilter_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFollowUp {
            get {
                return ResourceManager.GetString("UnRibbonButtonFollowUp", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFollowUp_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonFollowUp_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFollowUpList {
            get {
                return ResourceManager.GetString("UnRibbonButtonFollowUpList", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonFollowUpList_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonFollowUpList_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonGrouping {
            get {
                return ResourceManager.GetString("UnRibbonButtonGrouping", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonGrouping_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonGrouping_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonHateIt {
            get {
                return ResourceManager.GetString("UnRibbonButtonHateIt", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonLayout {
            get {
                return ResourceManager.GetString("UnRibbonButtonLayout", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonLayout_Detail {
            get {
                return ResourceManager.GetString("UnRibbonButtonLayout_Detail", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonLayout_Detail_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonLayout_Detail_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonLayout_Grid {
            get {
                return ResourceManager.GetString("UnRibbonButtonLayout_Grid", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonLayout_Grid_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonLayout_Grid_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonLayout_Tiles {
            get {
                return ResourceManager.GetString("UnRibbonButtonLayout_Tiles", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonLayout_Tiles_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonLayout_Tiles_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonLayout_TilesSmall {
            get {
                return ResourceManager.GetString("UnRibbonButtonLayout_TilesSmall", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonLayout_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonLayout_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonLikeIt {
            get {
                return ResourceManager.GetString("UnRibbonButtonLikeIt", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonLikeList {
            get {
                return ResourceManager.GetString("UnRibbonButtonLikeList", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonLocks {
            get {
                return ResourceManager.GetString("UnRibbonButtonLocks", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonLocks_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonLocks_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonNew {
            get {
                return ResourceManager.GetString("UnRibbonButtonNew", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonNew_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonNew_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonNewDocument {
            get {
                return ResourceManager.GetString("UnRibbonButtonNewDocument", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonNewDocument_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonNewDocument_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonNewElement {
            get {
                return ResourceManager.GetString("UnRibbonButtonNewElement", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonNewElement_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonNewElement_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonNumberFromTo {
            get {
                return ResourceManager.GetString("UnRibbonButtonNumberFromTo", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonOpenOfflineMail {
            get {
                return ResourceManager.GetString("UnRibbonButtonOpenOfflineMail", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonPaste {
            get {
                return ResourceManager.GetString("UnRibbonButtonPaste", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonPaste_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonPaste_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonProperties {
            get {
                return ResourceManager.GetString("UnRibbonButtonProperties", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonProperties_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonProperties_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonPurgeRequestFromSearch {
            get {
                return ResourceManager.GetString("UnRibbonButtonPurgeRequestFromSearch", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonPurgeRequestFromSearch_Tooltip {
            get {
                return ResourceManager.GetString("UnRibbonButtonPurgeRequestFromSearch_Tooltip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonRecent {
            get {
                return ResourceManager.GetString("UnRibbonButtonRecent", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonRecent_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonRecent_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonRename {
            get {
                return ResourceManager.GetString("UnRibbonButtonRename", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonReportOpenPortal {
            get {
                return ResourceManager.GetString("UnRibbonButtonReportOpenPortal", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonReportOpenPortal_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonReportOpenPortal_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonResultType {
            get {
                return ResourceManager.GetString("UnRibbonButtonResultType", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonResultType_Documents {
            get {
                return ResourceManager.GetString("UnRibbonButtonResultType_Documents", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonResultType_Documents_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonResultType_Documents_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonResultType_Folders {
            get {
                return ResourceManager.GetString("UnRibbonButtonResultType_Folders", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonResultType_Folders_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonResultType_Folders_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonResultType_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonResultType_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonResultType_Unknown {
            get {
                return ResourceManager.GetString("UnRibbonButtonResultType_Unknown", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSearch {
            get {
                return ResourceManager.GetString("UnRibbonButtonSearch", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSearch_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSearch_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSearchForms {
            get {
                return ResourceManager.GetString("UnRibbonButtonSearchForms", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSearchForms_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSearchForms_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSettings {
            get {
                return ResourceManager.GetString("UnRibbonButtonSettings", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSettings_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSettings_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonShare {
            get {
                return ResourceManager.GetString("UnRibbonButtonShare", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonShare_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonShare_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonShares {
            get {
                return ResourceManager.GetString("UnRibbonButtonShares", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonShares_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonShares_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSkypeNew {
            get {
                return ResourceManager.GetString("UnRibbonButtonSkypeNew", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSkypeNew_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSkypeNew_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSkypeOld {
            get {
                return ResourceManager.GetString("UnRibbonButtonSkypeOld", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSkypeOld_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSkypeOld_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSkypeSave {
            get {
                return ResourceManager.GetString("UnRibbonButtonSkypeSave", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSkypeSave_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSkypeSave_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSkypeSkip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSkypeSkip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSkypeSkip_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSkypeSkip_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortDescending {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortDescending", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortDescending_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortDescending_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSorting {
            get {
                return ResourceManager.GetString("UnRibbonButtonSorting", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSorting_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSorting_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_AttachmentCount {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_AttachmentCount", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_AttachmentCount_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_AttachmentCount_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_BCC {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_BCC", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_BCC_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_BCC_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_CC {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_CC", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_CC_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_CC_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_From {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_From", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_From_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_From_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_NotSet {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_NotSet", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_NotSet_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_NotSet_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_ReceivedDate {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_ReceivedDate", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_ReceivedDate_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_ReceivedDate_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_SentDate {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_SentDate", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_SentDate_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_SentDate_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_Subject {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_Subject", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_Subject_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_Subject_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_To {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_To", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSortingMail_To_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSortingMail_To_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSubElements {
            get {
                return ResourceManager.GetString("UnRibbonButtonSubElements", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonSubElements_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonSubElements_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_LastMonth {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_LastMonth", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_LastMonth_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_LastMonth_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_LastWeek {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_LastWeek", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_LastWeek_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_LastWeek_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_LastYear {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_LastYear", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_LastYear_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_LastYear_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_NotSet {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_NotSet", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_ThisMonth {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_ThisMonth", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_ThisMonth_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_ThisMonth_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_ThisWeek {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_ThisWeek", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_ThisWeek_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_ThisWeek_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_ThisYear {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_ThisYear", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_ThisYear_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_ThisYear_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_Today {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_Today", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_Today_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_Today_ToolTip", resourceCulture);
            }
        }
        
        public static string UnRibbonButtonTimeFromTo_ToolTip {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_ToolTip", resourceCulture);
            }
        }
    }
}
