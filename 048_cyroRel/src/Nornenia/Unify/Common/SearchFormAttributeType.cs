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
        // members cyroRel.Forms (003) names: a search form wizard's result column
        // (SearchFormAttributeDetailViewModel) and the merged xdata fields, which have no field of their own (FormFieldsFilterViewModel)
        SearchResult = 4,
        XdataColumns = 5
    }
}
