/*
 * MEF-exported command action that turns the single selected document into a template document. It
 * is shown when the document already has a template or its extension is in a fixed list, and it
 * can run when the user may read the document. Execution loads the existing template or creates
 * one, opens TemplateEditWindow, deletes a newly created template if the window reports no change,
 * and publishes a document-list refresh when the document changed. All lookups go through
 * base-class helpers, so repeated canShow and canExecute calls within five seconds reuse cached
 * results.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    /// <summary>
    /// Export and metadata let MEF discover this class as an ICommandAction together with its name
    /// and description.
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", nameof(ConvertToTemplateCommandAction))]
    [ExportMetadata("Description", "Plugin that allows users to use predefined Document Templates: Converts a Document into a DocTemplate-Document by adding a DocTemplate")]
    public class ConvertToTemplateCommandAction : CommandActionBase
    {
        public const string CommandName = "ConvertToTemplate";

        //ICommandActionBase
        public override string CommandVerb => CommandName;

        #region ICommandAction impl (based on CommandActionBase)

        protected override bool canShow()
        {
            // The extension is checked only when no template is found; with no single selection
            // both checks get null and the result is false.
            return hasTemplate(selectedDocument)
                || hasRightExtension(selectedDocument)
                ;
        }

        protected override bool canExecute()
        {
            // Blocks until the cached or fresh read-permission check completes; it gives false
            // when no single document is selected.
            return AsyncHelpers.RunSync(() => canReadDocument(selectedDocument));
        }
        #endregion

        private bool hasTemplate(HierarchyDocument document)
        {
            var template = AsyncHelpers.RunSync(() => base.DocTemplate_GetByDocumentItemUriAsync(document?.ItemUri));

            return template != null && template.IsSuccess && template.Result != null;
        }

        private bool hasRightExtension(HierarchyDocument document)
        {
            if (string.IsNullOrEmpty(document?.Extension))
                return false;

            // The comparison ignores case and expects the leading dot, so ".DOCX" matches but
            // "docx" does not.
            return false
                || ".docx,.xlsx,.pptx,.txt,.htm,.html".Split(',').Contains(document?.Extension, System.StringComparer.InvariantCultureIgnoreCase)
                ;
        }

        #region Execute

        protected override async Task executeAsync()
        {
            var document = this.selectedDocument;

            // The selection is read again because it may have changed since canExecute ran.
            if(document == null)
                return;

            var templateResult = await DocTemplate_GetByDocumentItemUriAsync(document.ItemUri);
            
            DocTemplateInfoFull template;

            if (templateResult.IsSuccess && templateResult.Result != null)
            {
                // Existing templates are tagged with TemplateDefinition, which later marks them as
                // not new.
                template = DocTemplateInfoFull.Create(DocTemplateChanges.TemplateDefinition, templateResult.Result);
            }
            else
            {
                // Otherwise the provider creates or returns a template; a failure or a missing Id
                // ends the action without a message.
                var apiResult = await _hierarchyProvider.DocTemplate_CreateOrGetAsync(document.ItemUri);

                if ((apiResult.IsFailure) || string.IsNullOrEmpty(apiResult.Result?.Template?.Id))
                {
                    return;
                }
                template = apiResult.Result;
            }

            // New only when the TemplateDefinition flag is absent, so the existing-template branch
            // above always yields false.
            bool isNewTemplate = !template.Changes.HasFlag(DocTemplateChanges.TemplateDefinition);

            var canEdit = await canEditDocument(document);

            // Passed as the owner window, so the edit window opens without an owner.
            System.Windows.Window uiDummy = null;

            bool shouldRefresh = false;

            // Blocks until the window closes and returns flags describing what was changed.
            var showResult = TemplateEditWindow.Show(uiDummy,
                                                     template.Template,
                                                     _hierarchyProvider,
                                                     document,
                                                     isNewTemplate,
                                                     canEdit,
                                                     _uiStateInstance.SelectedHierarchyElementStringItemUri
                                                     );
            if (showResult == DocTemplateChanges.Unchanged)
            {
                // Only a freshly created template is deleted; an existing template is left as it
                // was when nothing changed.
                if (isNewTemplate)
                {
                    //we must delete the new template when nothing was done
                    var deletedResult = await _hierarchyProvider.DocTemplate_DeleteAsync(template.Template.Id);

                    if (deletedResult.IsFailure)
                    {
                        CommonService.MessageBoxHelper.ShowFailure(Localization.DocTemplates_Error_DeleteFailedDetails);
                        //but, you still created a template-document so list needs a refresh
                        shouldRefresh = true;
                    }
                    else if (deletedResult.Result.HasFlag(DocTemplateChanges.HierarchyDocumentChanged))
                    {
                        //the delete changed the document, so the list needs a refresh
                        shouldRefresh = true;
                    }
                }
            }

            // A single refresh covers both the window's own document change and a delete that
            // touched the document.
            if (showResult.HasFlag(DocTemplateChanges.HierarchyDocumentChanged) || shouldRefresh)
            {
                refreshDocList();
            }
        }
        #endregion

    }
}
