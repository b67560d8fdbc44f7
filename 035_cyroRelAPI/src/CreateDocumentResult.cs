using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API;

public class CreateDocumentResult
{
  /// <summary>
  /// Resource ItemUri. Will be null if the resource is inside container.
  /// </summary>
  public ItemURI ItemUri { get; set; }

  /// <summary>
  /// Hierarchy element of the newly created document. Will be null if the element was not requested (<seealso cref="HierarchyProviderContext.RequestNewHierarchyElement"/>).
  /// Recommendation: elementUri is consist of: elementUri = itemUri + "!" + id.
  /// </summary>
  public HierarchyElement ParentElement { get; set; }

  /// <summary>
  /// Output is the type name followed by the name and value of ItemUri and ParentElement, either of
  /// which may be null.
  /// </summary>
  public override string ToString()
  {
    var retVal = new System.Text.StringBuilder(nameof(CreateDocumentResult));
    var nv = new NameValueCollectionEx(() => ItemUri, () => ParentElement);
    retVal.Append(nv.ToString());
    return retVal.ToString();
  }
}
