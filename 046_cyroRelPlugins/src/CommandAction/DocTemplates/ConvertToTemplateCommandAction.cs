/*
 * Exports a command action named ConvertToTemplate that attaches a document template to the
 * selected document, or edits the template it already has. The action shows when the document has
 * a template or one of six file extensions, and it runs when the user may read the document.
 * executeAsync fetches or creates the template and opens TemplateEditWindow. It deletes a newly
 * created template if the window is cancelled, and it refreshes the document list when documents
 * changed.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API.DocTemplates;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    [Export(typeof(API.Plugins.ICommandAction))]
    [ExportMetadata("Name", "ConvertToTemplateCommandAction")]
    [ExportMetadata("Description", "Plugin that allows users to use predefined Document Templates: Converts a Document into a DocTemplate-Document by adding a DocTemplate")]
    public class ConvertToTemplateCommandAction : CommandActionBase
    {
        public const string CommandName = "ConvertToTemplate";

        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(ConvertToTemplateCommandAction));

        #region CommandActionBase

        public override string CommandVerb => CommandName;
        /// <summary>
        /// Both checks block on asynchronous calls. If not exactly one document is selected,
        /// selectedDocument is null and both return false.
        /// </summary>
        protected override bool canShow()
            => hasTemplate(selectedDocument) || hasRightExtension(selectedDocument);
        /// <summary>
        /// Blocks on the read-permission check; a null selection gives false.
        /// </summary>
        protected override bool canExecute()
            => AsyncHelpers.RunSync(async () => await canReadDocument(selectedDocument));

        private bool hasTemplate(Nornenia.Unify.Common.HierarchyDocument document) {
            var res = AsyncHelpers.RunSync(async () => await DocTemplate_GetByDocumentItemUriAsync(document?.ItemUri));
            return res != null && res.OperationResult == API.HierarchyProviderOperationResult.OK && res.Result != null;
        }
        private bool hasRightExtension(Nornenia.Unify.Common.HierarchyDocument document) {
            if (string.IsNullOrEmpty(document?.Extension)) {
                return false;
            }
            // Matching ignores case, so ".DOCX" passes; the extension must include its leading
            // dot.
            return new string[] {
                ".docx",
                ".xlsx",
                ".pptx",
                ".txt",
                ".htm",
                ".html"
            }.Contains(document?.Extension, StringComparer.InvariantCultureIgnoreCase);
        }

        protected override async Task executeAsync() {
            var document = selectedDocument;
            if (document == null) { return; }

            // Within five seconds of canShow this is served from the base-class cache.
            var templateRes = await DocTemplate_GetByDocumentItemUriAsync(document.ItemUri);
            DocTemplateInfoFull template;
            if (templateRes.OperationResult == API.HierarchyProviderOperationResult.OK && templateRes.Result != null) {
                template = DocTemplateInfoFull.Create(DocTemplateChanges.ReferencingItems, templateRes.Result);
            } else {
                // Create new DocTemplate
                var res = await _hierarchyProvider.DocTemplate_CreateOrGetAsync(document.ItemUri);
                // Stops without a message if creation failed or returned no template id.
                if (res.OperationResult != API.HierarchyProviderOperationResult.OK || string.IsNullOrEmpty(res.Result?.Template?.Id)) {
                    return;
                }
                template = res.Result;
            }
            // The template counts as new when its Changes lack the ReferencingItems flag.
            bool isNewTemplate = template.Changes.HasFlag(DocTemplateChanges.ReferencingItems) == false;
            bool canEdit = await canEditDocument(document);
            // No owner window is passed to the edit window.
            var parentWindow = (Window)null;
            var shouldRefresh = false;

            // Show GUI to edit template
            var showResult = TemplateEditWindow.Show(parentWindow, template.Template, _hierarchyProvider, document, isNewTemplate, canEdit, _uiStateInstance.SelectedHierarchyElementStringItemUri);
            // None means the window was cancelled.
            if (showResult == DocTemplateChanges.None) {
                // Gui was canceled
                if (isNewTemplate) {
                    // revert creation of template
                    var removeTemplateRes = await _hierarchyProvider.DocTemplate_DeleteAsync(template.Template.Id);
                    if (removeTemplateRes.OperationResult != API.HierarchyProviderOperationResult.OK) {
                        // After a failed delete the user sees a message and the list is refreshed
                        // anyway.
                        CommonService.MessageBoxHelper.ShowFailure(null, Localization.DocTemplates_Error_DeleteFailedDetails);
                        shouldRefresh = true;
                    } else if (removeTemplateRes.Result.HasFlag(DocTemplateChanges.Documents)) {
                        // Refreshes when the delete result reports Documents.
                        shouldRefresh = true;
                    }
                }
            }
            // Refreshes when the delete failed, when the delete reported Documents, or when the
            // window itself reported Documents changes.
            if (shouldRefresh || showResult.HasFlag(DocTemplateChanges.Documents)) {
                refreshDocList();
            }
        }

        #endregion

    }
}
