namespace cyroRel.API.Cache
{
    /// <summary>
    /// Is the page loaded or loading
    /// </summary>
    public enum PageState
    {
        /// <summary>
        ///     Status is unknown
        /// </summary>
        UnSet,

        /// <summary>
        ///     Page needs to be loaded from the internet
        /// </summary>
        ToLoad,

        /// <summary>
        ///     Page is currently loading - ignore this anymore
        /// </summary>
        Loading,

        /// <summary>
        ///     Page is loaded into memory - it does not have to be displayed tho
        /// </summary>
        Loaded,

        /// <summary>
        ///     Page is cached in memory and should be taken off the memory as soon as possible
        /// </summary>
        Cached,
        
        /// <summary>
        ///     Page is currently being updated - ignore this for now
        /// </summary>
        Working = 99
    }
}
