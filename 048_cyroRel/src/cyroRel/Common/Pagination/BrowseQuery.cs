using System.Collections.Generic;
using System.Data.Common;
using System.Xml.Schema;
using System.Xml.Serialization;
using HierarchyCommon;
using Nornenia;
using Nornenia.DB;
using Nornenia.Unify.Common;
using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    /// <summary>
    /// Kind of content a browse request pages through; each value may appear in only one selector
    /// per request.
    /// </summary>
#if DUPLICATE_BROWSETYPE // second declaration of BrowseType (Pagination/BrowseType.cs is the one built)
    public enum BrowseType
    {
        Folders,
        Categories,
        Data
    }
#endif

    /// <summary>
    /// Carries no members of its own; the selector type is serialized through the SelectorBase
    /// contract.
    /// </summary>
    [ProtoContract]
    public class BrowseSelector : SelectorBase<BrowseType>
    {
        public BrowseSelector() : base()
        {

        }

        public BrowseSelector(BrowseType type) : base(type)
        {

        }

        // value equality like UserResourceSelector: IsCompatibleWithCursor compares the decoded cursor's selectors by SequenceEqual
        public override bool Equals(object? obj) => obj is BrowseSelector other && this.SelectorType == other.SelectorType;
        public override int GetHashCode() => this.SelectorType.GetHashCode();
    }

    /// <summary>
    /// Browse request for one item; a cursor is reused only when its item, selectors, filters and
    /// sorts all match this request.
    /// </summary>
    [ProtoContract]
    public class BrowseQueryRequest : PagedQueryRequest<BrowseCursorSegment, BrowseSelector, BrowseType, BrowsePageCursor>
    {
        public BrowseQueryRequest() : base()
        {

        }

        /// <summary>
        /// The token is decoded lazily, only when the Cursor property is first read.
        /// </summary>
        public BrowseQueryRequest(string itemUri, int pageSize, PageDirection direction, string cursorToken) : base(pageSize, direction, cursorToken)
        {
            this.ItemUri = itemUri;
        }

        public BrowseQueryRequest(string itemUri, int pageSize, PageDirection direction, BrowsePageCursor cursor) : base(pageSize, direction, cursor)
        {
            this.ItemUri = itemUri;
        }

        /// <summary>
        /// Getter-only: protobuf-net fills it through its backing field on the way in, JSON cannot
        /// set it; the two constructors are the only writers shown.
        /// </summary>
        [ProtoMember(1)]
        public string ItemUri { get; }

        /// <summary>
        /// Selectors are compared in order with SequenceEqual, so the same selectors in a different
        /// order count as a mismatch. The item URI compare ignores case.
        /// </summary>
        protected override bool IsCompatibleWithCursor(BrowsePageCursor cursor)
        {
            return cursor != null && base.IsCompatibleWithCursor(cursor) &&
                   cursor.AppliedSelectors.SequenceEqual(this.RequestedSelectors) &&
                   string.Equals(cursor.ItemUri, this.ItemUri, StringComparison.InvariantCultureIgnoreCase);
        }

        public override void PrepareForExecution(
            IReadOnlyDictionary<string, ColumnInfo> allColumns = null,
            List<RepositoryField> repositoryFields = null,
            bool useCommonName = false,
            Dictionary<string, string> columnsByCommonName = null)
        {
            base.PrepareForExecution(allColumns, repositoryFields, useCommonName, columnsByCommonName);
        }

        /// <summary>
        /// The base check already drops an incompatible cursor; the extra check here runs against
        /// whatever cursor is left, so after a reset Cursor is null and the check is skipped.
        /// </summary>
        protected override void EnsureValidCursor()
        {
            base.EnsureValidCursor();

            if (Cursor != null && !this.IsCompatibleWithCursor(Cursor))
            {
                Cursor = null;
            }
        }

        /// <summary>
        /// Prints the decoded cursor when one is loaded, otherwise the raw token. Sorts are not
        /// listed, unlike the base ToString.
        /// </summary>
        public override string ToString()
        {
            string cursorString = this.CursorToken;
            if (cursor != null)
            {
                cursorString = cursor.ToString();
            }

            return $"{nameof(BrowseQueryRequest)}: (\r\n" +
                   $"               {nameof(PageSize)}='{PageSize}', \r\n" +
                   $"               {nameof(CursorToken)}=[{cursorString}], \r\n" +
                   $"               {nameof(RequestedFilters)}=[{RequestedFilters.ToStringEx()}], \r\n" +
                   $"               )";
        }

        /// <summary>
        /// Null selectors are skipped, so only two non-null selectors with the same BrowseType
        /// count as duplicates.
        /// </summary>
        protected override void EnsureUniqueSelectors()
        {
            var duplicates = this.RequestedSelectors
                .Where(s => s != null)
                .GroupBy(s => s.SelectorType)
                .Where(g => g.Count() > 1)
                .Select(g => g.Key);

            if (duplicates.Any())
            {
                throw new InvalidOperationException($"Duplicate selectors found: {string.Join(", ", duplicates)}. Each BrowseSelector must be unique.");
            }
        }
    }

    [ProtoContract]
    public class BrowseQueryResult : PagedQueryResult<Nornenia.Unify.Common.TreeItem, BrowseCursorSegment, BrowseSelector, BrowseType, BrowsePageCursor>
    {
        public BrowseQueryResult() : base()
        {

        }
    }
}
