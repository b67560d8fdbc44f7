/*
 * Publishes a working document onto the master document it links to, then deletes the working
 * copy. Execute reloads the element format, finds the DocumentToMaster link and downloads the
 * working content to a temporary cache path. It then loads the master, copies the revision
 * attribute onto it, and uploads the content together with the attributes. Only after that upload
 * succeeds is the working document deleted and a content-changed event raised. Failures at the
 * later stages are shown in message boxes.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.CommandAction;
using cyroRel.Plugins.CommandAction.DocRevisioning;
using cyroRel.Plugins.CommandAction.Renditioning;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Description", "StepAction to publish final revision.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PublishFinalRevisionStepAction : BaseStepAction
    {
        public const string ActionName = "PublishFinalRevisionStepAction";

        /// <summary>
        /// Because this is async void, the caller cannot await completion. If the element format
        /// cannot be loaded, the method ends silently without any message.
        /// </summary>
        public override async void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {
            // The default RevisionConfig supplies the name of the revision attribute that is
            // copied.
            RevisionConfig rc = new RevisionConfig();
            HierarchyProviderResult<ElementFormat> efTask = await _provider.ElementFormat_GetByItemUriAsync(new ItemURI(doc.ItemUri));
            if (efTask.OperationResult == HierarchyProviderOperationResult.Success && efTask.Result != null)
            {
                // The element format passed in is replaced by the one freshly loaded for this
                // document.
                elementFormat = efTask.Result;
                HierarchyProviderResult<List<ItemLink>> linkTask = await _provider.ItemLink_GetLinksFromSourceAsync(doc.ItemUri);
                // The method stops with an error box if the link lookup reports Failed, returns no
                // list, or the list has no DocumentToMaster link.
                if (linkTask.OperationResult == HierarchyProviderOperationResult.Failed || linkTask.Result == null || !linkTask.Result.Any(x => x.LinkType == ItemLinkType.DocumentToMaster))
                {
                    MessageBox.Show(Localization.StepAction_Error_GetLinkedDoc);
                    return;
                }
                // The tick count gives each call its own subfolder under the cache folder. The
                // file keeps the document's WebDav name.
                string tempFolder = Path.Combine(_hierarchyProvider.Configuration.CacheFolder, DateTime.Now.Ticks.ToString());                
                string tempFile = Path.Combine(tempFolder, doc.WebDavName);                

                HierarchyProviderResult<string> downloadTask = await _hierarchyProvider.Document_DownloadAsync(doc.ItemUri, tempFile);
                if (downloadTask.OperationResult == HierarchyProviderOperationResult.Success && downloadTask.Result != null)
                {
                    // If there are several DocumentToMaster links, the first one is the publish
                    // target.
                    string targetUri = (string)linkTask.Result.First(x => x.LinkType == ItemLinkType.DocumentToMaster).Target;
                    HierarchyProviderResult<HierarchyDocument> docTask = await _provider.Document_GetByItemUriAsync(targetUri, false);
                    if (docTask.OperationResult == HierarchyProviderOperationResult.Success && docTask.Result != null)
                    {
                        HierarchyDocument target = docTask.Result;
                        // The master takes the working document's revision value, read under the
                        // same element format.
                        target[rc.AttributeRevisionName, elementFormat] = doc[rc.AttributeRevisionName, elementFormat];
                        HierarchyProviderResult modTask = await _hierarchyProvider.Document_ModifyContentAndAttributesAsync(target, tempFile);
                        if (modTask.OperationResult == HierarchyProviderOperationResult.Success)
                        {
                            // Deletion happens only after the master was updated. A failed delete
                            // still raises the refresh event and skips the general publish error.
                            HierarchyProviderResult deleteTask = await _hierarchyProvider.Document_DeleteAsync(new List<string> { doc.ItemUri });
                            if (deleteTask.OperationResult != HierarchyProviderOperationResult.Success)
                                MessageBox.Show(Localization.StepAction_Error_DeleteDocument);
                            // Raising the event on the currently selected hierarchy element lets
                            // listeners refresh its document content.
                            _eventAggregator.GetEvent<API.Events.ElementDocumentContentChangedEvent>().Publish(_uiStateInstance.SelectedHierarchyElement);
                            return;
                        }
                    }
                }
                // This point is reached when the download, the master lookup or the modify call
                // does not succeed.
                MessageBox.Show(Localization.StepAction_Error_PublishDocument);
            }
        }
    }
}
