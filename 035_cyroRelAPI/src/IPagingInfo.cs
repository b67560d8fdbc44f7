namespace cyroRel.API
{
    /// <summary>
    /// Defines basic paging properties.
    /// </summary>
    public interface IPagingInfo
    {
        /// <summary>
        /// The count of results per page.
        /// </summary>
        public int PageSize { get; }
        /// <summary>
        /// The currents page (counts from 1)
        /// </summary>
        public int CurrentPage { get; }
    }
}
