/*
 * Hosts the relation graph for one document. Initialize validates the item, builds the
 * RelationGraphViewModel and binds it, and on load asks it to find all relations and re-lay out
 * the diagram. Dropping exactly one cyroRel item onto a document node links that item to the
 * node's document through the view model and adds a child node under it. Drag-enter and drag-over
 * offer a link effect only in that same case, and in-place editing of diagram items is refused.
 * Initialize must run before the window loads, since it attaches the Loaded handlers.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using cyroRel.API;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.Preview;
using cyroRel.Forms.Controls.Related.Documents;
using cyroRel.Forms.Controls.Related.Utils;
using cyroRel.Utils;
using Infragistics.Controls.Charts;
using Prism.Events;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common.DDE;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Controls.Related.Graph
{
  public partial class RelationGraphWindow : Window
  {
    readonly IHierarchyProvider _hierarchyProvider;
    readonly IEventAggregator _eventAggregator;
    readonly IRelatedFactory _rf;

    protected RelationGraphViewModel _vm;

    public RelationGraphWindow(
      IHierarchyProvider hierarchyProvider,
      IEventAggregator eventAggregator,
      IRelatedFactory relatedFactory
    )
    {
      InitializeComponent();

      _hierarchyProvider = hierarchyProvider ??
        throw new ArgumentNullException(nameof(hierarchyProvider));

      _eventAggregator = eventAggregator ??
        throw new ArgumentNullException(nameof(eventAggregator));

      _rf = relatedFactory ??
        throw new ArgumentNullException(nameof(relatedFactory));
    }

    /// <summary>
    /// Returns false and leaves the window unbound when either the document or its shortcut element
    /// cannot be fetched; the original-element result is not kept.
    /// </summary>
    public async Task<bool> Initialize(ItemURI documentItemURIorShortcut)
    {
      var document = await _rf.ItemFetcher.GetDocument(this, documentItemURIorShortcut);
      if (document == null)
        return false;

      if (await _rf.ItemFetcher.GetShortCutElement(this, documentItemURIorShortcut) == null)
        return false;

      await _rf.ItemFetcher.GetOriginalElement(this, documentItemURIorShortcut);

      Title = String.Format(Localization.RelatedDocuments_Title, document.WebDavName);

      _vm = new RelationGraphViewModel(
        documentItemURIorShortcut,
        this,
        _hierarchyProvider,
        _eventAggregator,
        _rf
      );
      DataContext = _vm;

      // Empties Documents, waits, restores the same list and waits again so the diagram rebuilds
      // its items. It then scales to fit while keeping the previous visible rectangle. The sleeps
      // block the calling thread, so this is meant to run off the UI thread, with every UI change
      // marshalled through InvokeUi.
      _vm.RefreshDiagramLayout = () =>
      {
        var lst = _vm.Documents;
        DispatcherHelper.InvokeUi(() => { return _vm.Documents = new(); });
        Thread.Sleep(150);
        DispatcherHelper.InvokeUi(() => { return _vm.Documents = lst; });
        Thread.Sleep(150);
        DispatcherHelper.InvokeUi(() => 
        {            
          var window = Diagram.WindowRect;
          Diagram.ScaleToFit();
          Diagram.WindowRect = window;
        });
      };

      Diagram.Loaded += (s, e) =>
      {
        // This sets the initial zoom level correctly.
        // Otherwise it opens with the zoom level 0% until user reloads.
        Diagram.ZoomLevel = 1;
        var window = Diagram.WindowRect;
        Diagram.ScaleToFit();
        Diagram.WindowRect = window;
      };

      // When opened, this will search for related documents
      Loaded += async (s, e) =>
      {
        try
        {
          // ConfigureAwait(false) lets the rest continue off the UI thread, which suits the sleeps
          // in RefreshDiagramLayout; any failure is swallowed and the graph stays as it is.
          await _vm.FindAllRelations().ConfigureAwait(false);
          _vm.RefreshDiagramLayout();
        }
        catch { }
      };

      return true;
    }

    private void Diagram_EditModeEntering(object sender, DiagramEditModeEnteringEventArgs e)
    {
      // Cancels every edit attempt so diagram items cannot be edited in place.
      e.Cancel = true;
    }

    private void Diagram_Drop(object sender, DragEventArgs e)
    {
      // Find what node we support dropping on
      var document = getVisual(e);
      if (document == null)
        return;

      DataObjectEx dox = DataObjectEx.CreateDataObject(e.Data);
      // Only a drag carrying exactly one cyroRel item can be linked; anything else is ignored.
      if (!dox.IsCyroRel || dox.SelectedItems.Length != 1)
        return;

      var documentItemUri = new ItemURI(dox.SelectedItems.First().ItemUri);

      // Blocks the UI thread until the new node exists.
      HierarchyDocumentVisualWithChildren from = AsyncHelpers.RunSync(() =>
      {
        return HierarchyDocumentVisualWithChildren.Create(
          documentItemUri,
          RelationType.LinkedTo,
          _vm,
          _hierarchyProvider,
          _rf
        );
      });

      if (from != null)
      {
        try
        {
          SelectedItem fromItem = dox.SelectedItems.First();
          HierarchyDocument to = document.HierarchyDocument;

          // The relation runs from the dragged item to the document under the drop point; if it
          // throws, a failure message is shown and the tree is left unchanged.
          AsyncHelpers.RunSync(() =>
          {
            return _vm.AddRelation
            (
              fromItem.FileName,
              fromItem.ItemUri,
              to.ItemUri
            );
          });
        }
        catch
        {
          CommonService.MessageBoxHelper.ShowFailure(this, Localization.Link_Error_Generic);
          return;
        }

        // Reached only when the relation call completed without error, so a child is never added
        // for a failed link.
        document.Children.Add(from);
      }
    }

    void Diagram_DragEnter(object sender, DragEventArgs e)
    {
      if (getVisual(e) != null)
      {
        DataObjectEx dox = DataObjectEx.CreateDataObject(e.Data);
        if (dox.IsCyroRel && dox.SelectedItems.Length == 1)
        {
          e.Effects = DragDropEffects.Link;
          e.Handled = true;
          return;
        }
      }

      e.Effects = DragDropEffects.None;
      e.Handled = true;
    }

    void Diagram_DragOver(object sender, DragEventArgs e)
    {
      if (getVisual(e) != null)
      {
        DataObjectEx dox = DataObjectEx.CreateDataObject(e.Data);
        if (dox.IsCyroRel && dox.SelectedItems.Length == 1)
        {
          e.Effects = DragDropEffects.Link;
          e.Handled = true;
          return;
        }
      }

      e.Effects = DragDropEffects.None;
      e.Handled = true;
    }

    private HierarchyDocumentVisualWithChildren getVisual(DragEventArgs e)
    {
      if (e == null && e.OriginalSource == null)
        return null;

      // Drop targets are found by walking up from the element under the pointer to its
      // DiagramItem; only items whose content is a HierarchyDocumentVisualWithChildren count.
      var item = FindAncestor<DiagramItem>((DependencyObject)e.OriginalSource);
      if (item == null)
        return null;
      return item.Content as HierarchyDocumentVisualWithChildren;

    }

    /// <summary>
    /// Returns current itself if it is already a T; otherwise it returns the nearest visual
    /// ancestor of type T, or null once the root is passed.
    /// </summary>
    static T FindAncestor<T>(DependencyObject current) where T : DependencyObject
    {
      do
      {
        if (current is T)
          return (T)current;
        current = System.Windows.Media.VisualTreeHelper.GetParent(current);
      }
      while (current != null);
      return null;
    }
  }
}
