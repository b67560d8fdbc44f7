/*
 * Provides a cut command for the selected documents, exported through MEF as an ICommandAction.
 * Execute re-checks CanExecute, then passes the selection state, hierarchy provider and log to
 * Helper.DocumentsToClipboard with true as its first argument. CanExecute needs a non-empty
 * selection under a user, group or workspace site whose selected element is not in the recycle
 * bin. ShouldBeVisible hides the command when any selected document is a favorite.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Security;
using Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using FileDialog = System.Windows.Forms.FileDialog;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentCutCommandAction")]
    [ExportMetadata("Description", "Cuts a Document into the Clipboard.")]
    public class DocumentCut : BaseCommand
    {
        /// <summary>
        /// Passed by reference on each Execute, so whatever the helper assigns stays on this
        /// instance between calls.
        /// </summary>
        private HierarchyDocument[] docs;


        public override void Execute()
        {
            if (!CanExecute())
                return;

            Helper.DocumentsToClipboard(true, ref docs, _log, UIStateInstance, HierarchyProvider);
        }


        public override bool CanExecute()
        {
            if (UIStateInstance.SelectedDocuments != null &&
                UIStateInstance.SelectedDocuments.Count > 0 &&
                (UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.User ||
                 UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Group ||
                 UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Workspace))
            {
                // A null or empty element URI skips the recycle-bin lookup and the command stays
                // enabled.
                if (!string.IsNullOrEmpty(UIStateInstance.SelectedHierarchyElementStringItemUri) && HierarchyProvider.HasSiteItemSync(HierarchySiteType.RecycleBin, UIStateInstance.SelectedHierarchyElementStringItemUri))
                    return false;

                return true;
            }
            return false;
        }


        public override bool ShouldBeVisible()
        {
            // With no selection list the command stays visible, though CanExecute keeps it
            // disabled.
            if (UIStateInstance.SelectedDocuments == null)
                return true;
            foreach (var doc in UIStateInstance.SelectedDocuments)
            {
                if (HierarchyProvider.FavoriteItemUris.Contains(doc.ItemUri))
                    return false;
            }
            return true;
        }
    }
}
