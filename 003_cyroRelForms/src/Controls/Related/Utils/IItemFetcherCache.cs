/*
 * Accepts a batch of hierarchy documents to place in the fetcher cache.
 */
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Related.Utils;

public interface IItemFetcherCache
{
    void PutDocuments(List<HierarchyDocument> documents);
}
