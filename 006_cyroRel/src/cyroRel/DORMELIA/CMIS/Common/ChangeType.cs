namespace cyroRel.DORMELIA.CMIS.Common
{
    /*
     * 2.2.5.6 Change Events 
     * Change events MAY be included in the results of calls to the GetContentChanges service. 
     * The type of change is noted with the following codes:
     * - created 
     * - updated 
     * - deleted 
     * - security
    */

    /// <summary>
    /// Change type
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// Change type created
        /// </summary>
        created,
        /// <summary>
        /// Change type updated
        /// </summary>
        updated,
        /// <summary>
        /// Change type deleted
        /// </summary>
        deleted,
        /// <summary>
        /// Change type security
        /// </summary>
        security
    }

}
