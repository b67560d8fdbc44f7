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

        Auto,
        // members cyroRel.Forms (003) names (SearchFormAttributeWizardViewModel)
        Tokenized = 4,
        DirectMatches = 5,
        // member cyroRel.Web.EnterpriseServices (065) names (SearchExtensions)
        Metadata = 6,
    }
}
