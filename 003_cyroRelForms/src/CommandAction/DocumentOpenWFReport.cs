/*
 * Opens the workflow reports linked from the single selected document in a preview window.
 * ShouldBeVisible requires exactly one selected document with the WFReport flag. Execute fetches
 * that document's links synchronously and keeps WorkflowReport links that have a non-empty target
 * EID. It shows a plain preview for one report, or a preview backed by a PreviewCache over all of
 * them, starting at the first, for several. A failed fetch or no matching links ends the command
 * without any message.
 */
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.Preview;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System.ComponentModel.Composition;
using System.Linq;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentOpenWFReportCommandAction")]
    [ExportMetadata("Description", "Opens the DocPreview to the linked Workflow Report for the selected document.")]
    public class DocumentOpenWFReport : BaseCommand
    {
        public override void Execute()
        {
            var docItemUriOrLink = this.UIStateInstance.SelectedDocuments?.FirstOrDefault()?.ItemUri;
            // RunSync holds the calling thread until the link query returns.
            var linkResult = cyroRel.Utils.AsyncHelpers.RunSync(() => HierarchyProvider.ItemLink_GetLinksFromSourceAsync(docItemUriOrLink));
            if (linkResult.IsSuccess && linkResult.Result != null && linkResult.Result.Count > 0)
            {
                if (linkResult.Result.Any(x => x.LinkType == ItemLinkType.WorkflowReport))
                {


                    // The as cast turns a target that is not an ItemURI into a null entry in the
                    // list.
                    var wfReportItemUris = linkResult.Result.Where(x => x.LinkType == ItemLinkType.WorkflowReport && !string.IsNullOrEmpty(x.TargetEid)).Select(y => (y.Target as ItemURI)).ToList();
                    if (wfReportItemUris != null)
                    {

                        if (wfReportItemUris.Count > 0)
                        {
                            if (wfReportItemUris.Count == 1)
                            {
                                // A single report gets a plain preview on that URI.
                                var preview = new PreviewWindow(wfReportItemUris.First());
                                preview.SetWindowCloseHandler();
                                preview.Show();
                            }
                            else
                            {
                                // Several reports share one PreviewCache over the whole list, and
                                // the preview opens on the first one.
                                var preview = new PreviewWindow(new PreviewCache(wfReportItemUris), wfReportItemUris.First());
                                preview.SetWindowCloseHandler();
                                preview.Show();
                            }
                        }
                    }
                }
            }
        }

        public override bool ShouldBeVisible()
        {
            return HasUIStateInstance && UIStateInstance.SelectedDocuments != null && UIStateInstance.SelectedDocuments.Count == 1 && UIStateInstance.SelectedDocuments.First().ItemStatus.HasFlag(Nornenia.Unify.Common.ItemStatuses.WFReport);
        }

    }
}
