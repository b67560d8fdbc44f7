namespace cyroRel.API.Cache
{
    /// <summary>
    /// Does the system know the number of pages that a document has.
    /// </summary>
    public enum DocState
    {
        /// <summary>
        ///     Status is unknown
        /// </summary>
        UnSet,

        /// <summary>
        ///     Document's <c>TotalPages</c> property needs to be updated
        /// </summary>
        ToLoad,

        /// <summary>
        ///		Cached
        /// </summary>
        Cached = 3
    }
}
