/*
 * Wraps a hierarchy document as a tree node for the related-documents view. Each node carries the
 * URI it was reached through, its relation type, a breadcrumb path and a replaceable list of child
 * nodes. Instances come only from the async Create factory. The constructor wires a preview
 * command and starts a background breadcrumb lookup that fills Breadcrumb later.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Preview;
using cyroRel.Forms.Controls.Related.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;

namespace cyroRel.Forms.Controls.Related.Documents
{
  [DebuggerDisplay("HierarchyDocumentVisualWithChildren({Breadcrumb} Shortcut={IsShortcut} Relation={Relation}")]
  public class HierarchyDocumentVisualWithChildren : HierarchyDocumentVisual
  {
    string _breadcrumb = string.Empty;
    ObservableCollection<HierarchyDocumentVisualWithChildren> _children;

    /// <summary>
    /// Builds the node synchronously, then yields once so the caller always resumes asynchronously;
    /// the breadcrumb may still be loading when this returns.
    /// </summary>
    public static async Task<HierarchyDocumentVisualWithChildren> Create
    (
      ItemURI documentItemURIorShortcut,
      HierarchyDocument hierarchyDocument,
      ElementFormat elementFormat,
      RelationType relationType
    )
    {
      HierarchyDocumentVisualWithChildren RDV =
        new HierarchyDocumentVisualWithChildren
        (
          documentItemURIorShortcut,
          hierarchyDocument,
          elementFormat,
          relationType
        );

      await Task.Yield();
      return RDV;
    }

    private HierarchyDocumentVisualWithChildren
    (
      ItemURI documentItemURIorShortcut,
      HierarchyDocument hierarchyDocument,
      ElementFormat elementFormat,
      RelationType relationType
    )
    : base(hierarchyDocument, elementFormat)
    {
      DocumentItemURIorShortcut = documentItemURIorShortcut ??
        throw new System.ArgumentNullException(nameof(documentItemURIorShortcut));

      // The command ignores a parameter that is null or not a HierarchyDocumentVisual; otherwise
      // it opens a preview window for the parameter's document, which need not be this node's.
      OpenFastViewer = new DelegateCommand<object>(param =>
      {
        if (param == null)
          return;

        var hdv = param as HierarchyDocumentVisual;

        if (hdv != null)
        {
          PreviewWindow w = new PreviewWindow(hdv.HierarchyDocument.ItemUri);
          Helper.SetWindowCloseHandler(w);
          w.Show();
        }
      });

      Relation = relationType;
      _children = new ObservableCollection<HierarchyDocumentVisualWithChildren>();

      // This lookup is not awaited, so Breadcrumb stays empty until it finishes and is then set
      // through SetProperty. Only the part of the path before the last slash is kept, so
      // "Root/Folder/Doc.pdf" becomes "Root/Folder".
      _hierarchyProvider.BreadCrumb_GetAsync(documentItemURIorShortcut).ContinueWith(resTask =>
      {
        var result = resTask.Result;
        Breadcrumb = result.Result.Substring(0, result.Result.LastIndexOf('/'));
      });
    }

    public ItemURI DocumentItemURIorShortcut { get; }
    public bool IsShortcut => DocumentItemURIorShortcut?.HasLink ?? false;
    public RelationType Relation { get; }
    public string Breadcrumb
    {
      get => _breadcrumb;
      set => SetProperty(ref _breadcrumb, value);
    }
    public ObservableCollection<HierarchyDocumentVisualWithChildren> Children
    {
      get => _children;
      set => SetProperty(ref _children, value);
    }
  }
}
