namespace Nornenia.Unify.Common
{
    /// <summary>
    /// NotSet is zero and the default.
    /// </summary>
    public enum SearchFormAttributeType
    {
        NotSet = 0,
        FieldAttribute = 1,
        SearchBox = 2,
        // member cyroRel.Web.EnterpriseServices (065) names and no part declared (SearchParamConversionBase)
        AttributeSearch = 3
    }
}
