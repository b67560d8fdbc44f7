/*
 * View model for a user or group row in a security editor. It turns folder and/or document
 * allowed-action sets into one flat AllowedActions list of checkable rows, each with a localized
 * label, an allowed flag and the matching rights value. When a constructor gets both sets,
 * document rows come before folder rows. Rights that are allowed but have no row are collected in
 * the NonVisible lists. GroupId decides whether the rows it touches can be edited, and IsEnabled
 * blocks the group named "Root group".
 */
using cyroRel.Resources;
using Nornenia.Security;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace cyroRel.Forms
{
    public class UserOrGroupSecurityVisual : UserOrGroupVisual, INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned only while document rows are built, so it stays null for instances built from
        /// folder actions only.
        /// </summary>
        public List<DocumentRights> NonVisibleDocumentRights { get; set; }
        /// <summary>
        /// Assigned only while folder rows are built, so it stays null for instances built from
        /// document actions only.
        /// </summary>
        public List<FolderRights> NonVisibleFolderRights { get; set; }
        private ObservableCollection<AllowedActionVisual> _allowedActions;
        public ObservableCollection<AllowedActionVisual> AllowedActions
        {
            get { return _allowedActions; }
            // Every constructor assigns a new empty collection through this setter before the
            // Create methods add rows to it.
            set
            {
                _allowedActions = value;

                RaisePropertyChanged(nameof(AllowedActions));
            }
        }

        /// <summary>
        /// Worked out on each read and never announced with a change notification. It returns false
        /// only when UnifyGroup is non-null and its Name is exactly "Root group"; anything without
        /// a UnifyGroup gets true.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                if (UnifyGroup != null && UnifyGroup.Name == "Root group")
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Each constructor passes the user or group to the base, then builds rows only for the
        /// kinds of rights it was given.
        /// </summary>
        public UserOrGroupSecurityVisual(UnifyUser user, FolderRightAllowedActions allowedActions) : base(user)
        {
            AllowedActions = new ObservableCollection<AllowedActionVisual>();

            CreateFolderRightsAllowedActions(allowedActions);
        }

        public UserOrGroupSecurityVisual(UnifyGroup group, FolderRightAllowedActions allowedActions) : base(group)
        {
            AllowedActions = new ObservableCollection<AllowedActionVisual>();

            CreateFolderRightsAllowedActions(allowedActions);
        }

        public UserOrGroupSecurityVisual(UnifyUser user, DocumentRightAllowedActions allowedActions) : base(user)
        {
            AllowedActions = new ObservableCollection<AllowedActionVisual>();

            CreateDocumentRightsAllowedActions(allowedActions);
        }

        public UserOrGroupSecurityVisual(UnifyGroup group, DocumentRightAllowedActions allowedActions) : base(group)
        {
            AllowedActions = new ObservableCollection<AllowedActionVisual>();

            CreateDocumentRightsAllowedActions(allowedActions);
        }

        /// <summary>
        /// The document rows are created first, then the folder rows after them in the same
        /// collection.
        /// </summary>
        public UserOrGroupSecurityVisual(UnifyGroup group, FolderRightAllowedActions allowedActionsFolder, DocumentRightAllowedActions allowedActionsDoc) : base(group)
        {
            AllowedActions = new ObservableCollection<AllowedActionVisual>();

            CreateDocumentRightsAllowedActions(allowedActionsDoc);

            CreateFolderRightsAllowedActions(allowedActionsFolder);
        }

        public UserOrGroupSecurityVisual(UnifyUser user, FolderRightAllowedActions allowedActionsFolder, DocumentRightAllowedActions allowedActionsDoc) : base(user)
        {
            AllowedActions = new ObservableCollection<AllowedActionVisual>();

            CreateDocumentRightsAllowedActions(allowedActionsDoc);

            CreateFolderRightsAllowedActions(allowedActionsFolder);
        }

        /// <summary>
        /// Builds labels as "&lt;folder group text&gt; - &lt;action text&gt;", for example
        /// "&lt;folder group text&gt; - Read", so folder rows can be told apart from document rows
        /// with the same action name.
        /// </summary>
        private string GetFolderFullname(string name)
        {
            return $"{Localization.SecurityFolderGroup} - {name}";
        }

        private string GetDocFullname(string name)
        {
            return $"{Localization.SecurityDocumentGroup} - {name}";
        }

        /// <summary>
        /// Appends ten folder rows in a fixed order. Every row gets the same isEnabled value.
        /// </summary>
        private void CreateFolderRightsAllowedActions(FolderRightAllowedActions allowedActions)
        {
            // A GroupId of -1 makes every row built here read-only.
            bool isEnabled = GroupId != -1;

            AllowedActions.Add(new FolderRightsAllowedActionVisual(GetFolderFullname(Localization.Security_Folder_ChangeFormat), allowedActions.Folder_ChangeFormatIsAllowed, FolderRights.ChangeFormat, isEnabled));
            AllowedActions.Add(new FolderRightsAllowedActionVisual(GetFolderFullname(Localization.Security_Folder_ChangePermissions), allowedActions.Folder_ChangeIsAllowed, FolderRights.ChangePermissions, isEnabled));
            AllowedActions.Add(new FolderRightsAllowedActionVisual(GetFolderFullname(Localization.Security_Folder_Create), allowedActions.Folder_CreateIsAllowed, FolderRights.Create, isEnabled));
            AllowedActions.Add(new FolderRightsAllowedActionVisual(GetFolderFullname(Localization.Security_Folder_Delete), allowedActions.Folder_DeleteIsAllowed, FolderRights.Delete, isEnabled));
            AllowedActions.Add(new FolderRightsAllowedActionVisual(GetFolderFullname(Localization.Security_Folder_Modify), allowedActions.Folder_ModifyIsAllowed, FolderRights.Modify, isEnabled));
            AllowedActions.Add(new FolderRightsAllowedActionVisual(GetFolderFullname(Localization.Security_Folder_Read), allowedActions.Folder_ReadIsAllowed, FolderRights.Read, isEnabled));
            AllowedActions.Add(new FolderRightsAllowedActionVisual(GetFolderFullname(Localization.Security_Folder_SetReminder), allowedActions.Folder_SetReminderIsAllowed, FolderRights.SetReminder, isEnabled));
            AllowedActions.Add(new FolderRightsAllowedActionVisual(GetFolderFullname(Localization.Security_Folder_Share), allowedActions.Folder_ShareIsAllowed, FolderRights.Share, isEnabled));
            AllowedActions.Add(new FolderRightsAllowedActionVisual(GetFolderFullname(Localization.Security_Folder_CreateExternalUser), allowedActions.Folder_CreateExternalUser, FolderRights.CreateExternalUser, isEnabled));
            AllowedActions.Add(new FolderRightsAllowedActionVisual(GetFolderFullname(Localization.Security_Doc_StartWorkflow), allowedActions.Folder_StartWorkflowIsAllowed, FolderRights.StartWorkflow, isEnabled));

            // Replaced on every call, so after this method the list holds Export only when it is
            // allowed, and is empty otherwise.
            NonVisibleFolderRights = new List<FolderRights>();

            if (allowedActions.Folder_ExportIsAllowed)
                NonVisibleFolderRights.Add(FolderRights.Export);
        }

        /// <summary>
        /// Appends nine document rows. Only the Create and Read rows receive isEnabled; the others
        /// use the row constructor without that argument.
        /// </summary>
        private void CreateDocumentRightsAllowedActions(DocumentRightAllowedActions allowedActions)
        {
            bool isEnabled = GroupId != -1;

            AllowedActions.Add(new DocumentRightsAllowedActionVisual(GetDocFullname(Localization.Security_Doc_ChangePermission), allowedActions.Doc_ChangeIsAllowed, DocumentRights.ChangePermission));
            AllowedActions.Add(new DocumentRightsAllowedActionVisual(GetDocFullname(Localization.Security_Doc_Create), allowedActions.Doc_CreateIsAllowed, DocumentRights.Create, isEnabled));
            AllowedActions.Add(new DocumentRightsAllowedActionVisual(GetDocFullname(Localization.Security_Doc_Delete), allowedActions.Doc_DeleteIsAllowed, DocumentRights.DeleteAllowed));
            AllowedActions.Add(new DocumentRightsAllowedActionVisual(GetDocFullname(Localization.Security_Doc_Modify), allowedActions.Doc_ModifyIsAllowed, DocumentRights.ModifyAllowed));
            AllowedActions.Add(new DocumentRightsAllowedActionVisual(GetDocFullname(Localization.Security_Doc_Read), allowedActions.Doc_ReadIsAllowed, DocumentRights.Read, isEnabled));
            AllowedActions.Add(new DocumentRightsAllowedActionVisual(GetDocFullname(Localization.Security_Doc_SendByEmail), allowedActions.Doc_SendByEmailIsAllowed, DocumentRights.SendByEmailIsAllowed));
            AllowedActions.Add(new DocumentRightsAllowedActionVisual(GetDocFullname(Localization.Security_Doc_SetReminder), allowedActions.Doc_SetReminderAllowed, DocumentRights.SetReminder));
            AllowedActions.Add(new DocumentRightsAllowedActionVisual(GetDocFullname(Localization.Security_Doc_Share), allowedActions.Doc_ShareAllowed, DocumentRights.Share));
            AllowedActions.Add(new DocumentRightsAllowedActionVisual(GetDocFullname(Localization.Security_Doc_StartWorkflow), allowedActions.Doc_StartWorkflowIsAllowed, DocumentRights.StartWorkflow));

            // Each of the six hidden rights below is added only when its allowed flag is true. If
            // none are allowed the list ends up empty, not null.
            NonVisibleDocumentRights = new List<DocumentRights>();

            if (allowedActions.Doc_FullAccessIsAllowed)
                NonVisibleDocumentRights.Add(DocumentRights.FullAccess);

            if (allowedActions.Doc_ModifyAnnotationIsAllowed)
                NonVisibleDocumentRights.Add(DocumentRights.ModifyAnnotation);

            if (allowedActions.Doc_NoAccessIsAllowed)
                NonVisibleDocumentRights.Add(DocumentRights.NoAccess);

            if (allowedActions.Doc_PrintIsAllowed)
                NonVisibleDocumentRights.Add(DocumentRights.PrintAllowed);

            if (allowedActions.Doc_ViewAnnotationIsAllowed)
                NonVisibleDocumentRights.Add(DocumentRights.ViewAnnotation);

            if (allowedActions.Doc_SaveIsAllowed)
                NonVisibleDocumentRights.Add(DocumentRights.SaveIsAllowed);
        }
    }
}
