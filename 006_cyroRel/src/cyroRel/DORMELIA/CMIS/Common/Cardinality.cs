namespace cyroRel.DORMELIA.CMIS.Common
{
    /// <summary>
    /// Available property cardinalities
    /// </summary>
    public enum Cardinality
    {
        /// <summary>
        /// Property only allows one value
        /// </summary>
        single,
        /// <summary>
        /// Property allows multiple values
        /// </summary>
        multi
    }
}
