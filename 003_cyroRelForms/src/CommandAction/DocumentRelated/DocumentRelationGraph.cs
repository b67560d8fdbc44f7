/*
 * Command that opens the relation graph window for the single selected document. When that
 * document lies outside the selected tree element, it is addressed through a shortcut link built
 * from that element.
 */
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.Related.Graph;
using cyroRel.Forms.Controls.Related.Utils;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Linq;

namespace cyroRel.Forms.CommandAction.DocumentRelated;

[System.ComponentModel.Composition.Export(typeof(ICommandAction))]
[System.ComponentModel.Composition.ExportMetadata("Name", "DocumentRelationGraphCommandAction")]
[System.ComponentModel.Composition.ExportMetadata("Description", "CommandAction that shows all related documents in a graph.")]
public class DocumentRelationGraph : BaseCommand
{
  public override void Execute()
  {
    if (!CanExecute())
      return;

    var factory = new RelatedFactory(HierarchyProvider);

    try
    {
      var context = UIStateInstance.SelectedHierarchyElementItemURI;
      var documentFromSearch = UIStateInstance.SelectedDocuments?.FirstOrDefault()?.ItemUri;
      // A shortcut is used only when both a document and a context exist and the document URI does
      // not start with the context's string form. For example, a search hit whose URI does not
      // begin with the selected folder's URI is wrapped in a link item URI built from that folder.
      // A hit under the folder is used as it is.
      var useShortcut = documentFromSearch != null
                     && context != null
                     && !(documentFromSearch ?? "").StartsWith(context.ToString());

      ItemURI documentItemURIorShortcut = useShortcut
                                        ? ItemLink.CreateLinkItemUriForShortcut(context, new ItemURI(documentFromSearch), 0)
                                        : new ItemURI(documentFromSearch);

      // Factory ownership works as in DocumentRelated: the window disposes the factory when it
      // closes; otherwise a false Initialize or any exception disposes it here.
      var gw = new RelationGraphWindow(HierarchyProvider, EventAggregator, factory);
      if (AsyncHelpers.RunSync(async () => await gw.Initialize(documentItemURIorShortcut)))
      {
        gw.Closed += (s, e) => factory.Dispose();
        gw.Show();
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
