/*
 * For a given window, fetches a document, the shortcut element or the original element from a
 * document URI or shortcut, plus element formats by id, each asynchronously.
 */
using System.Windows;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Related.Utils;

public interface IItemFetcher
{
    Task<HierarchyDocument> GetDocument(Window window, ItemURI documentItemURIorShortcut);
    Task<HierarchyElement> GetShortCutElement(Window window, ItemURI documentItemURIorShortcut);
    Task<HierarchyElement> GetOriginalElement(Window window, ItemURI documentItemURIorShortcut);
    Task<ElementFormat> GetElementFormat(Window window, int formatId);
}
