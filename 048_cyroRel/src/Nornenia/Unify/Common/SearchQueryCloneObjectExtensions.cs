namespace Nornenia.Unify.Common
{
    /// <summary>
    /// SearchQuery.Clone as the 003 client calls it (ResultListContextor, DisplayContextorDD, SearchForm,
    /// CurrentSearchQuery): a deep copy over the query's protobuf contract, like CloneNotNull, but null stays null.
    /// </summary>
    public static class SearchQueryCloneObjectExtensions
    {
        public static Search.SearchQuery Clone(this Search.SearchQuery query)
            => query == null ? null : ProtoBuf.Serializer.DeepClone(query);
    }
}
