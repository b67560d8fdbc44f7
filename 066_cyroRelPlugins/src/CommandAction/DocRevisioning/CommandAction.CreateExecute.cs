using System;
using System.Linq;
using cyroRel.API;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
    public partial class CommandAction
    {
        /// <summary>
        /// Creates a working copy: duplicates the selected document into the current folder (Document_CopyAsync) and
        /// links the copy to the original as ItemLinkType.DocumentFinal (ItemLink_CreateAsync), the link
        /// StepAction.PublishFinalRevision follows from the working copy to its final document; the copy keeps the name
        /// the server gives. async void: failures end the method quietly, as in the other copy.
        /// </summary>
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
