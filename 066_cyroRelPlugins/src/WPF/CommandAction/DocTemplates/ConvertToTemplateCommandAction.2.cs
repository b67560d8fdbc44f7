/*
 * Converts the selected document into a template document through a command that shows when the
 * document already has a template or has one of six listed extensions, and is enabled only when
 * the document can be read. On execution it fetches the document's template or creates one, opens
 * the template edit window, deletes a newly created template the window reports as unchanged, and
 * then refreshes the document list when needed. The async provider checks are run synchronously
 * inside canShow and canExecute.
 */
using log4net;
using cyroRel.API;
using cyroRel.API.Plugins;
using Prism.Events;
using Nornenia.Unify.Common;
using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.Templates.Abstractions.CommonEvents;
using System.Threading.Tasks;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using cyroRel.Common.DocTemplates;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "ConvertToTemplateCommandAction")]
    [ExportMetadata("Description", "Plugin that allows users to use predefined Document Templates: Converts a Document into a DocTemplate-Document by adding a DocTemplate")]
    public class ConvertToTemplateCommandAction : CommandActionBase
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.CommandAction.DocTemplates.ConvertToTemplateCommandAction");

        public const string CommandName = "ConvertToTemplate";

        public override string CommandVerb => CommandName;

        /// <summary>
        /// The template lookup is a synchronous provider call on every check, and the extension
        /// test runs only when no template is found.
        /// </summary>
        protected override bool canShow() => hasTemplate(selectedDocument) || hasRightExtension(selectedDocument);
        protected override bool canExecute() => AsyncHelpers.RunSync(() => canReadDocument(selectedDocument));

        private bool hasTemplate(HierarchyDocument document)
        {
            var result = AsyncHelpers.RunSync(() => DocTemplate_GetByDocumentItemUriAsync(document?.ItemUri));
            // A null result, a non-success status and a missing template all count as having no
            // template.
            return result != null && result.OperationResult == HierarchyProviderOperationResult.Success && result.Result != null;
        }

        private bool hasRightExtension(HierarchyDocument document)
        {
            if (string.IsNullOrEmpty(document?.Extension))
                return false;

            // Matching ignores case, so ".DOCX" qualifies, but the extension must include its
            // leading dot.
            return new[] { ".docx", ".xlsx", ".pptx", ".txt", ".htm", ".html" }.Contains(document?.Extension, StringComparer.InvariantCultureIgnoreCase);
        }

        protected override async System.Threading.Tasks.Task executeAsync()
        {
            // Reading the selection once keeps every later step, including those after awaits, on
            // the same document.
            var document = selectedDocument;
            if (document == null)
                return;

            HierarchyProviderResult<DocTemplate> result = await DocTemplate_GetByDocumentItemUriAsync(document.ItemUri);
            DocTemplateInfoFull template;
            if (result.OperationResult == HierarchyProviderOperationResult.Success && result.Result != null)
            {
                // Marking the fetched template with includeTemplate makes the check below treat it
                // as existing rather than new.
                template = Common.DocTemplates.DocTemplateInfoFull.Create(DocTemplateChanges.includeTemplate, result.Result);
            }
            else
            {
                var result2 = await _hierarchyProvider.DocTemplate_CreateOrGetAsync(document.ItemUri);
                // Creation that fails or yields no template id ends the command silently.
                if (result2.OperationResult != HierarchyProviderOperationResult.Success || string.IsNullOrEmpty(result2.Result?.Template?.Id))
                    return;
                else
                    template = result2.Result;
            }

            // Only a template lacking includeTemplate is new, and only the create-or-get branch
            // can produce one.
            var isNewTemplate = !template.Changes.HasFlag(DocTemplateChanges.includeTemplate);
            var docCanEdit = await canEditDocument(document);

            Window ownerWindow = null;
            bool shouldRefresh = false;

            // With ownerWindow left null, the editor opens without an owner; showResult is a flags
            // value read below.
            Common.DocTemplates.DocTemplateChanges showResult = TemplateEditWindow.Show(ownerWindow, template.Template, _hierarchyProvider, document, isNewTemplate: isNewTemplate, docCanEdit, _uiStateInstance.SelectedHierarchyElementStringItemUri);

            // this window has unusual return because it can save with no changes in order to create the document templates document record
            if (showResult == Common.DocTemplates.DocTemplateChanges.none && isNewTemplate)
            {
                // a new template was created and saved, but resulted in no changes, so delete it
                var deleteResults = await _hierarchyProvider.DocTemplate_DeleteAsync(template.Template.Id);
                if (deleteResults.OperationResult != HierarchyProviderOperationResult.Success)
                {
                    // A failed delete still sets shouldRefresh, so the list is reloaded.
                    CommonService.MessageBoxHelper.ShowFailure(null, Localization.DocTemplates_Error_DeleteFailedDetails);
                    shouldRefresh = true;
                }
                else if (deleteResults.Result.HasFlag(DocTemplateChanges.doctemplatesDocChanged))
                    shouldRefresh = true;
            }

            // The list reloads after a failed delete, or when the delete or the editor reports
            // doctemplatesDocChanged.
            if (shouldRefresh || showResult.HasFlag(DocTemplateChanges.doctemplatesDocChanged))
                refreshDocList();
        }
    }
}
