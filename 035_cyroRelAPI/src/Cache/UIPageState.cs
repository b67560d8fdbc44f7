namespace cyroRel.API.Cache
{
    /// <summary>
    /// Is the page current being viewed by the user
    /// </summary>
    public enum UIPageState
    {
        /// <summary>
        ///     No idea what state of viewing this is
        /// </summary>
        Unknown,

        /// <summary>
        ///     Page was viewed
        /// </summary>
        Viewed,

        /// <summary>
        ///     Page is currently NOT being viewed by the user
        /// </summary>
        OutOfView
    }
}
