namespace Nornenia.Unify.Common
{
    /// <summary>
    /// There is no zero member, so default(SearchOccurance) is not one of the named values.
    /// </summary>
    public enum SearchOccurance
    {
        /// <summary>
        /// database level search condition
        /// </summary>
        Must = 1,

        /// <summary>
        /// database level search condition
        /// </summary>
        Should = 2,

        /// <summary>
        /// database level search condition
        /// </summary>
        MustNot = 3
    }
}
