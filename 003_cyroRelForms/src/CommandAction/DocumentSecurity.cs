/*
 * Opens the modal security window for one selected document in a folder or project. Execute checks
 * the ShowHistory right and loads the element synchronously through HierarchyProvider. It passes
 * the element to SecurityWindow together with the URI, name and selected document format. Only
 * when the dialog is confirmed does it publish RefreshCurrentSelectedNodeItem so the UI can
 * reload.
 */
using cyroRel.API.Plugins;
using Nornenia.Security;
using System.ComponentModel.Composition;
using System.Linq;
using cyroRel.Utils;
using cyroRel.API;
using cyroRel.Forms.View;
using cyroRel.Forms.ViewModel;
using cyroRel.Forms.Controls.ElementTree;

namespace cyroRel.Forms.CommandAction
{
    /// <summary>
    /// Represents the DocumentSecurityCommandAction
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentSecurityCommandAction")]
    [ExportMetadata("Description", "Sets Security on a Document.")]
    public class DocumentSecurity : BaseCommand
    {
        #region Overridden methods

        /// <summary>
        /// Method which shows the Security window
        /// </summary>
        public override void Execute()
        {
            if (!CanExecute())
            {
                return;
            }

            // First cannot fail here, because CanExecute requires exactly one selected document.
            var doc = UIStateInstance.SelectedDocuments.First();
            // The right checked is ShowHistory, and the no-right message names the same right.
            if (!HierarchyProvider.Security_IsAllowed(doc.ItemUri, DocumentRights.ShowHistory))
            {
                Helper.ShowMessageBoxNoRight(DocumentRights.ShowHistory);
                return;
            }

            // RunSync blocks until the element is loaded, and the value is then taken from the
            // result's Result property.
            var securityElement = AsyncHelpers.RunSync(() => HierarchyProvider.Element_GetAsync(doc.ItemUri)).Result;
            var securityWindow = new SecurityWindow(doc.ItemUri, doc.WebDavName, WindowType.Document, UIStateInstance.SelectedDocumentFormat, securityElement);
            Helper.SetWindowOwner(securityWindow);
            // Cancel or closing the dialog publishes nothing.
            if (securityWindow.ShowDialog() == true)
            {
                // Notify the UI that we have updated metadata, so it can reload if we are in DynamicSecurity
                EventAggregator.GetEvent<RefreshCurrentSelectedNodeItem>().Publish(null);
            }
        }

        /// <summary>
        /// Returns true if it can execute, or false if not
        /// </summary>
        public override bool CanExecute()
        {
            // Exactly one document must be selected, and only folder and project sites qualify.
            if (UIStateInstance.SelectedDocuments != null && UIStateInstance.SelectedDocuments.Count == 1)
            {
                if (UIStateInstance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.Folder
                    || UIStateInstance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.Project)
                {
                    return true;
                }
            }
            return false;
        }
        
        #endregion // Overridden methods
    }
}
