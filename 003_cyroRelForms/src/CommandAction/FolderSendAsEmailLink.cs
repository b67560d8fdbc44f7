/*
 * Starts the user's email client with links to the elements selected in the UI. Execute collects
 * pairs of display name and URI from the UI state, locates the preferred email client through
 * ItemSendAsEmail, and passes both to ItemSendAsEmailLink.RunEmailClientWithLinks.
 * CollectFromUiState and CanExecute look at the same three sources in the same order: the single
 * selected element, then the array of selected elements, then the active tree node of a
 * UIStateService. Execute is async void, so its caller cannot await it.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Web;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.IPC;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Forms.Services;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Prism.Commands;
using Prism.Events;
using cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderSendAsEmailLinkCommandAction")]
    [ExportMetadata("Description", "Send an email with link to item.")]
    public class FolderSendAsEmailLink : BaseCommand
    {
        public override async void Execute()
        {
            if (!CanExecute()) {
                return;
            }

            //Step 0 - get current item tree selected elements
            var collectResult = await CollectFromUiState();

            // An unsuccessful collection ends the command without any message.
            if (!collectResult.Success) {
                return;
            }

            //Step 1 - get email client preference
            var emailPreferredClient = ItemSendAsEmail.LocateEmailPreferredClient(HierarchyProvider, _log);

            //Step 3 - launch client with links to items
            await ItemSendAsEmailLink.RunEmailClientWithLinks(collectResult, emailPreferredClient, _log);
        }

        internal Task<CollectItemsResult> CollectFromUiState() 
        {
            // Completed tasks are returned because every source is read synchronously from the UI
            // state.
            var result = new CollectItemsResult();
            
            if(!HasUIStateInstance) {
                return Task.FromResult(result);
            }

            // A single selection takes precedence; SelectedHierarchyElements is only read when it
            // is null.
            if (UIStateInstance.SelectedHierarchyElement != null) 
            {
                //Avoid having to query service again for selected kth element
                result.Items.Add(new Tuple<string, string>(
                    UIStateInstance.SelectedHierarchyElement.WebDavName, 
                    UIStateInstance.SelectedHierarchyElement.ItemUri
                ));
            } else if (UIStateInstance.SelectedHierarchyElements != null) 
            {
                //Avoid having to query service again for selected kth element
                foreach (var element in UIStateInstance.SelectedHierarchyElements) {
                    // An element whose Item is null still contributes its ItemUri, with a null
                    // display name.
                    result.AddItems(new[] {
                        new Tuple<string, string>(element.Item?.WebDavName, element.ItemUri)
                    });
                }
            } else
            {   
                //Avoid having to query service again for selected element from UI: UIStateService container
                if(UIStateInstance is UIStateService uiStateService) 
                {
                    // The fallback pairs the active node's display name with the ShortUrl of the
                    // selected ItemURI; either may be null.
                    result.AddItems(new[] {
                        new Tuple<string, string>(
                            uiStateService.ActiveTreeNode?.DisplayName, 
                            uiStateService.SelectedHierarchyElementItemURI?.ShortUrl)
                    });
                }
            }

            return Task.FromResult(result);
        }

        public override bool CanExecute() {
            if (!HasUIStateInstance) {
                return false;
            }

            if (UIStateInstance.SelectedHierarchyElement != null) {
                return true;
            }

            if (UIStateInstance.SelectedHierarchyElements != null 
                && UIStateInstance.SelectedHierarchyElements.Length > 0) {
                return true;
            }

            // The fallback enables the command only for a shared-files hierarchy whose active node
            // has a non-empty display name.
            if(UIStateInstance is UIStateService uiStateService
                && uiStateService.ActiveTreeNode != null
                && !string.IsNullOrEmpty(uiStateService.ActiveTreeNode.DisplayName) 
                && uiStateService.SelectedHierarchyElementItemURI != null
                && HierarchyProvider.HasSiteItemSync(HierarchySiteType.SharedFiles, uiStateService.SelectedHierarchyElementItemURI.HierarchyID)
                ) 
            {
                return true;
            }

            return false;
        }
    }
}
