/*
 * View model for a user or group entry in a sharing list. It builds allowed-action rows that
 * depend on whether the permissions belong to an element or a document. Each row is enabled only
 * when the supplied folder or document rights contain all the flags that row needs. The model
 * listens to every row it builds, and when a row reports a HasChanges change it sets its own
 * HasChanges to true if any row has changes, which refreshes the bold name and the status suffix.
 * Dispose removes those listeners.
 */
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using cyroRel.Utils;
namespace cyroRel.Forms
{
    public class UserOrGroupShareInfoVisual : UserOrGroupVisual, IDisposable
    {
        private ObservableCollection<AllowedActionVisual> _allowedActions;
        private bool _hasChanges;

        /// <summary>
        /// Rows are subscribed only when the constructor builds them; a collection assigned through
        /// this setter gets no listener.
        /// </summary>
        public ObservableCollection<AllowedActionVisual> AllowedActions
        {
            get { return _allowedActions; }
            set { SetProperty(ref _allowedActions, value); }
        }

        /// <summary>
        /// Shown in bold while the entry is new or has unsaved row changes.
        /// </summary>
        public FontWeight NameFontWeight
        {
            get { return IsNew || HasChanges ? FontWeights.Bold : FontWeights.Normal; }
        }

        /// <summary>
        /// IsNew takes precedence: a new entry shows "Name [new text]" even when it has changes,
        /// and the changed suffix appears only for existing entries.
        /// </summary>
        public string NameWithStatus
        {
            get { return IsNew ? Name + $" [{Localization.AllowedAction_IsNew}]" : HasChanges ? Name + $" [{Localization.AllowedAction_IsChanged}]" : Name; }
        }

        /// <summary>
        /// Set once in the constructor, after the rows are built, and never announced with a change
        /// notification.
        /// </summary>
        public bool IsNew { get; }

        public bool HasChanges
        {
            get { return _hasChanges; }
            set
            {
                // SetProperty returns true only when the value actually changes, so the dependent
                // display properties refresh only then.
                if (SetProperty(ref _hasChanges, value))
                {
                    RaisePropertyChanged(nameof(NameWithStatus));
                    RaisePropertyChanged(nameof(NameFontWeight));
                }
            }
        }

        public UserOrGroupShareInfoVisual(UnifyUser user, HierarchyItemActionPermissions allowedActions, FolderRights folderRights, DocumentRights documentRights, bool isNew)
            : base(user)
        {
            // If allowedActions is neither element nor document actions, or is null, no rows are
            // built and AllowedActions stays null.
            createAllowedAction(allowedActions, folderRights, documentRights);

            IsNew = isNew;
        }

        public UserOrGroupShareInfoVisual(UnifyGroup group, HierarchyItemActionPermissions allowedActions, FolderRights folderRights, DocumentRights documentRights, bool isNew)
            : base(group)
        {
            createAllowedAction(allowedActions, folderRights, documentRights);

            IsNew = isNew;
        }

        private void createAllowedAction(HierarchyItemActionPermissions allowedActions, FolderRights folderRights, DocumentRights documentRights)
        {
            if (allowedActions is ElementAllowedActions)
                createElementAllowedActions(allowedActions as ElementAllowedActions, folderRights, documentRights);

            if (allowedActions is DocumentAllowedActions)
                createDocumentAllowedActions(allowedActions as DocumentAllowedActions, folderRights, documentRights);
        }

        private void createElementAllowedActions(ElementAllowedActions allowedActions, FolderRights folderRights, DocumentRights documentRights)
        {
            // Written to the field directly, so no notification fires during construction. HasFlag
            // with a combined mask is true only when all the listed flags are set; for example the
            // row for creating child documents is enabled only if documentRights has
            // ModifyAllowed, ModifyAnnotation and Create. The Read row is always enabled.
            _allowedActions = new ObservableCollection<AllowedActionVisual>
            {
                new ElementAllowedActionVisual(Localization.AllowedAction_Read,
                    allowedActions.ReadIsAllowed, ElementAllowedActionsVisual.Read, true),
                new ElementAllowedActionVisual(Localization.AllowedAction_CreateNewChildDocuments,
                    allowedActions.CreateNewChildDocumentIsAllowed, ElementAllowedActionsVisual.CreateNewChildDocuments, documentRights.HasFlag(DocumentRights.ModifyAllowed | DocumentRights.ModifyAnnotation | DocumentRights.Create)),
                new ElementAllowedActionVisual(Localization.AllowedAction_DeleteChildDocuments,
                    allowedActions.DeleteChildDocumentsIsAllowed, ElementAllowedActionsVisual.DeleteChildDocuments, documentRights.HasFlag(DocumentRights.Export | DocumentRights.DeleteAllowed)),
                new ElementAllowedActionVisual(Localization.AllowedAction_CreateNewChildElements,
                    allowedActions.CreateNewChildElementIsAllowed, ElementAllowedActionsVisual.CreateNewChildElements, folderRights.HasFlag(FolderRights.Create | FolderRights.Modify)),
                new ElementAllowedActionVisual(Localization.AllowedAction_DeleteChildElements,
                    allowedActions.DeleteChildElementsIsAllowed, ElementAllowedActionsVisual.DeleteChildElements, folderRights.HasFlag(FolderRights.Delete))
            };

            registerListener();
        }

        private void createDocumentAllowedActions(DocumentAllowedActions allowedActions, FolderRights folderRights, DocumentRights documentRights)
        {
            // Document permissions produce just two rows: Read, which is always enabled, and
            // modify, which needs the same three document flags.
            _allowedActions = new ObservableCollection<AllowedActionVisual>
            {
                new DocumentAllowedActionVisual(Localization.AllowedAction_Read, allowedActions.ReadIsAllowed, DocumentAllowedActionsVisual.Read, true),
                new DocumentAllowedActionVisual(Localization.AllowedAction_ModifyDocument, allowedActions.ModifyDocumentIsAllowed, DocumentAllowedActionsVisual.ModifyDocument, documentRights.HasFlag(DocumentRights.ModifyAllowed | DocumentRights.ModifyAnnotation | DocumentRights.Create)),
            };

            registerListener();
        }

        private void registerListener()
        {
            // The null check skips subscribing when no rows were built.
            _allowedActions?.Foreach(a => a.PropertyChanged += allowedActionPropertyChanged);
        }

        public void Dispose()
        {
            // Only detaches this model's handlers; the rows themselves are left as they are.
            _allowedActions?.Foreach(a => a.PropertyChanged -= allowedActionPropertyChanged);
        }

        /// <summary>
        /// Reacts only to a row's HasChanges notification. It then looks at all rows again,
        /// becoming true if any row has changes and false when none do or the collection is null.
        /// </summary>
        private void allowedActionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(HasChanges))
                HasChanges = _allowedActions?.Any(a => a.HasChanges) ?? default;
        }
    }
}
