/*
 * Decides whether creating a document from a template is offered, querying the server for
 * templates on each call.
 */
using System.Collections.Generic;
using System.Linq;
using cyroRel.API;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    public partial class DocumentCreateFromTemplateCommandAction
    {
        /// <summary>True with a selected element format and at least one document template.</summary>
        public bool CanExecute()
        {
            if (_uiStateInstance == null || _uiStateInstance.SelectedElementFormat == null)
            {
                return false;
            }

            // Blocks until the async query finishes, since CanExecute must answer synchronously.
            HierarchyProviderResult<List<DocTemplate>> result = AsyncHelpers.RunSync(() => _hierarchyProvider.DocTemplate_FindAllAsync());
            if (result.OperationResult != HierarchyProviderOperationResult.Success)
            {
                // A failed query also shows a message box, so each failing check shows one.
                CommonService.MessageBoxHelper.ShowFailure("Cannot fetch DocTemplates, aborting.");
                return false;
            }

            return result.Result.Any();
        }
    }
}
