using Nornenia.Unify.CommonItemURI;
using System.Threading.Tasks;

namespace cyroRel.Common
{
    /// <summary>
    /// Methods for validation of move and copy for documents and folders
    /// </summary>
    public interface IItemValidations
    {
        /// <summary>
        /// Can copy the document to target element
        /// </summary>
        bool CanCopyDocument(ItemURI sourceDocumentItemURI, ItemURI targetElementItemURI);



        /// <summary>
        /// Can move the document to target element
        /// </summary>
        bool CanMoveDocument(ItemURI sourceDocumentItemURI, ItemURI targetElementItemURI);



        /// <summary>
        /// Can move folder to target folder
        /// </summary>
        Task<bool> CanMoveFolder(ItemURI sourceElementItemURI, ItemURI targetElementItemURI);
    }
}
