namespace Nornenia.Unify.Common
{
    /// <summary>
    /// NotSet is zero and the default.
    /// </summary>
    public enum SearchFormAttributeType
    {
        NotSet = 0,
        FieldAttribute = 1,
        SearchBox = 2
    }
}
