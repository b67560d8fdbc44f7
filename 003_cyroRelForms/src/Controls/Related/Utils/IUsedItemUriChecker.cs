/*
 * Records item URIs already added, answers whether one was added before, and maps a URI or
 * shortcut to its original.
 */
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.Related.Utils;

public interface IUsedItemUriChecker
{
    void AddItemUri(ItemURI documentItemURIorShortcut);
    bool WasItemUriAlreadyAdded(ItemURI documentItemURIorShortcut);
    ItemURI GetItemOriginal(ItemURI documentItemURIorShortcut);
}
