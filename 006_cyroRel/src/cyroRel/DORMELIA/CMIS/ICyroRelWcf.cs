using System.Collections.Generic;

namespace cyroRel.DORMELIA.CMIS
{
    /// <summary>
    /// Storage lock/release operations for items
    /// </summary>
    public interface ICyroRelWcf
    {

        /// <summary>
        /// Lock the given document in the storage area. This will prohibit the next entry from
        /// modifying the document.
        /// </summary>
        /// <param name="itemUri">uri to lock</param> 
        /// <param name="clientMachine">client identifier (e.g machine name)</param>
        /// <returns>Task with no retrun value. Operation has succeeded if the task was completed otherwise it failed.</returns>
        System.Threading.Tasks.Task CheckOut(string itemUri, string clientMachine);

        /// <summary>
        /// Release a document previously locked in the storage area using CheckOut().
        /// </summary>
        /// <param name="itemUri">uri to release (unlock)</param> 
        /// <returns>Task with no retrun value. Operation has succeeded if the task was completed otherwise it failed.</returns>
        System.Threading.Tasks.Task CheckIn(string itemUri);

        /// <summary>
        /// Delete all the named documents. All the documents passed are handled as one transaction, 
        /// if one document fails, the whole transaction is rolled back and no documents are deleted.
        /// </summary>
        /// <remarks>NOTE: can only delete items that have no locks!</remarks>
        /// <param name="docItemUri">list of uri to delete</param> 
        /// <param name="purge">true ignores the cyrorel configured recycle for storage items and really delete them</param> 
        /// <returns>Task with the list of delete document uri as string. If the returned list is empty, the operation was successful.</returns>
        System.Threading.Tasks.Task<List<string>> DeleteDocuments(List<string> docItemUri, bool purge=true);

    }
}
