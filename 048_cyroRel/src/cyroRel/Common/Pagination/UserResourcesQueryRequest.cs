/*
 * Describes a page request for user resources, adding three protobuf-serialized include flags to
 * the paging data inherited from PagedQueryRequest. EnsureUniqueSelectors rejects selectors that
 * repeat a type and item pair by throwing. EnsureValidCursor discards a cursor built for a
 * different selector list instead of failing. ToString prints every request setting on its own
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using Nornenia.DB;
using Nornenia.Unify.Common;
using ProtoBuf;
using ProtoBuf.Grpc;

namespace cyroRel.Common.Pagination
{
    /// <summary>
    /// Request model for querying user resources with pagination and expansion options
    /// </summary>
    [ProtoContract]
    public class UserResourcesQueryRequest : PagedQueryRequest<UserResourceCursorSegment, UserResourceSelector, MyUserResourceType, UserResourcePageCursor>
    {
        /// <summary>
        /// Gives protobuf-net a parameterless constructor to create instances when deserializing.
        /// </summary>
        public UserResourcesQueryRequest()
        {
        }

        /// <summary>
        /// Both value constructors fix the direction to Forward; this one starts from an encoded
        /// cursor token, and the next one from a cursor object.
        /// </summary>
        public UserResourcesQueryRequest(int pageSize, string cursorToken) : base(pageSize, PageDirection.Forward, cursorToken)
        {
        }

        public UserResourcesQueryRequest(int pageSize, UserResourcePageCursor cursor) : base(pageSize, PageDirection.Forward, cursor)
        {
        }

        /// <summary>
        /// Tags 1 to 3 are the protobuf field numbers for the flags, and changing them breaks
        /// reading requests serialized with the old numbers.
        /// </summary>
        [ProtoMember(1)]
        public bool IncludeImages { get; set; }
  
        [ProtoMember(2)]
        public bool IncludeSearchCounts { get; set; }
        
        [ProtoMember(3)]
        public bool IncludeBreadcrumb { get; set; }

        public override void PrepareForExecution(IReadOnlyDictionary<string, ColumnInfo> allColumns = null, List<HierarchyCommon.RepositoryField> repositoryFields = null, bool useCommonName = false, Dictionary<string, string> columnsByCommonName = null)
        {
            base.PrepareForExecution(allColumns, repositoryFields, useCommonName, columnsByCommonName);
        }

        protected override void EnsureUniqueSelectors()
        {
            // Duplicates are judged on the (SelectorType, SelectorItem) pair only; the message
            // lists each repeated pair once, as "(Type: A, Item: B)".
            if (HasDuplicateSelectors(RequestedSelectors, out var duplicateSelectors))
            {
                throw new InvalidOperationException($"Duplicate selectors found: {string.Join(", ", duplicateSelectors.Select(s => $"(Type: {s.Item1}, Item: {s.Item2})"))}");
            }
        }

        internal static bool HasDuplicateSelectors(IEnumerable<UserResourceSelector> selectors, out IEnumerable<(MyUserResourceType type, MyUserResourceItem item)> duplicateSelectors)
        {
            // The query is deferred: Any stops at the first duplicate group, and enumerating
            // duplicateSelectors again (as string.Join does) regroups the whole sequence.
            duplicateSelectors = selectors.GroupBy(s => (s.SelectorType, s.SelectorItem)).Where(g => g.Count() > 1).Select(g => g.Key);

            return duplicateSelectors.Any();
        }

        protected override void EnsureValidCursor()
        {
            // Base checks run first; a cursor whose selectors don't match is then dropped by
            // setting Cursor to null, not by throwing.
            base.EnsureValidCursor();

            if (Cursor != null)
            {
                if (!IsCompatibleWithCursor(Cursor))
                {
                    Cursor = null;
                }
            }
        }

        protected override bool IsCompatibleWithCursor(UserResourcePageCursor cursor)
        {
            // SequenceEqual is order-sensitive and uses UserResourceSelector equality, so a cursor
            // built for selectors [A, B] doesn't match a request for [B, A] and is discarded.
            return cursor != null
                && base.IsCompatibleWithCursor(cursor)
                && cursor.AppliedSelectors.SequenceEqual(RequestedSelectors);
        }

        public override string ToString()
        {
            var cursorTokenString = CursorToken;

            // When the cursor field holds a cursor, its ToString replaces the raw CursorToken
            // text.
            if (cursor != null)
            {
                cursorTokenString = cursor.ToString();
            }

            return $"[{nameof(UserResourcesQueryRequest)}]:\r\n{nameof(PageSize)}='{PageSize}', \r\n{nameof(CursorToken)}=[{cursorTokenString}], \r\n{nameof(Direction)}=[{Direction}], \r\n{nameof(RequestedSelectors)}=[{RequestedSelectors.ToStringEx()}], \r\n{nameof(RequestedFilters)}=[{RequestedFilters.ToStringEx()}], \r\n{nameof(RequestedSorts)}=[{RequestedSorts.ToStringEx()}], \r\n{nameof(IncludeImages)}='{IncludeImages}', \r\n{nameof(IncludeSearchCounts)}='{IncludeSearchCounts}',\r\n{nameof(IncludeBreadcrumb)}='{IncludeBreadcrumb}'";
        }
    }
}
