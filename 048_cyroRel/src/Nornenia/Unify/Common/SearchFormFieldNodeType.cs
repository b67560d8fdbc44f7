namespace Nornenia.Unify.Common
{
    /// <summary>
    /// implements specified search field node types
    /// </summary>
    public enum SearchFormFieldNodeType
    {
        /// <summary>
        /// The numbers follow declaration order, so AllNodes is 0 and the default.
        /// </summary>
        AllNodes,

        LeafNode,

        CustomNode,

        Auto
    }
}
