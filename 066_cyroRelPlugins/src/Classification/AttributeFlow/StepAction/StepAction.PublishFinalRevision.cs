/*
 * Replaces a document's linked final version with its current content and revision, then deletes
 * the current document. Execute looks up the document's element format and requires a
 * DocumentFinal link from it. It then downloads the content into a fresh folder under the cache
 * and loads the link target. Next it copies the revision attribute across and uploads content and
 * attributes onto the final document. Finally it deletes the source and raises a content-changed
 * event for the selected element. Each call waits on the one before, and a failure after the link
 * check ends in the publish error message.
 */
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.API;
using Prism.Events;
using cyroRel.API.Events;
using cyroRel.Plugins.CommandAction.DocRevisioning;
using Nornenia.Unify.CommonItemURI;
using cyroRel.Plugins.WPF;
using System.IO;
using System.Linq;

namespace cyroRel.Plugins.Classification.AttributeFlow.StepAction
{
    using Localization = cyroRel.Plugins.WPF.Localization;
#pragma warning disable
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", PublishFinalRevisionStepAction.ActionName)]
    [ExportMetadata("Description", "StepAction to publish final revision.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PublishFinalRevisionStepAction : BaseStepAction
    {
        public const string ActionName = "PublishFinalRevisionStepAction";

        public override async void Execute(Config currentConfig, HierarchyDocument doc, ElementFormat elementFormat, FlowStep flowStep)
        {
            // RevisionConfig supplies the name of the revision attribute copied onto the final
            // document below.
            var rc = new RevisionConfig();

            var docElemFormRes = await HierarchyProvider.ElementFormat_GetByItemUriAsync(new ItemURI(doc.ItemUri));
            // If the element format cannot be found, the method ends with no message at all.
            if (docElemFormRes.OperationResult == API.HierarchyProviderOperationResult.Success && docElemFormRes.Result != null)
            {
                var docElemForm = docElemFormRes.Result;
                var linkTask = await HierarchyProvider.ItemLink_GetLinksFromSourceAsync(doc.ItemUri);
                // A failed link query, a null link list, or no DocumentFinal link among them all
                // stop here with the linked-document error.
                if (linkTask.OperationResult == API.HierarchyProviderOperationResult.Failure ||
                    linkTask.Result == null || !linkTask.Result.Any(x => x.LinkType == ItemLinkType.DocumentFinal))
                {
                    MessageBox.Show(Localization.StepAction_Error_GetLinkedDoc);
                    return;
                }

                var faultMessage = Localization.StepAction_Error_PublishDocument;
                // The current time in ticks names a new folder, so each run downloads into its own
                // path while keeping the document's file name.
                var tempRootDir = Path.Combine(this.HierarchyProvider.Configuration.CacheFolder, DateTime.Now.Ticks.ToString());
                var tempFile = Path.Combine(tempRootDir, doc.WebDavName);
                var downloadRes = await HierarchyProvider.Document_DownloadAsync(doc.ItemUri, tempFile);
                // A failed download, a failed load of the final document or a failed upload all
                // fall through to the publish error at the end.
                if (downloadRes.OperationResult == API.HierarchyProviderOperationResult.Success && downloadRes.Result != null)
                {
                    // since we assume that we have a finalVersion, get the final Document
                    var finalUri = linkTask.Result.FirstOrDefault(x => x.LinkType == ItemLinkType.DocumentFinal).Target;

                    // Load LinkedDoc
                    var finalDocRes = await HierarchyProvider.Document_GetByItemUriAsync((string)finalUri, false);

                    if (finalDocRes.OperationResult == API.HierarchyProviderOperationResult.Success && finalDocRes.Result != null)
                    {
                        var finalDoc = finalDocRes.Result;
                        // we need to merge attributes
                        finalDoc[rc.AttributeRevisionName, docElemForm] = doc[rc.AttributeRevisionName, docElemForm];

                        // we need to upload this doc
                        var uploadRes = await HierarchyProvider.Document_ModifyContentAndAttributesAsync(finalDoc, tempFile);
                        // The source is deleted only after a successful upload. A failed delete
                        // shows its own message, but the refresh and return still happen, so the
                        // publish error is skipped.
                        if (uploadRes.OperationResult == API.HierarchyProviderOperationResult.Success)
                        {
                            // try to delete original one
                            var deletedRes = await HierarchyProvider.Document_DeleteAsync(new List<string>() { doc.ItemUri });
                            if (deletedRes.OperationResult != API.HierarchyProviderOperationResult.Success)
                            {
                                MessageBox.Show(Localization.StepAction_Error_DeleteDocument);
                            }

                            // trigger navigate refresh
                            EventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Publish(UIStateInstance.SelectedHierarchyElement);

                            // exit is our exit
                            return;

                        }
                    }
                }
                // Reached whenever any step from download through upload did not succeed.
                MessageBox.Show(faultMessage);

            }
        }
    }
}
