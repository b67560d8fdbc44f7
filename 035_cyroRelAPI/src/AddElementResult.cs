using System.Collections.Generic;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API;

public class AddElementResult
{
  /// <summary>
  /// Both lists start empty rather than null, so callers can add to them and NewItemIds can
  /// enumerate without a null check.
  /// </summary>
  public AddElementResult()
  {
    CreatedElements = new List<HierarchyElement>();
    NewItemUris = new List<string>();
  }

  /// <summary>
  /// List of all hierarchy elements created in the Create operation.
  /// </summary>
  public List<HierarchyElement> CreatedElements { get; set; }

  /// <summary>
  /// List of all item Uris created in the Create operation.
  /// </summary>
  /// <remarks>
  /// It may be in repository, archive or other cases - included archived temporal storage.
  /// The list does not have to contain all Uris from the HierarchyElements, because Uri may not be always available
  /// (for example, NewItemUris does not include the Uris of pseudo versions).
  /// The exact (real) number of created archive items (imported items) is the Count of this list.
  /// </remarks>
  public List<string> NewItemUris { get; set; }

  /// <summary>
  /// List of all item ids created in the Create operation.
  /// </summary>
  /// <remarks> 
  /// Contains identical amount of created archive items (int) as the NewItemUris.Count, the items not abides the order.
  /// </remarks>
  public List<int> NewItemIds
  {
    // Rebuilt from NewItemUris on every read, so adding to the returned list changes nothing; an
    // empty NewItemUris gives an empty list.
    get {
      var retVal = new List<int>();

      foreach (var itemUriText in NewItemUris) {
        // The id is read from the parsed URI, so each entry in NewItemUris yields exactly one id
        // and the counts always match.
        var itemUri = itemUriText.ToItemURIOrDefault();
        var id = itemUri.GetItemIdOriginal();
        retVal.Add(id);
      }

      return retVal;
    }
  }

  public override string ToString()
  {
    var retVal = new System.Text.StringBuilder(nameof(AddElementResult));
    var nv = new NameValueCollectionEx(() => CreatedElements, () => NewItemUris, () => NewItemIds);
    retVal.Append(nv);
    return retVal.ToString();
  }
}
