using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.DocTemplates;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    /// <summary>
    /// Edits a Document Template. Test Command action.
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "EditDocTemplateCommandAction")]
    [ExportMetadata("Description", "Plugin that allows users to use pre-defined Document Templates: Edits the DocTemplate of the document.")]
    public class EditDocTemplateCommandAction : CommandActionBase
    {
        #region Consts and fields

        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("cyroRel.Plugins.CommandAction.DocTemplates.EditDocTemplateCommandAction");

        /// <summary>
        /// The name of the command action.
        /// </summary>
        public const string CommandName = "EditDocTemplate";

        /// <summary>
        /// The command verb.
        /// </summary>
        public override string CommandVerb => CommandName;

        /// <summary>
        /// Determines whether this instance can be show.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can be show; otherwise, <c>false</c>.
        /// </returns>
        protected override bool canShow()
        {
            // Never shown in menus; it can only run when invoked directly.
            return false;
        }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can execute; otherwise, <c>false</c>.
        /// </returns>
        protected override bool canExecute()
        {
            // Reading the document is enough to open the template window; edit rights are checked
            // separately and only passed on as a flag.
            return AsyncHelpers.RunSync(() => canReadDocument(selectedDocument));
        }

        protected override async Task executeAsync()
        {
            HierarchyDocument selDocument = selectedDocument;
            if (selDocument == null) return;

            HierarchyProviderResult<DocTemplate> respDocTpl = await DocTemplate_GetByDocumentItemUriAsync(selDocument.ItemUri);
            // Documents not created from a template have no DocTemplate and are ignored silently.
            if (respDocTpl.OperationResult != HierarchyProviderOperationResult.Success || respDocTpl.Result == null) return;

            bool canEdit = await canEditDocument(selDocument);
            DocTemplateChanges result = TemplateEditWindow.Show(null, respDocTpl.Result, _hierarchyProvider, selDocument, false, canEdit, _uiStateInstance.SelectedHierarchyElementStringItemUri);
            // Only a name change needs the document list reloaded.
            if (result.HasFlag(DocTemplateChanges.Name))
            {
                refreshDocList();
            }
        }
        #endregion
    }
}
