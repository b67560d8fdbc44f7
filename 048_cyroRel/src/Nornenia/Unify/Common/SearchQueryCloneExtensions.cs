using Nornenia.Unify.Common.Search;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// A copy of a search query, for callers that compare a query on a copy they then normalise, or change a copy of
    /// the current query. A deep copy over the query's protobuf contract (all its members are ProtoMembers; client-side
    /// enum values survive, unlike a DataContract round trip); a null query gives a new, empty query, so the caller
    /// always gets an object it may change.
    /// </summary>
    public static class SearchQueryCloneExtensions
    {
        public static SearchQuery CloneNotNull(this SearchQuery query)
            => query == null ? new SearchQuery() : ProtoBuf.Serializer.DeepClone(query);
    }
}
