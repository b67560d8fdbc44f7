namespace cyroRel.Resources {
    // Keys the callers in 003/004/016/046/049/060 read that the other Localization parts do not declare
    // (those after UnRibbonButtonTimeFromTo_ToolTip and a few from the middle), in the designer's own style.
    public partial class Localization {

        /// <summary>
        ///   Looks up a localized string similar to Site of {0}.
        /// </summary>
        public static string GlobalSiteOwners_Hint_SiteName {
            get {
                return ResourceManager.GetString("GlobalSiteOwners_Hint_SiteName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign in.
        /// </summary>
        public static string Identity_Title {
            get {
                return ResourceManager.GetString("Identity_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local file.
        /// </summary>
        public static string Sync_Conflict_Local {
            get {
                return ResourceManager.GetString("Sync_Conflict_Local", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote file.
        /// </summary>
        public static string Sync_Conflict_Remote {
            get {
                return ResourceManager.GetString("Sync_Conflict_Remote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file has been changed locally and on the server. Which version do you want to keep?.
        /// </summary>
        public static string Sync_Conflict_Text {
            get {
                return ResourceManager.GetString("Sync_Conflict_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yesterday.
        /// </summary>
        public static string UnRibbonButtonTimeFromTo_Yesterday {
            get {
                return ResourceManager.GetString("UnRibbonButtonTimeFromTo_Yesterday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsubscribe failed for &apos;{0}&apos; ({1}): {2}.
        /// </summary>
        public static string Unsubscribe_Failed {
            get {
                return ResourceManager.GetString("Unsubscribe_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The document &apos;{0}&apos; is locked by {1} since {2}..
        /// </summary>
        public static string UpdateDocument_Locked {
            get {
                return ResourceManager.GetString("UpdateDocument_Locked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose group.
        /// </summary>
        public static string UserOrGroupVisual_ChooseGroup {
            get {
                return ResourceManager.GetString("UserOrGroupVisual_ChooseGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading groups....
        /// </summary>
        public static string UserOrGroupVisual_LoadingGroups {
            get {
                return ResourceManager.GetString("UserOrGroupVisual_LoadingGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name must be unique..
        /// </summary>
        public static string ValidationError_CommonNameUnique {
            get {
                return ResourceManager.GetString("ValidationError_CommonNameUnique", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A template with this name already exists..
        /// </summary>
        public static string ValidationError_DuplicateTemplateName {
            get {
                return ResourceManager.GetString("ValidationError_DuplicateTemplateName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid e-mail address: {0}.
        /// </summary>
        public static string ValidationError_EmailInvalid {
            get {
                return ResourceManager.GetString("ValidationError_EmailInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The field must not be empty..
        /// </summary>
        public static string ValidationError_FieldEmpty {
            get {
                return ResourceManager.GetString("ValidationError_FieldEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file name is too long (maximum {0} characters)..
        /// </summary>
        public static string ValidationError_FileNameToLong {
            get {
                return ResourceManager.GetString("ValidationError_FileNameToLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file name with the extension &apos;{0}&apos; is too long (maximum {1} characters)..
        /// </summary>
        public static string ValidationError_FileNameToLongExt {
            get {
                return ResourceManager.GetString("ValidationError_FileNameToLongExt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name contains characters that are not allowed in file names..
        /// </summary>
        public static string ValidationError_InvalidFileNameChars {
            get {
                return ResourceManager.GetString("ValidationError_InvalidFileNameChars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name contains characters that are not allowed in paths..
        /// </summary>
        public static string ValidationError_InvalidPathChars {
            get {
                return ResourceManager.GetString("ValidationError_InvalidPathChars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name contains characters that are not allowed..
        /// </summary>
        public static string ValidationError_NotAllowedChars {
            get {
                return ResourceManager.GetString("ValidationError_NotAllowedChars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The text is too long (maximum {0} characters, current {1})..
        /// </summary>
        public static string ValidationError_TextToLong {
            get {
                return ResourceManager.GetString("ValidationError_TextToLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No workflows found.
        /// </summary>
        public static string WF_NoWorkflowsFound {
            get {
                return ResourceManager.GetString("WF_NoWorkflowsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are not allowed to open this URL..
        /// </summary>
        public static string WF_NotAllowedToOpenUrl {
            get {
                return ResourceManager.GetString("WF_NotAllowedToOpenUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document.
        /// </summary>
        public static string WindowType_Document {
            get {
                return ResourceManager.GetString("WindowType_Document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder.
        /// </summary>
        public static string WindowType_Element {
            get {
                return ResourceManager.GetString("WindowType_Element", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to cyroRel.
        /// </summary>
        public static string Window_Title {
            get {
                return ResourceManager.GetString("Window_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong item URI..
        /// </summary>
        public static string Wrong_ItemUri {
            get {
                return ResourceManager.GetString("Wrong_ItemUri", resourceCulture);
            }
        }
    }
}
