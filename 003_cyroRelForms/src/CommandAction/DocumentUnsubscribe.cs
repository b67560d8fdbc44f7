/*
 * Provides the unsubscribe command for the documents currently selected in the UI, exported
 * through MEF as an ICommandAction. CanExecute gates both the menu state and Execute itself.
 * Execute snapshots the selection and passes each document's item URI and WebDAV name to the
 * inherited Unsubscribe routine inside a progress window, blocking on the async work until it
 * completes.
 */
using cyroRel.API.Plugins;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentUnsubscribeCommandAction")]
    [ExportMetadata("Description", "Unsubscribes user to changes on Documents.")]
    public class DocumentUnsubscribe : SubscribeBase
    {
        public override void Execute(object argument)
        {
            if (!CanExecute(argument))
                return;

            // Copied into a list so the set of documents handed to the progress work is fixed at
            // the moment the command runs.
            List<HierarchyDocument> selectedHierarchyDocuments = UIStateInstance.SelectedDocuments.ToList();
            ProgressWindow.Start(p =>
            {
                AsyncHelpers.RunSync(() => UnsubscribeDocuments(p, selectedHierarchyDocuments));
            }, new ProgressDialogSettings(true, true, false, Application.Current?.MainWindow, Localization.DocumentUnsubscribe_Label, true)
            );
        }

        private Task UnsubscribeDocuments(IProgressDialogContext p, List<HierarchyDocument> selectedDocuments)
        {
            return Unsubscribe(p, selectedDocuments.Count, selectedDocuments.Select(f => (f.ItemUri, f.WebDavName)));
        }

        public override bool CanExecute(object argument)
        {
            if (!isValidSiteType(argument))
                return false;

            HierarchyDocument[] selectedDocuments = UIStateInstance.SelectedDocuments?.ToArray().Where(isValidDocument).ToArray();
            if (selectedDocuments == null || selectedDocuments.Length == 0)
                return false;

            // Enabled as soon as one valid selected document carries the Subscribed flag; with
            // three documents of which one is subscribed this returns true, and with none
            // subscribed it returns false.
            foreach (HierarchyDocument documents in selectedDocuments)
            {
                if (documents.ItemStatus.HasFlag(ItemStatuses.Subscribed))
                    return true;
            }

            return false;
        }

        public override bool ShouldBeVisible(object argument)
        {
            return IsValidFolderItemUri(argument);
        }
    }
}
