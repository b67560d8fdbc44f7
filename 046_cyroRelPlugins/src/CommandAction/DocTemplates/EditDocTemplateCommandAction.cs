/*
 * Opens the template editor for the document template behind the selected document. The command is
 * never shown in menus, but it can run when the selected document can be read. It fetches the
 * template by the document's item URI and stops quietly if the lookup fails or finds nothing.
 * Otherwise it opens TemplateEditWindow, passing edit rights from canEditDocument, and refreshes
 * the document list if the editor reports that the template was deleted.
 */
using cyroRel.Common.DocTemplates;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows;
namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    [Export(typeof(cyroRel.API.Plugins.ICommandAction))]
    [ExportMetadata("Name",        "EditDocTemplateCommandAction")]
    [ExportMetadata("Description", "Plugin that allows users to use pre-defined Document Templates: Edits the DocTemplate of the document.")]
    public class EditDocTemplateCommandAction : CommandActionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(EditDocTemplateCommandAction).FullName);
        public const string CommandName = "EditDocTemplate";

        public override string CommandVerb => CommandName;

        protected override bool canShow() => false;

        protected override bool canExecute() => AsyncHelpers.RunSync(() => canReadDocument(selectedDocument));

        protected override async Task executeAsync()
        {
            HierarchyDocument document = selectedDocument;

            if (null == document)
            {
                return;
            }

            var template = await DocTemplate_GetByDocumentItemUriAsync(document.ItemUri);
            if (template.OperationResult != API.HierarchyProviderOperationResult.Success || null == template.Result)
            {
                return;
            }
            // Whether the document itself may be edited is passed to the window separately from
            // the template.
            bool canDocumentEdit = await canEditDocument(document);
            var res = TemplateEditWindow.Show(owner: null, template.Result, _hierarchyProvider, document, false, canDocumentEdit, _uiStateInstance.SelectedHierarchyElementStringItemUri);
            // Only deletion triggers a refresh; any other change the window reports leaves the
            // list as it is.
            if (res.HasFlag(DocTemplateChanges.Deleted))
            {
                refreshDocList();
            }
        }
    }
}
