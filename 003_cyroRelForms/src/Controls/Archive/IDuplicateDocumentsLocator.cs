/*
 * Reads hash information for a path and searches for documents that match the given hashes.
 */
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Archive
{
    public interface IDuplicateDocumentsLocator
    {
        HashInfo[] Retrieve(string path);

        Task<SearchResultItem[]> FindDuplicates(params string[] hashes);
    }
}
