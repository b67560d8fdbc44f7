namespace cyroRel.API
{
    /// <summary>
    /// Indicates the response state of a queried document preview image.
    /// </summary>
    public enum PagePreviewResponse
    {
        /// <summary>
        /// Preview is still being generated
        /// </summary>
        Processing,

        /// <summary>
        /// Preview is available
        /// </summary>
        Completed,
        
        /// <summary>
        /// Preview generation failed
        /// </summary>
        Error
    }
}
