/*
 * Finds related items as result lists: links from and to a document or shortcut, documents sharing
 * a hash, and relation-hash matches for a document within an element.
 */
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Related.Utils;

public interface IRelationsHelper
{
    Task<List<RelationsHelperResult>> SearchFromLinks(ItemURI documentItemURIorShortcut);
    Task<List<RelationsHelperResult>> SearchToLinks(ItemURI documentItemURIorShortcut);
    Task<List<RelationsHelperResult>> SearchHashRelations(string documentHash);
    Task<List<RelationsHelperResult>> SearchRelHashRelations(HierarchyDocument doc, HierarchyElement element);
}
