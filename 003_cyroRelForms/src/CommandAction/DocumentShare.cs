/*
 * Shares one selected document by delegating to DocumentEditAttributes with CommandOption set to
 * "Share". CanExecute requires exactly one document in a folder or project whose URI is not also a
 * subscribed folder. Visibility comes from the HideShare setting through the main settings
 * provider.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using Prism.Events;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.CommandAction
{
    /// <summary>
    /// Represents the DocumentShareCommandAction
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentShareCommandAction")]
    [ExportMetadata("Description", "Shares a Document.")]
    public class DocumentShare : BaseCommand
    {
        #region Overridden methods

        /// <summary>
        /// Shares the selected Documents.
        /// </summary>
        public override void Execute()
        {
            if (!CanExecute())
            {
                return;
            }

            // The edit-attributes command is set up with the same provider, UI state and
            // aggregator as this one. A null result means nothing is executed.
            var cmd = MainViewModel.GetAndInitializeCommandAction<DocumentEditAttributes>(() => HierarchyProvider, () => UIStateInstance, () => EventAggregator);
            if (cmd != null)
            {
                // The option must be set before Execute, so the edit command runs in its share
                // mode.
                cmd.CommandOption = "Share";
                cmd.Execute();
            }
        }

        /// <summary>
        /// Returns true if it can execute, or false if not
        /// </summary>
        public override bool CanExecute()
        {
            if (UIStateInstance.SelectedDocuments != null && UIStateInstance.SelectedDocuments.Count == 1)
            {
                if (UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Folder
                    || UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Project)
                {
                    // A folder or project whose URI is also found as a subscribed folder cannot
                    // share its documents.
                    if (!string.IsNullOrEmpty(UIStateInstance.SelectedHierarchyElementStringItemUri)
                        && HierarchyProvider.HasSiteItemSync(HierarchySiteType.SubscribedFolder, UIStateInstance.SelectedHierarchyElementStringItemUri))
                    {
                        return false;
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether this command should be visible.
        /// </summary>
        public override bool ShouldBeVisible()
        {
            // The result is whatever IsVisible returns for HideShare; the current selection plays
            // no part in visibility.
            return MainViewModel.MainSettingsProvider.IsVisible(SettingsName.HideShare);
        }

        #endregion // Overridden methods
    }
}
