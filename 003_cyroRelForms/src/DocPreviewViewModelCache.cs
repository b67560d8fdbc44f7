/*
 * Keeps one document preview view model per document Id and chains them into a doubly linked list
 * in the order of the given document items. Refresh rebuilds the map and the links for a new item
 * list and reuses the instance for any Id that is still present. BeginLoadGetViewModel and
 * BeginLoadViewModel start loading a chosen view model and walk the links to load a few neighbours
 * on each side. Dispose empties the map and forces a garbage collection.
 */
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Forms
{
  public class DocPreviewViewModelCache
  {
    #region Private

    System.Collections.Generic.Dictionary<int, Controls.DocPreview.DocPreviewViewModel> ViewModels;
    /// <summary>
    /// The number of neighbours in each direction that BeginLoadViewModel starts loading.
    /// </summary>
    int PreCacheNumberOfDocs = 3;

    #endregion Private

    #region Public Methods

    public DocPreviewViewModelCache(List<HierarchyDocumentVisual> DocumentItems)
    {
      // With no items the map stays null, so the lookup and load methods need a Refresh with a
      // non-empty list first.
      if(DocumentItems == null || DocumentItems.Count == 0)
        return;

      ViewModels = new Dictionary<int, Controls.DocPreview.DocPreviewViewModel>();
      Controls.DocPreview.DocPreviewViewModel Previous = null;
      foreach(HierarchyDocumentVisual item in DocumentItems)
      {
        Controls.DocPreview.DocPreviewViewModel X = new Controls.DocPreview.DocPreviewViewModel(item);
        // Add throws if two items share a document Id, so Ids must be unique within the list.
        ViewModels.Add(item.HierarchyDocument.Id, X);

        if(Previous != null)
        {
          X.Previous = Previous;
          Previous.Next = X;
        }
        Previous = X;
      }
    }

    public void Refresh(List<HierarchyDocumentVisual> DocumentItems)
    {
      if(DocumentItems == null || DocumentItems.Count == 0)
      {
        Dispose();
        return;
      }

      if(ViewModels == null)
        ViewModels = new Dictionary<int, Controls.DocPreview.DocPreviewViewModel>();

      // Preserve previous
      Dictionary<int, Controls.DocPreview.DocPreviewViewModel> Prev = new Dictionary<int, Controls.DocPreview.DocPreviewViewModel>(ViewModels);
      // The copy is taken before clearing so existing view models can still be found by Id; those
      // whose Id is absent from the new list are dropped.
      ViewModels.Clear();

      // Create new list
      Controls.DocPreview.DocPreviewViewModel Previous = null;
      foreach(HierarchyDocumentVisual item in DocumentItems)
      {
        Controls.DocPreview.DocPreviewViewModel X = null;

        // If already have viewmodel, then use exiting, otherwise create a new
        if(Prev.ContainsKey(item.HierarchyDocument.Id))
          X = Prev[item.HierarchyDocument.Id];
        else
          X = new Controls.DocPreview.DocPreviewViewModel(item);

        // Reused view models keep links from the old order unless relinked here, so both links
        // are reset before the item is linked to its neighbours in the new order.
        ViewModels.Add(item.HierarchyDocument.Id, X);
        X.Previous = null;
        X.Next = null;

        if(Previous != null)
        {
          X.Previous = Previous;
          Previous.Next = X;
        }
        Previous = X;
      }
    }

    public Controls.DocPreview.DocPreviewViewModel BeginLoadGetViewModel(HierarchyDocumentVisual hierarchyDocumentVisual)
    {
      if(ViewModels.ContainsKey(hierarchyDocumentVisual.HierarchyDocument.Id))
      {
        var item = ViewModels[hierarchyDocumentVisual.HierarchyDocument.Id];
        BeginLoadViewModel(item);
        return item;
      }

      return null;
    }

    public void BeginLoadViewModel(Controls.DocPreview.DocPreviewViewModel vm)
    {
      vm.BeginLoad();

      // Pre cache next and previous
      var next = vm.Next;
      var previous = vm.Previous;
      // With ten documents and the fifth selected, this loads the sixth to eighth and the fourth
      // to second; each side stops early at the end of the chain.
      for(int i = 0; i < PreCacheNumberOfDocs; i++)
      {
        if(next != null)
        {
          next.BeginLoad();
          next = next.Next;
        }
        if(previous != null)
        {
          previous.BeginLoad();
          previous = previous.Previous;
        }
      }
    }

    public void BeginLoad()
    {
      // Starts from the first enumerated entry; First throws if the map is empty.
      BeginLoadViewModel(ViewModels.First().Value);
    }

    public void Dispose()
    {
      if(ViewModels != null)
      {
        ViewModels.Clear();
        System.GC.Collect();
      }
    }

    #endregion Public Methods

  } // class

} // namespace
