namespace cyroRel.API.Cache
{
    /// <summary>
    /// Is the document current being viewed by the user
    /// </summary>
    public enum UIDocState
    {
        /// <summary>
        ///     No idea what state of viewing this is
        /// </summary>
        Unknown,

        /// <summary>
        ///     Document was viewed
        /// </summary>
        Viewed,

        /// <summary>
        ///     Document is currently NOT being viewed by the user
        /// </summary>
        OutOfView
    }
}
