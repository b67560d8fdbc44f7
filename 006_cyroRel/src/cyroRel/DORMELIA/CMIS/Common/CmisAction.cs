namespace cyroRel.DORMELIA.CMIS.Common
{
    /// <summary>
    /// A collection containing the possible CMIS actions.
    /// </summary>
    public enum CmisAction
    {
        /// <summary>
        /// None found action
        /// </summary>
        NotFound,
        /// <summary>
        /// createType action
        /// </summary>
        createType,
        /// <summary>
        /// updateType action
        /// </summary>
        updateType,
        /// <summary>
        /// deleteType action
        /// </summary>
        deleteType,

        /// <summary>
        /// createDocument action
        /// </summary>
        createDocument,
        /// <summary>
        /// createDocumentFromSource action
        /// </summary>
        createDocumentFromSource,
        /// <summary>
        /// createFolder action
        /// </summary>
        createFolder,
        /// <summary>
        /// createRelationship action
        /// </summary>
        createRelationship,
        /// <summary>
        /// createPolicy action
        /// </summary>
        createPolicy,
        /// <summary>
        /// createItem action
        /// </summary>
        createItem,

        /// <summary>
        /// updateProperties action
        /// </summary>
        update,
        /// <summary>
        /// bulkUpdateProperties action
        /// </summary>
        bulkUpdate,
        /// <summary>
        /// deleteContentStream action
        /// </summary>
        deleteContent,
        /// <summary>
        /// setContentStream action
        /// </summary>
        setContent,
        /// <summary>
        /// appendContentStream action
        /// </summary>
        appendContent,

        /// <summary>
        /// deleteObject action
        /// </summary>
        delete,
        /// <summary>
        /// deleteTree action
        /// </summary>
        deleteTree,
        /// <summary>
        /// moveObject action
        /// </summary>
        move,
        /// <summary>
        /// addObjectToFolder action
        /// </summary>
        addObjectToFolder,
        /// <summary>
        /// removeObjectFromFolder action
        /// </summary>
        removeObjectFromFolder,

        /// <summary>
        /// query action
        /// </summary>
        query,

        /// <summary>
        /// checkOut action
        /// </summary>
        checkOut,
        /// <summary>
        /// cancelCheckOut action
        /// </summary>
        cancelCheckOut,
        /// <summary>
        /// checkIn action
        /// </summary>
        checkIn,

        /// <summary>
        /// applyPolicy action
        /// </summary>
        applyPolicy,
        /// <summary>
        /// removePolicy action
        /// </summary>
        removePolicy,

        /// <summary>
        /// applyACL action
        /// </summary>
        applyACL
    }

}
