/*
 * Carries one page of MyUserResource items from a user resource query, serialized through
 * protobuf-net, with paging state inherited from PagedQueryResult.
 */
using System.ServiceModel;
using Nornenia.Unify.Common;
using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    /// <summary>
    /// Result model for querying user resources with pagination
    /// </summary>
    [ProtoContract]
    public class UserResourcesQueryResult : PagedQueryResult<MyUserResource, UserResourceCursorSegment, UserResourceSelector, MyUserResourceType, UserResourcePageCursor>
    {
        public UserResourcesQueryResult()
        {
        }

        public override string ToString()
        {
            // Prefers the NextPageCursor object's text over the raw token, and reports Items only
            // as a count, 0 when Items is null.
            var nextPageCursorTokenString = NextPageCursorToken;

            if (NextPageCursor != null)
            {
                nextPageCursorTokenString = NextPageCursor.ToString();
            }

            return $"[{nameof(UserResourcesQueryResult)}]:\r\n{nameof(Items)}Count={Items?.Count ?? 0}, \r\n{nameof(NextPageCursorToken)}=[{nextPageCursorTokenString}], \r\n{nameof(HasNextPage)}='{HasNextPage}'";
        }
    }
}
