// The "create working copy" half of the partial DocRevisioning CommandAction, which CommandAction.cs names
// (Execute = CreateExecute). Done as the other copy (CommandAction.2.cs) does it: duplicate the selected document,
// then link the copy back to the original, with the operations 035 has: Document_CopyAsync into the current folder
// (for Api.Document_Duplicate) and ItemLink_CreateAsync from the copy to the original as ItemLinkType.DocumentFinal,
// the link StepAction.PublishFinalRevision follows from the working copy to its final document.
// (Document_RecalcAsync of the copy's name has no operation here; the copy keeps the name the server gives.)
using System;
using System.Linq;
using cyroRel.API;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
    public partial class CommandAction
    {
        /// <summary>async void: failures end the method quietly, as in the other copy.</summary>
        private async void CreateExecute()
        {
            if (_uiStateInstance.SelectedDocuments.Count != 1)
            {
                return;
            }

            var document = _uiStateInstance.SelectedDocuments.First();
            var originalDocItemUri = document.ItemUri.ToString();

            try
            {
                var copy = await _hierarchyProvider.Document_CopyAsync(document, _uiStateInstance.SelectedHierarchyElementItemURI.ToString());
                if (copy.OperationResult != HierarchyProviderOperationResult.Success || string.IsNullOrEmpty(copy.Result))
                {
                    return;
                }

                await _hierarchyProvider.ItemLink_CreateAsync(document.WebDavName, copy.Result, originalDocItemUri, ItemLinkType.DocumentFinal);
            }
            catch (Exception)
            {
            }
        }
    }
}
