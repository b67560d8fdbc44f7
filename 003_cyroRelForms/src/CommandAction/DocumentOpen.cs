/*
 * Opens the single selected document, either through the provider's direct open or by downloading
 * a copy named after its version. Execute checks the ViewContents right on the selected URI, then
 * makes sure the first selected document has that same URI, ignoring case, before parsing it. A
 * version-0 document that is not deleted and not in a favorites hierarchy opens on a background
 * task. Every other case blocks on a download-and-open. CanExecute wants a site type other than
 * NoType and RecycleBin and exactly one selected URI, and ShouldBeVisible also requires version 0.
 */
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using Microsoft.Win32;
using Nornenia.Unify.CommonItemURI;

using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using cyroRel.API;
using System;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentOpenCommandAction")]
    [ExportMetadata("Description", "Opens a Document.")]
    public class DocumentOpen : BaseCommand
    {
        /// <summary>
        /// Same value as the exported Name metadata.
        /// </summary>
        public const string CommandName = "DocumentOpenCommandAction";

        public override void Execute()
        {

            if (!CanExecute()) return;

            var docItemUriOrLink = this.UIStateInstance.SelectedDocumentsItemUris?.FirstOrDefault();
            if (!HierarchyProvider.Security_IsAllowed(docItemUriOrLink, Nornenia.Security.DocumentRights.ViewContents))
            {
                Helper.ShowMessageBoxNoRight(Nornenia.Security.DocumentRights.ViewContents);
                return;
            }

            var document = this.UIStateInstance.SelectedDocuments?.FirstOrDefault();
            // If the URI list and the document list disagree, a warning is logged and nothing
            // opens, so the rights check above and the open below always concern the same item.
            if (document == null || !string.Equals(document.ItemUri, docItemUriOrLink, StringComparison.InvariantCultureIgnoreCase))
            {
                _log.Warning("{CommandAction:l)}: The docItemUri={DocItemUriOrLink} did not match with doc={Document}!", nameof(DocumentOpen), docItemUriOrLink, document);
                return;
            }

            var docItemUri = new ItemURI(document.ItemUri);

            if (document == null || docItemUri == null)
            {
                return;
            }

            // The document's hierarchy ID picks its site item; when that site is Favorits the
            // document takes the download path. If no site item matches, the null-conditional
            // yields a null type and the result is false.
            var isSourceLinked = HierarchyProvider.GetSiteItemsSync().ByHierarchyId(docItemUri.HierarchyID)?.SiteType == Nornenia.Unify.Common.HierarchySiteType.Favorits;

            // EidVersion 0 marks the current version; any other number names a specific stored
            // version.
            var localVersion = docItemUri.EidVersion == 0;
            
            if (!document.Deleted && !isSourceLinked && localVersion)
            {
                // The task is not awaited, so Execute returns at once; the failure message or the
                // AddRecentItem event is raised from inside the task when the open completes.
                _ = Task.Run(async () =>
                {
                    if ((await HierarchyProvider.Document_OpenAsync(document)).IsFailure)
                        CommonService.MessageBoxHelper.ShowFailure(string.Format(Localization.Failure_OpenDocument, document.WebDavName));
                    else
                        EventAggregator.GetEvent<AddRecentItem>().Publish(document);
                });                
            }
            else
            {
                // Progress<int> forwards each download progress value to the handler method.
                var progressHandle = new Progress<int>();
                progressHandle.ProgressChanged += (s, e) => progressHandle_ProgressChanged(e);

                // For example "Report.docx" with version 3 becomes "Report (v3).docx"; version 0
                // keeps the name unchanged.
                var versionedName = buildVersionedName(document.WebDavName, docItemUri.EidVersion);
                // RunSync holds the calling thread until the download and open finish; only a
                // failed result shows the message.
                if ((cyroRel.Utils.AsyncHelpers.RunSync(()
                    => HierarchyProvider.Document_DownloadAndOpenAsync(docItemUri, versionedName, null, progressHandle))).IsFailure)
                    CommonService.MessageBoxHelper.ShowFailure(string.Format(Localization.Failure_OpenDocument, document.WebDavName));
            }

        }

        private void progressHandle_ProgressChanged(int progress)
        {

        }

        /// <summary>
        /// Path splits at the last dot, so "a.b.txt" with version 2 gives "a.b (v2).txt"; a name
        /// without an extension simply gets the suffix at the end.
        /// </summary>
        private string buildVersionedName(string webDavName, int eidVersion)
        {
            if (eidVersion == 0)
                return webDavName;

            var nameWithoutExtension = Path.GetFileNameWithoutExtension(webDavName);
            var extension = Path.GetExtension(webDavName);

            return $"{nameWithoutExtension} (v{eidVersion}){extension}";
        }

        public override bool CanExecute()
        {
            _log.Debug("DocumentOpen.CanExecute: UIStateInstance.SelectedHierarchySiteType: {SelectedHierarchySiteType}", UIStateInstance?.SelectedHierarchySiteType);
            _log.Debug("DocumentOpen.CanExecute: UIStateInstance.SelectedDocumentsItemUris.Count: {SelectedDocumentsItemUrisCount}", UIStateInstance?.SelectedDocumentsItemUris?.Count);
            // The order matters: hasSiteType and isNotRecylceBin check HasUIStateInstance first,
            // and && stops before hasSingleDocument, which has no such check, is reached.
            var canExecute = hasSiteType && isNotRecylceBin && hasSingleDocument;
            _log.Debug("DocumentOpen.CanExecute: {CanExecute}", canExecute);
            return canExecute;
        }

        public override bool ShouldBeVisible()
        {
            // Visible only when executable, visible by the base rule and pointing at version 0, so
            // the entry never shows for an older version even though Execute can handle one.
            if (CanExecute() && base.ShouldBeVisible())
            {
                var uri = new ItemURI(UIStateInstance.SelectedDocumentsItemUris?.FirstOrDefault());
                return uri.EidVersion == 0;
            }
            return false;
        }

        private bool isNotRecylceBin
        {
            get => HasUIStateInstance && UIStateInstance.SelectedHierarchySiteType != Nornenia.Unify.Common.HierarchySiteType.RecycleBin;
        }
        
        private bool hasSiteType
        {
            get => HasUIStateInstance && UIStateInstance.SelectedHierarchySiteType != Nornenia.Unify.Common.HierarchySiteType.NoType;
        }

        private bool hasSingleDocument
        {
            // Exactly one URI: 0 or several selected items, or a null list, give false.
            get => UIStateInstance.SelectedDocumentsItemUris?.Count == 1;
        }
    }
}
