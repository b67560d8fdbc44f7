namespace cyroRel.Resources {
    using System;
    
    
    public partial class Localization {
        
        /// <summary>
        ///   Looks up a localized string similar to Document - Print.
        /// </summary>
        public static string Security_Doc_Print {
            get {
                return ResourceManager.GetString("Security_Doc_Print", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document - Read.
        /// </summary>
        public static string Security_Doc_Read {
            get {
                return ResourceManager.GetString("Security_Doc_Read", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document - Save.
        /// </summary>
        public static string Security_Doc_Save {
            get {
                return ResourceManager.GetString("Security_Doc_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document - Send by email.
        /// </summary>
        public static string Security_Doc_SendByEmail {
            get {
                return ResourceManager.GetString("Security_Doc_SendByEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document - Set reminder.
        /// </summary>
        public static string Security_Doc_SetReminder {
            get {
                return ResourceManager.GetString("Security_Doc_SetReminder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document - Share.
        /// </summary>
        public static string Security_Doc_Share {
            get {
                return ResourceManager.GetString("Security_Doc_Share", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document - Start workflow.
        /// </summary>
        public static string Security_Doc_StartWorkflow {
            get {
                return ResourceManager.GetString("Security_Doc_StartWorkflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document - View annotations.
        /// </summary>
        public static string Security_Doc_ViewAnnotation {
            get {
                return ResourceManager.GetString("Security_Doc_ViewAnnotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document - View contents.
        /// </summary>
        public static string Security_Doc_ViewContents {
            get {
                return ResourceManager.GetString("Security_Doc_ViewContents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document - View PDF.
        /// </summary>
        public static string Security_Doc_ViewPDF {
            get {
                return ResourceManager.GetString("Security_Doc_ViewPDF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document - View TIFF.
        /// </summary>
        public static string Security_Doc_ViewTiff {
            get {
                return ResourceManager.GetString("Security_Doc_ViewTiff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create rule.
        /// </summary>
        public static string Security_Error_CreateRule {
            get {
                return ResourceManager.GetString("Security_Error_CreateRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define a security rule.
        /// </summary>
        public static string Security_Error_DefineSecurityRule {
            get {
                return ResourceManager.GetString("Security_Error_DefineSecurityRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete rule.
        /// </summary>
        public static string Security_Error_DeleteRule {
            get {
                return ResourceManager.GetString("Security_Error_DeleteRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get assigned rights.
        /// </summary>
        public static string Security_Error_GetAssignedRights {
            get {
                return ResourceManager.GetString("Security_Error_GetAssignedRights", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get security information.
        /// </summary>
        public static string Security_Error_GetSecurity {
            get {
                return ResourceManager.GetString("Security_Error_GetSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load security rules.
        /// </summary>
        public static string Security_Error_LoadSecurityRules {
            get {
                return ResourceManager.GetString("Security_Error_LoadSecurityRules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        public static string Security_Error_Reset {
            get {
                return ResourceManager.GetString("Security_Error_Reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set security.
        /// </summary>
        public static string Security_Error_SetSecurity {
            get {
                return ResourceManager.GetString("Security_Error_SetSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set security rule.
        /// </summary>
        public static string Security_Error_SetSecurityRule {
            get {
                return ResourceManager.GetString("Security_Error_SetSecurityRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The security has been not updated. Reason Timeout..
        /// </summary>
        public static string Security_Error_SetSecurityTimeOut {
            get {
                return ResourceManager.GetString("Security_Error_SetSecurityTimeOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Evaluate.
        /// </summary>
        public static string Security_Evaluate {
            get {
                return ResourceManager.GetString("Security_Evaluate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;StandardACE : Administrators&gt;.
        /// </summary>
        public static string Security_FallbackRule {
            get {
                return ResourceManager.GetString("Security_FallbackRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder - Change format.
        /// </summary>
        public static string Security_Folder_ChangeFormat {
            get {
                return ResourceManager.GetString("Security_Folder_ChangeFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder - Change permissions.
        /// </summary>
        public static string Security_Folder_ChangePermissions {
            get {
                return ResourceManager.GetString("Security_Folder_ChangePermissions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder - Create.
        /// </summary>
        public static string Security_Folder_Create {
            get {
                return ResourceManager.GetString("Security_Folder_Create", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder - Create external user.
        /// </summary>
        public static string Security_Folder_CreateExternalUser {
            get {
                return ResourceManager.GetString("Security_Folder_CreateExternalUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder - Delete.
        /// </summary>
        public static string Security_Folder_Delete {
            get {
                return ResourceManager.GetString("Security_Folder_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder - Configure export options.
        /// </summary>
        public static string Security_Folder_Export {
            get {
                return ResourceManager.GetString("Security_Folder_Export", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder - Modify.
        /// </summary>
        public static string Security_Folder_Modify {
            get {
                return ResourceManager.GetString("Security_Folder_Modify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder - Access the folder.
        /// </summary>
        public static string Security_Folder_Read {
            get {
                return ResourceManager.GetString("Security_Folder_Read", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder - Set reminder.
        /// </summary>
        public static string Security_Folder_SetReminder {
            get {
                return ResourceManager.GetString("Security_Folder_SetReminder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder - Share.
        /// </summary>
        public static string Security_Folder_Share {
            get {
                return ResourceManager.GetString("Security_Folder_Share", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder - Start worklfow.
        /// </summary>
        public static string Security_Folder_StartWorkflow {
            get {
                return ResourceManager.GetString("Security_Folder_StartWorkflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The security settings has been sent for processing..
        /// </summary>
        public static string Security_Info_SetSecurity {
            get {
                return ResourceManager.GetString("Security_Info_SetSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This rule combination is not allowed..
        /// </summary>
        public static string Security_NoMixing {
            get {
                return ResourceManager.GetString("Security_NoMixing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace all.
        /// </summary>
        public static string Security_ReplaceAll {
            get {
                return ResourceManager.GetString("Security_ReplaceAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Should the security rules also be applied to child objects?.
        /// </summary>
        public static string Security_ReplaceChildACLsQ {
            get {
                return ResourceManager.GetString("Security_ReplaceChildACLsQ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete security rules at the current level.
        /// </summary>
        public static string Security_ResetQ {
            get {
                return ResourceManager.GetString("Security_ResetQ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset the security rules.
        /// </summary>
        public static string Security_ResetQ_SiteRoot {
            get {
                return ResourceManager.GetString("Security_ResetQ_SiteRoot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security.
        /// </summary>
        public static string Security_WindowTitle {
            get {
                return ResourceManager.GetString("Security_WindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The security rules are not saved..
        /// </summary>
        public static string SecurityDirtyACL {
            get {
                return ResourceManager.GetString("SecurityDirtyACL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document security.
        /// </summary>
        public static string SecurityDocumentGroup {
            get {
                return ResourceManager.GetString("SecurityDocumentGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder security.
        /// </summary>
        public static string SecurityFolderGroup {
            get {
                return ResourceManager.GetString("SecurityFolderGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Groups or users.
        /// </summary>
        public static string SecurityRule_GroupOrUserNames {
            get {
                return ResourceManager.GetString("SecurityRule_GroupOrUserNames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit rule.
        /// </summary>
        public static string SecurityRule_Title {
            get {
                return ResourceManager.GetString("SecurityRule_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The rules will be defined for.
        /// </summary>
        public static string SecurityRulesWillBeSetFor {
            get {
                return ResourceManager.GetString("SecurityRulesWillBeSetFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add additional rule "Everyone can only read (but not change) the security rules".
        /// </summary>
        public static string SecurityShowDefault {
            get {
                return ResourceManager.GetString("SecurityShowDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security.
        /// </summary>
        public static string SecurityWindow_Title {
            get {
                return ResourceManager.GetString("SecurityWindow_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remember my choice.
        /// </summary>
        public static string SelectPreferredClient_RememberSetting {
            get {
                return ResourceManager.GetString("SelectPreferredClient_RememberSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With which application do you want to open this kind of document in the future?.
        /// </summary>
        public static string SelectPreferredClient_Title {
            get {
                return ResourceManager.GetString("SelectPreferredClient_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application selection.
        /// </summary>
        public static string SelectPreferredEmail_Title {
            get {
                return ResourceManager.GetString("SelectPreferredEmail_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creator/Owner.
        /// </summary>
        public static string SelectUserOrGroup_CreatorOwner {
            get {
                return ResourceManager.GetString("SelectUserOrGroup_CreatorOwner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select user or group.
        /// </summary>
        public static string SelectUserOrGroup_Title {
            get {
                return ResourceManager.GetString("SelectUserOrGroup_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Always perform automatic classification before informing the destination system.
        /// </summary>
        public static string Settings_ApplyClassificationAutomatically {
            get {
                return ResourceManager.GetString("Settings_ApplyClassificationAutomatically", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Execute post-action in background.
        /// </summary>
        public static string Settings_Archive_ApplyToAll_checked {
            get {
                return ResourceManager.GetString("Settings_Archive_ApplyToAll_checked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Execute AI classification in the background after archiving (recommended).
        /// </summary>
        public static string Settings_Archive_AsyncClassification_checked {
            get {
                return ResourceManager.GetString("Settings_Archive_AsyncClassification_checked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default form.
        /// </summary>
        public static string Settings_Archive_DefaultFormSetting {
            get {
                return ResourceManager.GetString("Settings_Archive_DefaultFormSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open saved document directly in the default editor.
        /// </summary>
        public static string Settings_Archive_DirectItemUri {
            get {
                return ResourceManager.GetString("Settings_Archive_DirectItemUri", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit rule.
        /// </summary>
        public static string Settings_Archive_EditRule {
            get {
                return ResourceManager.GetString("Settings_Archive_EditRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default values.
        /// </summary>
        public static string Settings_Archive_GroupBox_Defaults {
            get {
                return ResourceManager.GetString("Settings_Archive_GroupBox_Defaults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Execute post-action in background.
        /// </summary>
        public static string Settings_Archive_PostDelete_checked {
            get {
                return ResourceManager.GetString("Settings_Archive_PostDelete_checked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Paths to automatic archiving from Outlook.
        /// </summary>
        public static string Settings_Archive_Rules {
            get {
                return ResourceManager.GetString("Settings_Archive_Rules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select value in context menus and search queries over all metadata fields.
        /// </summary>
        public static string Settings_Classification_ApplyToAll_checked {
            get {
                return ResourceManager.GetString("Settings_Classification_ApplyToAll_checked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create classification stub (*.cyroRelClassification) in the root folder.
        /// </summary>
        public static string Settings_Classification_CreateCAStub {
            get {
                return ResourceManager.GetString("Settings_Classification_CreateCAStub", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save access to source folder.
        /// </summary>
        public static string Settings_Classification_DeleteSource {
            get {
                return ResourceManager.GetString("Settings_Classification_DeleteSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show the classification for default format after archiving.
        /// </summary>
        public static string Settings_Classification_ShowClassificationForDefaultFormat {
            get {
                return ResourceManager.GetString("Settings_Classification_ShowClassificationForDefaultFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of versions to keep.
        /// </summary>
        public static string Settings_CleanupKeepVersionCount {
            get {
                return ResourceManager.GetString("Settings_CleanupKeepVersionCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value for the number of versions must be greater than 1. Please correct your input..
        /// </summary>
        public static string Settings_CleanupKeepVersionCount_InvalidInput {
            get {
                return ResourceManager.GetString("Settings_CleanupKeepVersionCount_InvalidInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Versions to keep.
        /// </summary>
        public static string Settings_CleanupKeepVersionType {
            get {
                return ResourceManager.GetString("Settings_CleanupKeepVersionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Command line arguments.
        /// </summary>
        public static string Settings_ComparerArguments {
            get {
                return ResourceManager.GetString("Settings_ComparerArguments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Path.
        /// </summary>
        public static string Settings_ComparerPath {
            get {
                return ResourceManager.GetString("Settings_ComparerPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default site.
        /// </summary>
        public static string Settings_DefaultSite {
            get {
                return ResourceManager.GetString("Settings_DefaultSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete source after drag &amp; drop.
        /// </summary>
        public static string Settings_DeleteSourceAfterDragDrop {
            get {
                return ResourceManager.GetString("Settings_DeleteSourceAfterDragDrop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open the preview window when file is selected (locked).
        /// </summary>
        public static string Settings_DocPreview_Pinned_Checked {
            get {
                return ResourceManager.GetString("Settings_DocPreview_Pinned_Checked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show notes in a tooltip.
        /// </summary>
        public static string Settings_DocPreview_PinnedShowNotes_Checked {
            get {
                return ResourceManager.GetString("Settings_DocPreview_PinnedShowNotes_Checked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable automatic archiving of sent Outlook emails.
        /// </summary>
        public static string Settings_Email_ArchiveOnSent_checked {
            get {
                return ResourceManager.GetString("Settings_Email_ArchiveOnSent_checked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip archiving when the first external recipient domain matches one of these local domains (comma-separated):.
        /// </summary>
        public static string Settings_Email_ArchiveOnSent_LocalDomains {
            get {
                return ResourceManager.GetString("Settings_Email_ArchiveOnSent_LocalDomains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set the follow-up category to.
        /// </summary>
        public static string Settings_Email_PostArchiveCategory {
            get {
                return ResourceManager.GetString("Settings_Email_PostArchiveCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email client.
        /// </summary>
        public static string Settings_EmailPreferredClient {
            get {
                return ResourceManager.GetString("Settings_EmailPreferredClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restore email environments (click-to-run impersonation).
        /// </summary>
        public static string Settings_EmailRestoreEnvironments {
            get {
                return ResourceManager.GetString("Settings_EmailRestoreEnvironments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error loading settings..
        /// </summary>
        public static string Settings_ErrorLoading {
            get {
                return ResourceManager.GetString("Settings_ErrorLoading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error saving settings..
        /// </summary>
        public static string Settings_ErrorSaving {
            get {
                return ResourceManager.GetString("Settings_ErrorSaving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error loading metadata fields for workflow monitoring..
        /// </summary>
        public static string Settings_ErrorWorkflowFields {
            get {
                return ResourceManager.GetString("Settings_ErrorWorkflowFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow follow-ups from calendar entries.
        /// </summary>
        public static string Settings_Followup_Calendar_checked {
            get {
                return ResourceManager.GetString("Settings_Followup_Calendar_checked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow follow-ups from Email.
        /// </summary>
        public static string Settings_Followup_Email_checked {
            get {
                return ResourceManager.GetString("Settings_Followup_Email_checked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow follow-ups from contacts and tasks.
        /// </summary>
        public static string Settings_Followup_Task_checked {
            get {
                return ResourceManager.GetString("Settings_Followup_Task_checked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Archiving.
        /// </summary>
        public static string Settings_GroupBox_Archiving {
            get {
                return ResourceManager.GetString("Settings_GroupBox_Archiving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Classification.
        /// </summary>
        public static string Settings_GroupBox_Classification {
            get {
                return ResourceManager.GetString("Settings_GroupBox_Classification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cleanup.
        /// </summary>
        public static string Settings_GroupBox_Cleanup {
            get {
                return ResourceManager.GetString("Settings_GroupBox_Cleanup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document preview.
        /// </summary>
        public static string Settings_GroupBox_DocPreview {
            get {
                return ResourceManager.GetString("Settings_GroupBox_DocPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string Settings_GroupBox_Email {
            get {
                return ResourceManager.GetString("Settings_GroupBox_Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File comparison.
        /// </summary>
        public static string Settings_GroupBox_FileComparer {
            get {
                return ResourceManager.GetString("Settings_GroupBox_FileComparer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Follow up.
        /// </summary>
        public static string Settings_GroupBox_Followup {
            get {
                return ResourceManager.GetString("Settings_GroupBox_Followup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Language.
        /// </summary>
        public static string Settings_GroupBox_Language {
            get {
                return ResourceManager.GetString("Settings_GroupBox_Language", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layout.
        /// </summary>
        public static string Settings_GroupBox_Layout {
            get {
                return ResourceManager.GetString("Settings_GroupBox_Layout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items.
        /// </summary>
        public static string Settings_GroupBox_OfflineItems {
            get {
                return ResourceManager.GetString("Settings_GroupBox_OfflineItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        public static string Settings_GroupBox_OfflineSettings {
            get {
                return ResourceManager.GetString("Settings_GroupBox_OfflineSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        public static string Settings_GroupBox_OfflineSettings_Warning {
            get {
                return ResourceManager.GetString("Settings_GroupBox_OfflineSettings_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to cyroRel Connect does not provide its own encryption mechanisms for offline encryption. Encryption relies on Windows features such as EFS (Encrypted File System), which work best with SQL Server Express and the cyroRel extended DMS service.. &lt;a href=&quot;https://eu-docs.microfocus.com/itom/Content_Manager/25.1/help/r_encrypted_files__efs__in_windows.html&quot;&gt;Further information&lt;/a&gt;.
        /// </summary>
        public static string Settings_GroupBox_OfflineSettings_WarningText {
            get {
                return ResourceManager.GetString("Settings_GroupBox_OfflineSettings_WarningText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge requests.
        /// </summary>
        public static string Settings_GroupBox_PurgeRequest {
            get {
                return ResourceManager.GetString("Settings_GroupBox_PurgeRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Results hints.
        /// </summary>
        public static string Settings_GroupBox_QueryHints {
            get {
                return ResourceManager.GetString("Settings_GroupBox_QueryHints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RSS feed.
        /// </summary>
        public static string Settings_GroupBox_RssFeed {
            get {
                return ResourceManager.GetString("Settings_GroupBox_RssFeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign in credentials.
        /// </summary>
        public static string Settings_GroupBox_SignInCredentials {
            get {
                return ResourceManager.GetString("Settings_GroupBox_SignInCredentials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items.
        /// </summary>
        public static string Settings_GroupBox_SubscriptionItems {
            get {
                return ResourceManager.GetString("Settings_GroupBox_SubscriptionItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tree sorting.
        /// </summary>
        public static string Settings_GroupBox_TreeSort {
            get {
                return ResourceManager.GetString("Settings_GroupBox_TreeSort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System language.
        /// </summary>
        public static string Settings_Language_System {
            get {
                return ResourceManager.GetString("Settings_Language_System", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your language changes will take effect after restarting cyroRel Connect..
        /// </summary>
        public static string Settings_LanguageChanged {
            get {
                return ResourceManager.GetString("Settings_LanguageChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your language has been changed to English (default).
        /// </summary>
        public static string Settings_LanguageChangedFallback {
            get {
                return ResourceManager.GetString("Settings_LanguageChangedFallback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your language has been changed to &apos;&apos;{0}&apos;&apos; (&apos;&apos;{1}&apos;&apos;).
        /// </summary>
        public static string Settings_LanguageChangedFormat {
            get {
                return ResourceManager.GetString("Settings_LanguageChangedFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your language has been changed to English (default). Error: {0}.
        /// </summary>
        public static string Settings_LanguageChangedInvalid {
            get {
                return ResourceManager.GetString("Settings_LanguageChangedInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear.
        /// </summary>
        public static string Settings_Layout_ButtonClearLayouts {
            get {
                return ResourceManager.GetString("Settings_Layout_ButtonClearLayouts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Per folder.
        /// </summary>
        public static string Settings_Layout_PerFolder {
            get {
                return ResourceManager.GetString("Settings_Layout_PerFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Per object type.
        /// </summary>
        public static string Settings_Layout_PerFormat {
            get {
                return ResourceManager.GetString("Settings_Layout_PerFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test.
        /// </summary>
        public static string Settings_Layout_TestConnection {
            get {
                return ResourceManager.GetString("Settings_Layout_TestConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection test successful.
        /// </summary>
        public static string Settings_Layout_TestConnectionOK {
            get {
                return ResourceManager.GetString("Settings_Layout_TestConnectionOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result layout.
        /// </summary>
        public static string Settings_Layout_Title {
            get {
                return ResourceManager.GetString("Settings_Layout_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error deleting result layout(s)..
        /// </summary>
        public static string Settings_LayoutDelete_Failed {
            get {
                return ResourceManager.GetString("Settings_LayoutDelete_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result layout(s) successfully deleted..
        /// </summary>
        public static string Settings_LayoutDelete_Successfully {
            get {
                return ResourceManager.GetString("Settings_LayoutDelete_Successfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layout saved.
        /// </summary>
        public static string Settings_LayoutSaveUserFolder {
            get {
                return ResourceManager.GetString("Settings_LayoutSaveUserFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Following login fields will be used for automatic login..
        /// </summary>
        public static string Settings_LoginServer {
            get {
                return ResourceManager.GetString("Settings_LoginServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete unused cached document versions after.
        /// </summary>
        public static string Settings_Offline_DiskCleanupFrequency {
            get {
                return ResourceManager.GetString("Settings_Offline_DiskCleanupFrequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value for the disk cleanup frequency must be greater than 0. Please correct your input..
        /// </summary>
        public static string Settings_Offline_DiskCleanupFrequency_InvalidInput {
            get {
                return ResourceManager.GetString("Settings_Offline_DiskCleanupFrequency_InvalidInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use cache up to a maximum size of.
        /// </summary>
        public static string Settings_Offline_DiskUsageLimit {
            get {
                return ResourceManager.GetString("Settings_Offline_DiskUsageLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value for the maximum cache size must be greater than 0. Please correct your input..
        /// </summary>
        public static string Settings_Offline_DiskUsageLimit_InvalidInput {
            get {
                return ResourceManager.GetString("Settings_Offline_DiskUsageLimit_InvalidInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current cache size.
        /// </summary>
        public static string Settings_Offline_DiskUsageNow {
            get {
                return ResourceManager.GetString("Settings_Offline_DiskUsageNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encrypted.
        /// </summary>
        public static string Settings_Offline_Encrypted {
            get {
                return ResourceManager.GetString("Settings_Offline_Encrypted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string Settings_OfflineItems_Item {
            get {
                return ResourceManager.GetString("Settings_OfflineItems_Item", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last sync.
        /// </summary>
        public static string Settings_OfflineItems_LastSync {
            get {
                return ResourceManager.GetString("Settings_OfflineItems_LastSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove selected items.
        /// </summary>
        public static string Settings_OfflineItems_RemoveSelected {
            get {
                return ResourceManager.GetString("Settings_OfflineItems_RemoveSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string Settings_OfflineItems_Status {
            get {
                return ResourceManager.GetString("Settings_OfflineItems_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open the following file types in the image viewer (use ; as item separator).
        /// </summary>
        public static string Settings_PreviewFileTypesOpenInImageViewer {
            get {
                return ResourceManager.GetString("Settings_PreviewFileTypesOpenInImageViewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File location for the audit log if not automatically determinable through selected items in the search list.
        /// </summary>
        public static string Settings_PurgeRequestAuditLocation {
            get {
                return ResourceManager.GetString("Settings_PurgeRequestAuditLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File location for audit log entries provided by the workflow. If entered, only this file is used. If omitted, the file is created in the folder where purge request was created.
        /// </summary>
        public static string Settings_PurgeRequestAuditLocationTooltip {
            get {
                return ResourceManager.GetString("Settings_PurgeRequestAuditLocationTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Workflow for managing purge requests including multiple approvals.
        /// </summary>
        public static string Settings_PurgeRequestWorkflow {
            get {
                return ResourceManager.GetString("Settings_PurgeRequestWorkflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to For this option to work properly, you must provide a .cswf (as .zip). See the documentation in the .../help/ folder of your installation, for more information.
        /// </summary>
        public static string Settings_PurgeRequestWorkflowTooltip {
            get {
                return ResourceManager.GetString("Settings_PurgeRequestWorkflowTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Delete.
        /// </summary>
        public static string Settings_ResetCurrentLevel {
            get {
                return ResourceManager.GetString("Settings_ResetCurrentLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removes inherited and direct security settings on the current folder, document or site root..
        /// </summary>
        public static string Settings_ResetCurrentLevel_Tooltip {
            get {
                return ResourceManager.GetString("Settings_ResetCurrentLevel_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings successfully saved..
        /// </summary>
        public static string Settings_SavedSuccessfully {
            get {
                return ResourceManager.GetString("Settings_SavedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error saving settings.
        /// </summary>
        public static string Settings_SaveFailed {
            get {
                return ResourceManager.GetString("Settings_SaveFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Index name(s).
        /// </summary>
        public static string Settings_SearchIndexNames {
            get {
                return ResourceManager.GetString("Settings_SearchIndexNames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        public static string Settings_SearchIndexPass {
            get {
                return ResourceManager.GetString("Settings_SearchIndexPass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server Base URL.
        /// </summary>
        public static string Settings_SearchIndexUrl {
            get {
                return ResourceManager.GetString("Settings_SearchIndexUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username.
        /// </summary>
        public static string Settings_SearchIndexUser {
            get {
                return ResourceManager.GetString("Settings_SearchIndexUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value for the maximum values to show must be greater than 0. Please correct your input..
        /// </summary>
        public static string Settings_SearchMaxContextorValues_InvalidInput {
            get {
                return ResourceManager.GetString("Settings_SearchMaxContextorValues_InvalidInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search page size.
        /// </summary>
        public static string Settings_SearchResultPageSize {
            get {
                return ResourceManager.GetString("Settings_SearchResultPageSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value for the search page size must be greater than 0. Please correct your input..
        /// </summary>
        public static string Settings_SearchResultPageSize_InvalidInput {
            get {
                return ResourceManager.GetString("Settings_SearchResultPageSize_InvalidInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hierarchical time-stamp resolution.
        /// </summary>
        public static string Settings_SearchTimeResolution {
            get {
                return ResourceManager.GetString("Settings_SearchTimeResolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read only access to the current rules for all users..
        /// </summary>
        public static string Settings_Security_Rules {
            get {
                return ResourceManager.GetString("Settings_Security_Rules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select language.
        /// </summary>
        public static string Settings_SelectLanguage {
            get {
                return ResourceManager.GetString("Settings_SelectLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show the classification form for additional editing of metadata fields after automatic classification.
        /// </summary>
        public static string Settings_ShowClassificationFormForEditing {
            get {
                return ResourceManager.GetString("Settings_ShowClassificationFormForEditing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Element properties.
        /// </summary>
        public static string Settings_ShowElementProperties {
            get {
                return ResourceManager.GetString("Settings_ShowElementProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Always show in page preview.
        /// </summary>
        public static string Settings_ShowFastviewer {
            get {
                return ResourceManager.GetString("Settings_ShowFastviewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activities for &apos;&apos;like&apos;&apos; documents and folders to RSS feed.
        /// </summary>
        public static string Settings_ShowLikesInRssFeed {
            get {
                return ResourceManager.GetString("Settings_ShowLikesInRssFeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string Settings_SubscriptionItems_Item {
            get {
                return ResourceManager.GetString("Settings_SubscriptionItems_Item", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove selected items.
        /// </summary>
        public static string Settings_SubscriptionItems_RemoveSelected {
            get {
                return ResourceManager.GetString("Settings_SubscriptionItems_RemoveSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item(s) could not be added. Reason.
        /// </summary>
        public static string Settings_Subscriptions_ErrorAdd {
            get {
                return ResourceManager.GetString("Settings_Subscriptions_ErrorAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item(s) could not be deleted. Reason.
        /// </summary>
        public static string Settings_Subscriptions_ErrorRemove {
            get {
                return ResourceManager.GetString("Settings_Subscriptions_ErrorRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can not delete items.\n\nTo unsubscribe from an item please select your person in the &apos;&apos;Subscribe...&apos;&apos; dialog..
        /// </summary>
        public static string Settings_Subscriptions_ErrorRemoveNotAllowed {
            get {
                return ResourceManager.GetString("Settings_Subscriptions_ErrorRemoveNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to About.
        /// </summary>
        public static string Settings_Tab_About {
            get {
                return ResourceManager.GetString("Settings_Tab_About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Archive.
        /// </summary>
        public static string Settings_Tab_Archive {
            get {
                return ResourceManager.GetString("Settings_Tab_Archive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document.
        /// </summary>
        public static string Settings_Tab_Documents {
            get {
                return ResourceManager.GetString("Settings_Tab_Documents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object cache.
        /// </summary>
        public static string Settings_Tab_Offline {
            get {
                return ResourceManager.GetString("Settings_Tab_Offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User preference.
        /// </summary>
        public static string Settings_Tab_Preferences {
            get {
                return ResourceManager.GetString("Settings_Tab_Preferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security rules.
        /// </summary>
        public static string Settings_Tab_Security_Rules {
            get {
                return ResourceManager.GetString("Settings_Tab_Security_Rules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subscription.
        /// </summary>
        public static string Settings_Tab_Subscriptions {
            get {
                return ResourceManager.GetString("Settings_Tab_Subscriptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.
        /// </summary>
        public static string Settings_Tab_System {
            get {
                return ResourceManager.GetString("Settings_Tab_System", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User interface.
        /// </summary>
        public static string Settings_Tab_View {
            get {
                return ResourceManager.GetString("Settings_Tab_View", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string Settings_Title {
            get {
                return ResourceManager.GetString("Settings_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load children automatically.
        /// </summary>
        public static string Settings_TreeLoadChildren {
            get {
                return ResourceManager.GetString("Settings_TreeLoadChildren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sort by.
        /// </summary>
        public static string Settings_TreeSortFieldName {
            get {
                return ResourceManager.GetString("Settings_TreeSortFieldName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Order.
        /// </summary>
        public static string Settings_TreeSortIsAscending {
            get {
                return ResourceManager.GetString("Settings_TreeSortIsAscending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MIME type view and edit.
        /// </summary>
        public static string Settings_UriPreferredClient {
            get {
                return ResourceManager.GetString("Settings_UriPreferredClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        public static string Share_Add {
            get {
                return ResourceManager.GetString("Share_Add", resourceCulture);
            }
        }
        
        public static string Share_Allow {
            get {
                return ResourceManager.GetString("Share_Allow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;&apos;Allow&apos;&apos; = &apos;&apos;Yes&apos;&apos;: Selected users may open the document in read-only mode via the shared link. &apos;&apos;No&apos;&apos;: The links to this document are shown greyed out on this page (but are not accessible).
        /// </summary>
        public static string Share_Allow_ToolTip {
            get {
                return ResourceManager.GetString("Share_Allow_ToolTip", resourceCulture);
            }
        }
        
        public static string Share_AllowAll {
            get {
                return ResourceManager.GetString("Share_AllowAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected users may open all newly added documents in read-only mode via the shared link.
        /// </summary>
        public static string Share_AllowAll_ToolTip {
            get {
                return ResourceManager.GetString("Share_AllowAll_ToolTip", resourceCulture);
            }
        }
        
        public static string Share_AllowOnlyNew {
            get {
                return ResourceManager.GetString("Share_AllowOnlyNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only newly added documents.
        /// </summary>
        public static string Share_AllowOnlyNew_ToolTip {
            get {
                return ResourceManager.GetString("Share_AllowOnlyNew_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string Share_Delete {
            get {
                return ResourceManager.GetString("Share_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check for unique share name.
        /// </summary>
        public static string Share_Error_CheckUniqueShareName {
            get {
                return ResourceManager.GetString("Share_Error_CheckUniqueShareName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error creating share.
        /// </summary>
        public static string Share_Error_CreateShare {
            get {
                return ResourceManager.GetString("Share_Error_CreateShare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error deleting share.
        /// </summary>
        public static string Share_Error_DeleteShare {
            get {
                return ResourceManager.GetString("Share_Error_DeleteShare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No time limit.
        /// </summary>
        public static string Share_Forever {
            get {
                return ResourceManager.GetString("Share_Forever", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location.
        /// </summary>
        public static string Share_GridHeader_Breadcrumb {
            get {
                return ResourceManager.GetString("Share_GridHeader_Breadcrumb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Groups or users.
        /// </summary>
        public static string Share_GridHeader_GroupOrUserNames {
            get {
                return ResourceManager.GetString("Share_GridHeader_GroupOrUserNames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sharing as.
        /// </summary>
        public static string Share_GridHeader_SharingAs {
            get {
                return ResourceManager.GetString("Share_GridHeader_SharingAs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time limit.
        /// </summary>
        public static string Share_GridHeader_Timelimit {
            get {
                return ResourceManager.GetString("Share_GridHeader_Timelimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Groups or users.
        /// </summary>
        public static string Share_GroupOrUserNames {
            get {
                return ResourceManager.GetString("Share_GroupOrUserNames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To change sharing access, please ask the author of the share..
        /// </summary>
        public static string Share_NoPermissions {
            get {
                return ResourceManager.GetString("Share_NoPermissions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to For technical reasons a share name must be unique. An alternative share name has been generated from the previous name..
        /// </summary>
        public static string Share_NotUnique {
            get {
                return ResourceManager.GetString("Share_NotUnique", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add share links.
        /// </summary>
        public static string Share_Permissions {
            get {
                return ResourceManager.GetString("Share_Permissions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This name has been used in the past. Should the name be renamed?.
        /// </summary>
        public static string Share_Question_RenameShareName {
            get {
                return ResourceManager.GetString("Share_Question_RenameShareName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        public static string Share_Remove {
            get {
                return ResourceManager.GetString("Share_Remove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The date must not be after today.
        /// </summary>
        public static string Share_SelectedDate_Past {
            get {
                return ResourceManager.GetString("Share_SelectedDate_Past", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Share as.
        /// </summary>
        public static string Share_ShareAs {
            get {
                return ResourceManager.GetString("Share_ShareAs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a file name..
        /// </summary>
        public static string Share_ShareAsName_Empty {
            get {
                return ResourceManager.GetString("Share_ShareAsName_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file name has no known extension. In order to precisely open the present type of document please expand the name by &apos;&apos;@&apos;&apos;. Example: name.ext@..
        /// </summary>
        public static string Share_ShareAsName_ExtensionMissing {
            get {
                return ResourceManager.GetString("Share_ShareAsName_ExtensionMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to For technical reasons the file name may not contain the following characters \ / : * ?  &lt; &gt; |.
        /// </summary>
        public static string Share_ShareAsName_NotAllowedCharacters {
            get {
                return ResourceManager.GetString("Share_ShareAsName_NotAllowedCharacters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to For technical reasons the file name may not contain more than 175 characters..
        /// </summary>
        public static string Share_ShareAsName_TooLong {
            get {
                return ResourceManager.GetString("Share_ShareAsName_TooLong", resourceCulture);
            }
        }
    }
}
