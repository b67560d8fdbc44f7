namespace cyroRel.Resources {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die ".ResX"-Datei und führen dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class Localization {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Localization() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("cyroRel.Resources.Localization", typeof(Localization).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ActivateDocument_Locked {
            get {
                return ResourceManager.GetString("ActivateDocument_Locked", resourceCulture);
            }
        }
        
        public static string ActivateDocument_Question {
            get {
                return ResourceManager.GetString("ActivateDocument_Question", resourceCulture);
            }
        }
        
        public static string AddExternalUser_Email {
            get {
                return ResourceManager.GetString("AddExternalUser_Email", resourceCulture);
            }
        }
        
        public static string AddExternalUser_EmailExists {
            get {
                return ResourceManager.GetString("AddExternalUser_EmailExists", resourceCulture);
            }
        }
        
        public static string AddExternalUser_ErrorCreateUser {
            get {
                return ResourceManager.GetString("AddExternalUser_ErrorCreateUser", resourceCulture);
            }
        }
        
        public static string AddExternalUser_ErrorEmailUnique {
            get {
                return ResourceManager.GetString("AddExternalUser_ErrorEmailUnique", resourceCulture);
            }
        }
        
        public static string AddExternalUser_Name {
            get {
                return ResourceManager.GetString("AddExternalUser_Name", resourceCulture);
            }
        }
        
        public static string AddExternalUser_Title {
            get {
                return ResourceManager.GetString("AddExternalUser_Title", resourceCulture);
            }
        }
        
        public static string AddFollowUp_Add {
            get {
                return ResourceManager.GetString("AddFollowUp_Add", resourceCulture);
            }
        }
        
        public static string AddFollowUp_DefaultReasonText {
            get {
                return ResourceManager.GetString("AddFollowUp_DefaultReasonText", resourceCulture);
            }
        }
        
        public static string AddFollowUp_Del {
            get {
                return ResourceManager.GetString("AddFollowUp_Del", resourceCulture);
            }
        }
        
        public static string AddFollowUp_Title {
            get {
                return ResourceManager.GetString("AddFollowUp_Title", resourceCulture);
            }
        }
        
        public static string AddFollowUp_ViewAll {
            get {
                return ResourceManager.GetString("AddFollowUp_ViewAll", resourceCulture);
            }
        }
        
        public static string AddTemplate_Language {
            get {
                return ResourceManager.GetString("AddTemplate_Language", resourceCulture);
            }
        }
        
        public static string AddTemplate_Name {
            get {
                return ResourceManager.GetString("AddTemplate_Name", resourceCulture);
            }
        }
        
        public static string AddTemplate_Title {
            get {
                return ResourceManager.GetString("AddTemplate_Title", resourceCulture);
            }
        }
        
        public static string AddTemplate_ValidationError_NameStartsWith {
            get {
                return ResourceManager.GetString("AddTemplate_ValidationError_NameStartsWith", resourceCulture);
            }
        }
        
        public static string Admin_Add {
            get {
                return ResourceManager.GetString("Admin_Add", resourceCulture);
            }
        }
        
        public static string Admin_AddGlobalSite {
            get {
                return ResourceManager.GetString("Admin_AddGlobalSite", resourceCulture);
            }
        }
        
        public static string Admin_AdminUserTab_Groups {
            get {
                return ResourceManager.GetString("Admin_AdminUserTab_Groups", resourceCulture);
            }
        }
        
        public static string Admin_AdminUserTab_Synchronize {
            get {
                return ResourceManager.GetString("Admin_AdminUserTab_Synchronize", resourceCulture);
            }
        }
        
        public static string Admin_AdminUserTab_Users {
            get {
                return ResourceManager.GetString("Admin_AdminUserTab_Users", resourceCulture);
            }
        }
        
        public static string Admin_AlternateMirrorForLongPathNames {
            get {
                return ResourceManager.GetString("Admin_AlternateMirrorForLongPathNames", resourceCulture);
            }
        }
        
        public static string Admin_BrandingLogoFileName {
            get {
                return ResourceManager.GetString("Admin_BrandingLogoFileName", resourceCulture);
            }
        }
        
        public static string Admin_BrandingLogoHyperlink {
            get {
                return ResourceManager.GetString("Admin_BrandingLogoHyperlink", resourceCulture);
            }
        }
        
        public static string Admin_CatContextors {
            get {
                return ResourceManager.GetString("Admin_CatContextors", resourceCulture);
            }
        }
        
        public static string Admin_CatMaxNumberContextors {
            get {
                return ResourceManager.GetString("Admin_CatMaxNumberContextors", resourceCulture);
            }
        }
        
        public static string Admin_ChangeOwner {
            get {
                return ResourceManager.GetString("Admin_ChangeOwner", resourceCulture);
            }
        }
        
        public static string Admin_ConvertMyToGlobal {
            get {
                return ResourceManager.GetString("Admin_ConvertMyToGlobal", resourceCulture);
            }
        }
        
        public static string Admin_Days {
            get {
                return ResourceManager.GetString("Admin_Days", resourceCulture);
            }
        }
        
        public static string Admin_DeleteDocumentsInArchive {
            get {
                return ResourceManager.GetString("Admin_DeleteDocumentsInArchive", resourceCulture);
            }
        }
        
        public static string Admin_DeleteGlobalSite {
            get {
                return ResourceManager.GetString("Admin_DeleteGlobalSite", resourceCulture);
            }
        }
        
        public static string Admin_DocumentExists {
            get {
                return ResourceManager.GetString("Admin_DocumentExists", resourceCulture);
            }
        }
        
        public static string Admin_ExchangeChangeIcon {
            get {
                return ResourceManager.GetString("Admin_ExchangeChangeIcon", resourceCulture);
            }
        }
        
        public static string Admin_ExchangeCreateStub {
            get {
                return ResourceManager.GetString("Admin_ExchangeCreateStub", resourceCulture);
            }
        }
        
        public static string Admin_ExchangeDeleteEmail {
            get {
                return ResourceManager.GetString("Admin_ExchangeDeleteEmail", resourceCulture);
            }
        }
        
        public static string Admin_ExtensionsWebdav {
            get {
                return ResourceManager.GetString("Admin_ExtensionsWebdav", resourceCulture);
            }
        }
        
        public static string Admin_GlobalSiteVisible {
            get {
                return ResourceManager.GetString("Admin_GlobalSiteVisible", resourceCulture);
            }
        }
        
        public static string Admin_GroupADSync {
            get {
                return ResourceManager.GetString("Admin_GroupADSync", resourceCulture);
            }
        }
        
        public static string Admin_GroupSafety {
            get {
                return ResourceManager.GetString("Admin_GroupSafety", resourceCulture);
            }
        }
        
        public static string Admin_HideSkypeInRibbon {
            get {
                return ResourceManager.GetString("Admin_HideSkypeInRibbon", resourceCulture);
            }
        }
        
        public static string Admin_Loading {
            get {
                return ResourceManager.GetString("Admin_Loading", resourceCulture);
            }
        }
        
        public static string Admin_Loading_CascadingSettings {
            get {
                return ResourceManager.GetString("Admin_Loading_CascadingSettings", resourceCulture);
            }
        }
        
        public static string Admin_Loading_ServerSettings {
            get {
                return ResourceManager.GetString("Admin_Loading_ServerSettings", resourceCulture);
            }
        }
        
        public static string Admin_Loading_Templates {
            get {
                return ResourceManager.GetString("Admin_Loading_Templates", resourceCulture);
            }
        }
        
        public static string Admin_LockUser {
            get {
                return ResourceManager.GetString("Admin_LockUser", resourceCulture);
            }
        }
        
        public static string Admin_MailBoxVisible {
            get {
                return ResourceManager.GetString("Admin_MailBoxVisible", resourceCulture);
            }
        }
        
        public static string Admin_Menu_AddItem {
            get {
                return ResourceManager.GetString("Admin_Menu_AddItem", resourceCulture);
            }
        }
        
        public static string Admin_Menu_ChooseCommand {
            get {
                return ResourceManager.GetString("Admin_Menu_ChooseCommand", resourceCulture);
            }
        }
        
        public static string Admin_Menu_Failure_DeleteMenuAction {
            get {
                return ResourceManager.GetString("Admin_Menu_Failure_DeleteMenuAction", resourceCulture);
            }
        }
        
        public static string Admin_Menu_MenuItem {
            get {
                return ResourceManager.GetString("Admin_Menu_MenuItem", resourceCulture);
            }
        }
        
        public static string Admin_Menu_Question_DeleteAll {
            get {
                return ResourceManager.GetString("Admin_Menu_Question_DeleteAll", resourceCulture);
            }
        }
        
        public static string Admin_Menu_Question_ResetAll {
            get {
                return ResourceManager.GetString("Admin_Menu_Question_ResetAll", resourceCulture);
            }
        }
        
        public static string Admin_Menu_Question_ResetMenu {
            get {
                return ResourceManager.GetString("Admin_Menu_Question_ResetMenu", resourceCulture);
            }
        }
        
        public static string Admin_Menu_SelectVerb {
            get {
                return ResourceManager.GetString("Admin_Menu_SelectVerb", resourceCulture);
            }
        }
        
        public static string Admin_MenuItem_Command {
            get {
                return ResourceManager.GetString("Admin_MenuItem_Command", resourceCulture);
            }
        }
        
        public static string Admin_MenuItem_Condition {
            get {
                return ResourceManager.GetString("Admin_MenuItem_Condition", resourceCulture);
            }
        }
        
        public static string Admin_MenuItem_ForAllTenants {
            get {
                return ResourceManager.GetString("Admin_MenuItem_ForAllTenants", resourceCulture);
            }
        }
        
        public static string Admin_MenuItem_Icon {
            get {
                return ResourceManager.GetString("Admin_MenuItem_Icon", resourceCulture);
            }
        }
        
        public static string Admin_MenuItem_Title {
            get {
                return ResourceManager.GetString("Admin_MenuItem_Title", resourceCulture);
            }
        }
        
        public static string Admin_MenuItem_Visible {
            get {
                return ResourceManager.GetString("Admin_MenuItem_Visible", resourceCulture);
            }
        }
        
        public static string Admin_MirrorPath {
            get {
                return ResourceManager.GetString("Admin_MirrorPath", resourceCulture);
            }
        }
        
        public static string Admin_Months {
            get {
                return ResourceManager.GetString("Admin_Months", resourceCulture);
            }
        }
        
        public static string Admin_MySiteVisible {
            get {
                return ResourceManager.GetString("Admin_MySiteVisible", resourceCulture);
            }
        }
        
        public static string Admin_OpenShareDialog {
            get {
                return ResourceManager.GetString("Admin_OpenShareDialog", resourceCulture);
            }
        }
        
        public static string Admin_PluginsPath {
            get {
                return ResourceManager.GetString("Admin_PluginsPath", resourceCulture);
            }
        }
        
        public static string Admin_RecycleBinVisible {
            get {
                return ResourceManager.GetString("Admin_RecycleBinVisible", resourceCulture);
            }
        }
        
        public static string Admin_Remove {
            get {
                return ResourceManager.GetString("Admin_Remove", resourceCulture);
            }
        }
        
        public static string Admin_ReportGroupVisibility {
            get {
                return ResourceManager.GetString("Admin_ReportGroupVisibility", resourceCulture);
            }
        }
        
        public static string Admin_ReportOpenPortalUrlExternal {
            get {
                return ResourceManager.GetString("Admin_ReportOpenPortalUrlExternal", resourceCulture);
            }
        }
        
        public static string Admin_ReportPortalUrl {
            get {
                return ResourceManager.GetString("Admin_ReportPortalUrl", resourceCulture);
            }
        }
        
        public static string Admin_RetentionTime {
            get {
                return ResourceManager.GetString("Admin_RetentionTime", resourceCulture);
            }
        }
        
        public static string Admin_SaveGeneralSettings {
            get {
                return ResourceManager.GetString("Admin_SaveGeneralSettings", resourceCulture);
            }
        }
        
        public static string Admin_Search {
            get {
                return ResourceManager.GetString("Admin_Search", resourceCulture);
            }
        }
        
        public static string Admin_SearchDefaultSorting {
            get {
                return ResourceManager.GetString("Admin_SearchDefaultSorting", resourceCulture);
            }
        }
        
        public static string Admin_SharedSiteVisible {
            get {
                return ResourceManager.GetString("Admin_SharedSiteVisible", resourceCulture);
            }
        }
        
        public static string Admin_ShellSync {
            get {
                return ResourceManager.GetString("Admin_ShellSync", resourceCulture);
            }
        }
        
        public static string Admin_ShellSyncInterval {
            get {
                return ResourceManager.GetString("Admin_ShellSyncInterval", resourceCulture);
            }
        }
        
        public static string Admin_ShellSyncInterval_InvalidInput {
            get {
                return ResourceManager.GetString("Admin_ShellSyncInterval_InvalidInput", resourceCulture);
            }
        }
        
        public static string Admin_ShowHide {
            get {
                return ResourceManager.GetString("Admin_ShowHide", resourceCulture);
            }
        }
        
        public static string Admin_StartSyncAll {
            get {
                return ResourceManager.GetString("Admin_StartSyncAll", resourceCulture);
            }
        }
        
        public static string Admin_Tab_GeneralSettings {
            get {
                return ResourceManager.GetString("Admin_Tab_GeneralSettings", resourceCulture);
            }
        }
        
        public static string Admin_Tab_ManageGlobalSite {
            get {
                return ResourceManager.GetString("Admin_Tab_ManageGlobalSite", resourceCulture);
            }
        }
        
        public static string Admin_Tab_ManageMySite {
            get {
                return ResourceManager.GetString("Admin_Tab_ManageMySite", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_Basket {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_Basket", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_DocPreview {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_DocPreview", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_DocumentGridContextMenuIdentifiers_DocumentGridDocumentCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_DocumentGridContextMenuIdentifiers_DocumentGridDocumentCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_DocumentGridContextMenuIdentifiers_DocumentGridEmptySpaceCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_DocumentGridContextMenuIdentifiers_DocumentGridEmptySpaceCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_DocumentGridContextMenuIdentifiers_DocumentGridFlatDocumentCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_DocumentGridContextMenuIdentifiers_DocumentGridFlatDocumentCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_DocumentGridContextMenuIdentifiers_DocumentGridFlatEmptySpaceCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_DocumentGridContextMenuIdentifiers_DocumentGridFlatEmptySpaceCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_DocumentGridContextMenuIdentifiers_DocumentGridRecycleBinCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_DocumentGridContextMenuIdentifiers_DocumentGridRecycleBinCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_DocumentGridContextMenuIdentifiers_DocumentGridRecycleEmptySpaceCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_DocumentGridContextMenuIdentifiers_DocumentGridRecycleEmptySpaceCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_DocumentGridNORNENIAContextMenuIdentifiers_DocumentGridDocumentCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_DocumentGridNORNENIAContextMenuIdentifiers_DocumentGridDocumentCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_DocumentGridNORNENIAContextMenuIdentifiers_DocumentGridEmptySpaceCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_DocumentGridNORNENIAContextMenuIdentifiers_DocumentGridEmptySpaceCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementGridContextMenuIdentifiers_GlobalSiteCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementGridContextMenuIdentifiers_GlobalSiteCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementGridContextMenuIdentifiers_GlobalSiteEmptySpaceCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementGridContextMenuIdentifiers_GlobalSiteEmptySpaceCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementGridContextMenuIdentifiers_MySiteCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementGridContextMenuIdentifiers_MySiteCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementGridContextMenuIdentifiers_MySiteEmptySpaceCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementGridContextMenuIdentifiers_MySiteEmptySpaceCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeFlatSiteCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeFlatSiteCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeGlobalSiteCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeGlobalSiteCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeGlobalSiteRootCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeGlobalSiteRootCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeMailBoxCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeMailBoxCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeMailBoxRootCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeMailBoxRootCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeMySiteCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeMySiteCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeMySiteRootCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeMySiteRootCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeRecycleBinCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeRecycleBinCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeSharedSiteCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeSharedSiteCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeSharedSiteRootCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_ElementTreeContextMenuIdentifiers_ElementTreeSharedSiteRootCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_OutlookCtx {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_OutlookCtx", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_RibbonHome {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_RibbonHome", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Menus_RibbonSearch {
            get {
                return ResourceManager.GetString("Admin_Tab_Menus_RibbonSearch", resourceCulture);
            }
        }
        
        public static string Admin_Tab_Usermanagement {
            get {
                return ResourceManager.GetString("Admin_Tab_Usermanagement", resourceCulture);
            }
        }
        
        public static string Admin_TabTemplates {
            get {
                return ResourceManager.GetString("Admin_TabTemplates", resourceCulture);
            }
        }
        
        public static string Admin_TextLockUser {
            get {
                return ResourceManager.GetString("Admin_TextLockUser", resourceCulture);
            }
        }
        
        public static string Admin_TextSyncAll {
            get {
                return ResourceManager.GetString("Admin_TextSyncAll", resourceCulture);
            }
        }
        
        public static string Admin_Title {
            get {
                return ResourceManager.GetString("Admin_Title", resourceCulture);
            }
        }
        
        public static string Admin_TreeFolderVisibility {
            get {
                return ResourceManager.GetString("Admin_TreeFolderVisibility", resourceCulture);
            }
        }
        
        public static string Admin_WatchPath {
            get {
                return ResourceManager.GetString("Admin_WatchPath", resourceCulture);
            }
        }
        
        public static string Admin_WebdavDirectOpen {
            get {
                return ResourceManager.GetString("Admin_WebdavDirectOpen", resourceCulture);
            }
        }
        
        public static string Admin_WebDavShortUrl {
            get {
                return ResourceManager.GetString("Admin_WebDavShortUrl", resourceCulture);
            }
        }
        
        public static string Admin_WFApps {
            get {
                return ResourceManager.GetString("Admin_WFApps", resourceCulture);
            }
        }
        
        public static string Admin_WFHomeUrl {
            get {
                return ResourceManager.GetString("Admin_WFHomeUrl", resourceCulture);
            }
        }
        
        public static string Admin_WFHSServiceUrl {
            get {
                return ResourceManager.GetString("Admin_WFHSServiceUrl", resourceCulture);
            }
        }
        
        public static string Admin_WFIsEnabled {
            get {
                return ResourceManager.GetString("Admin_WFIsEnabled", resourceCulture);
            }
        }
        
        public static string Admin_WFMenuVisibility {
            get {
                return ResourceManager.GetString("Admin_WFMenuVisibility", resourceCulture);
            }
        }
        
        public static string Admin_WFNoSecurityCheck {
            get {
                return ResourceManager.GetString("Admin_WFNoSecurityCheck", resourceCulture);
            }
        }
        
        public static string Admin_WFServerUrl {
            get {
                return ResourceManager.GetString("Admin_WFServerUrl", resourceCulture);
            }
        }
        
        public static string Admin_WFShouldOpenExternal {
            get {
                return ResourceManager.GetString("Admin_WFShouldOpenExternal", resourceCulture);
            }
        }
        
        public static string Admin_Workflow {
            get {
                return ResourceManager.GetString("Admin_Workflow", resourceCulture);
            }
        }
        
        public static string Admin_Years {
            get {
                return ResourceManager.GetString("Admin_Years", resourceCulture);
            }
        }
        
        public static string AdminFolder_Title {
            get {
                return ResourceManager.GetString("AdminFolder_Title", resourceCulture);
            }
        }
        
        public static string AdminTemplates_DeleteFailed {
            get {
                return ResourceManager.GetString("AdminTemplates_DeleteFailed", resourceCulture);
            }
        }
        
        public static string AdminTemplates_DoYouWantToSave {
            get {
                return ResourceManager.GetString("AdminTemplates_DoYouWantToSave", resourceCulture);
            }
        }
        
        public static string AdminTemplates_EmptyTemplateText {
            get {
                return ResourceManager.GetString("AdminTemplates_EmptyTemplateText", resourceCulture);
            }
        }
        
        public static string AdminTemplates_Placeholders {
            get {
                return ResourceManager.GetString("AdminTemplates_Placeholders", resourceCulture);
            }
        }
        
        public static string AdminTemplates_Question_DeleteTemplate {
            get {
                return ResourceManager.GetString("AdminTemplates_Question_DeleteTemplate", resourceCulture);
            }
        }
        
        public static string AdminTemplates_Question_ResetTemplate {
            get {
                return ResourceManager.GetString("AdminTemplates_Question_ResetTemplate", resourceCulture);
            }
        }
        
        public static string AdminTemplates_Render_Arguments {
            get {
                return ResourceManager.GetString("AdminTemplates_Render_Arguments", resourceCulture);
            }
        }
        
        public static string AdminTemplates_Render_Culture {
            get {
                return ResourceManager.GetString("AdminTemplates_Render_Culture", resourceCulture);
            }
        }
        
        public static string AdminTemplates_Render_Selected {
            get {
                return ResourceManager.GetString("AdminTemplates_Render_Selected", resourceCulture);
            }
        }
        
        public static string AdminTemplates_Render_Template {
            get {
                return ResourceManager.GetString("AdminTemplates_Render_Template", resourceCulture);
            }
        }
        
        public static string AdminTemplates_RenderFailed {
            get {
                return ResourceManager.GetString("AdminTemplates_RenderFailed", resourceCulture);
            }
        }
        
        public static string AdminTemplates_ResetFailed {
            get {
                return ResourceManager.GetString("AdminTemplates_ResetFailed", resourceCulture);
            }
        }
        
        public static string AdminTemplates_SaveFailed {
            get {
                return ResourceManager.GetString("AdminTemplates_SaveFailed", resourceCulture);
            }
        }
        
        public static string AdminTemplates_SaveFailedFormat {
            get {
                return ResourceManager.GetString("AdminTemplates_SaveFailedFormat", resourceCulture);
            }
        }
        
        public static string AdminTemplates_SaveNothingWasUpdated {
            get {
                return ResourceManager.GetString("AdminTemplates_SaveNothingWasUpdated", resourceCulture);
            }
        }
        
        public static string AdminTemplates_SaveYesNoCancel {
            get {
                return ResourceManager.GetString("AdminTemplates_SaveYesNoCancel", resourceCulture);
            }
        }
        
        public static string AdminTemplates_ViewBrowser {
            get {
                return ResourceManager.GetString("AdminTemplates_ViewBrowser", resourceCulture);
            }
        }
        
        public static string AdminTemplates_ViewOutlook {
            get {
                return ResourceManager.GetString("AdminTemplates_ViewOutlook", resourceCulture);
            }
        }
        
        public static string AdminUserTabUserStateStringActive {
            get {
                return ResourceManager.GetString("AdminUserTabUserStateStringActive", resourceCulture);
            }
        }
        
        public static string AdminUserTabUserStateStringDeleted {
            get {
                return ResourceManager.GetString("AdminUserTabUserStateStringDeleted", resourceCulture);
            }
        }
        
        public static string ADSearch_Message_NoSearchResult {
            get {
                return ResourceManager.GetString("ADSearch_Message_NoSearchResult", resourceCulture);
            }
        }
        
        public static string ADSearch_Search {
            get {
                return ResourceManager.GetString("ADSearch_Search", resourceCulture);
            }
        }
        
        public static string ADSearch_Title {
            get {
                return ResourceManager.GetString("ADSearch_Title", resourceCulture);
            }
        }
        
        public static string AllowedAction_CreateNewChildDocuments {
            get {
                return ResourceManager.GetString("AllowedAction_CreateNewChildDocuments", resourceCulture);
            }
        }
        
        public static string AllowedAction_CreateNewChildElements {
            get {
                return ResourceManager.GetString("AllowedAction_CreateNewChildElements", resourceCulture);
            }
        }
        
        public static string AllowedAction_DeleteChildDocuments {
            get {
                return ResourceManager.GetString("AllowedAction_DeleteChildDocuments", resourceCulture);
            }
        }
        
        public static string AllowedAction_DeleteChildElements {
            get {
                return ResourceManager.GetString("AllowedAction_DeleteChildElements", resourceCulture);
            }
        }
        
        public static string AllowedAction_IsChanged {
            get {
                return ResourceManager.GetString("AllowedAction_IsChanged", resourceCulture);
            }
        }
        
        public static string AllowedAction_IsNew {
            get {
                return ResourceManager.GetString("AllowedAction_IsNew", resourceCulture);
            }
        }
        
        public static string AllowedAction_ModifyDocument {
            get {
                return ResourceManager.GetString("AllowedAction_ModifyDocument", resourceCulture);
            }
        }
        
        public static string AllowedAction_Read {
            get {
                return ResourceManager.GetString("AllowedAction_Read", resourceCulture);
            }
        }
        
        public static string Archive_ApplyToAll {
            get {
                return ResourceManager.GetString("Archive_ApplyToAll", resourceCulture);
            }
        }
        
        public static string Archive_Browse {
            get {
                return ResourceManager.GetString("Archive_Browse", resourceCulture);
            }
        }
        
        public static string Archive_DropHere {
            get {
                return ResourceManager.GetString("Archive_DropHere", resourceCulture);
            }
        }
        
        public static string Archive_ErrorAddingFiles {
            get {
                return ResourceManager.GetString("Archive_ErrorAddingFiles", resourceCulture);
            }
        }
        
        public static string Archive_Favorites {
            get {
                return ResourceManager.GetString("Archive_Favorites", resourceCulture);
            }
        }
        
        public static string Archive_FetchingTargets {
            get {
                return ResourceManager.GetString("Archive_FetchingTargets", resourceCulture);
            }
        }
        
        public static string Archive_Mail_Split {
            get {
                return ResourceManager.GetString("Archive_Mail_Split", resourceCulture);
            }
        }
        
        public static string Archive_Mail_Whole {
            get {
                return ResourceManager.GetString("Archive_Mail_Whole", resourceCulture);
            }
        }
        
        public static string Archive_MoreBreadCrumbFormat {
            get {
                return ResourceManager.GetString("Archive_MoreBreadCrumbFormat", resourceCulture);
            }
        }
        
        public static string Archive_MoreToolTip {
            get {
                return ResourceManager.GetString("Archive_MoreToolTip", resourceCulture);
            }
        }
        
        public static string Archive_NoSuggestions {
            get {
                return ResourceManager.GetString("Archive_NoSuggestions", resourceCulture);
            }
        }
        
        public static string Archive_PostDelete {
            get {
                return ResourceManager.GetString("Archive_PostDelete", resourceCulture);
            }
        }
        
        public static string Archive_PredefinedTarget {
            get {
                return ResourceManager.GetString("Archive_PredefinedTarget", resourceCulture);
            }
        }
        
        public static string Archive_PredefinedTarget_Reason {
            get {
                return ResourceManager.GetString("Archive_PredefinedTarget_Reason", resourceCulture);
            }
        }
        
        public static string Archive_Recent {
            get {
                return ResourceManager.GetString("Archive_Recent", resourceCulture);
            }
        }
        
        public static string Archive_Search {
            get {
                return ResourceManager.GetString("Archive_Search", resourceCulture);
            }
        }
    }
}
