/*
 * Command that opens the related-documents window for the single selected document. The
 * RelatedFactory lives as long as that window.
 */
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.Related.Utils;
using cyroRel.Utils;
using System.Linq;

namespace cyroRel.Forms.CommandAction.DocumentRelated;

[System.ComponentModel.Composition.Export(typeof(ICommandAction))]
[System.ComponentModel.Composition.ExportMetadata("Name", "DocumentRelatedCommandAction")]
[System.ComponentModel.Composition.ExportMetadata("Description", "CommandAction that shows all related documents to the currently selected one.")]
public class DocumentRelated : BaseCommand
{
  public override void Execute()
  {
    if (!CanExecute())
      return;

    // The factory is disposed on every path: when the shown window closes, straight away if
    // Initialize returns false, or in the catch block before the exception is rethrown.
    var factory = new RelatedFactory(HierarchyProvider);

    try
    {
      var documentItemURIorShortcut = new Nornenia.Unify.CommonItemURI.ItemURI(UIStateInstance.SelectedDocuments?.FirstOrDefault()?.ItemUri);
      var w = new cyroRel.Forms.Controls.Related.Documents.RelatedDocumentsWindow(HierarchyProvider, EventAggregator, factory);
      // RunSync blocks the calling thread until the window's async Initialize finishes.
      if (AsyncHelpers.RunSync(async () => await w.Initialize(documentItemURIorShortcut)))
      {
        w.Closed += (s, e) => factory.Dispose();
        w.Show();
      }
      else
        factory.Dispose();
    }
    catch
    {
      factory.Dispose();
      throw;
    }
  }

  public override bool CanExecute()
    => HasUIStateInstance && UIStateInstance.SelectedDocuments?.Count == 1;
}
