using System.Data.Common;
using System.Text.Json.Serialization;
using System.Xml.Schema;
using HierarchyCommon;
using Nornenia;
using Nornenia.DB;
using Nornenia.Unify.Common;
using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    /// <summary>
    /// Represents a request for a paged query with cursor-based pagination.
    /// </summary>
    /// <typeparam name="TSegment">The type of the cursor segment.</typeparam>
    /// <typeparam name="TSelector">The type of the selector.</typeparam>
    /// <typeparam name="TEnum">The type of the selector's enum.</typeparam>
    /// <typeparam name="TCursorMetadata">The type of the cursor metadata.</typeparam>
    [ProtoContract]
    [ProtoInclude(100, typeof(BrowseQueryRequest))]
    [ProtoInclude(101, typeof(UserResourcesQueryRequest))]
    public abstract class PagedQueryRequest<TSegment, TSelector, TEnum, TCursorMetadata>
        where TSegment : CursorSegment<TSelector, TEnum>
        where TSelector : SelectorBase<TEnum>
        where TEnum : Enum
        where TCursorMetadata : PageCursor<TSegment, TSelector, TEnum>
    {
        /// <summary>
        /// The token and the decoded cursor are kept in step: setting one clears or refills the
        /// other, and the decoded form is built only on demand.
        /// </summary>
        private string? cursorToken;

        [ProtoIgnore]
        [JsonIgnore]
        protected TCursorMetadata? cursor;


        // Abstract method that must be implemented by derived classes
        protected abstract void EnsureUniqueSelectors();

        /// <summary>
        /// Gets or sets the list of selectors to be applied in the query.
        /// </summary>
        [ProtoMember(4)]
        public List<TSelector> RequestedSelectors { get; set; } = new List<TSelector>();

        /// <summary>
        /// Gets or sets the list of filters to be applied in the query.
        /// </summary>
        [ProtoMember(5)]
        public List<DocListFilter> RequestedFilters { get; set; } = new();

        /// <summary>
        /// Gets or sets the list of sorts to be applied in the query.
        /// </summary>
        [ProtoMember(6)]
        public List<DocListSort> RequestedSorts { get; set; } = new();

        /// <summary>
        /// Initializes a new instance of the PagedQueryRequest class.
        /// </summary>
        public PagedQueryRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PagedQueryRequest class with the specified page size, direction, and cursor token.
        /// </summary>
        /// <param name="pageSize">The page size.</param>
        /// <param name="direction">The page direction.</param>
        /// <param name="cursorToken">The cursor token.</param>
        public PagedQueryRequest(int pageSize, PageDirection direction, string? cursorToken)
        {
            // Copies the arguments into locals and then assigns them; the result is the same as a
            // direct assignment.
            int assignedPageSize = pageSize;
            PageDirection assignedDirection = direction;
            string? assignedCursorToken = cursorToken;

            this.PageSize = assignedPageSize;
            this.Direction = assignedDirection;
            this.CursorToken = assignedCursorToken;
        }

        /// <summary>
        /// Initializes a new instance of the PagedQueryRequest class with the specified page size, direction, and cursor.
        /// </summary>
        /// <param name="pageSize">The page size.</param>
        /// <param name="direction">The page direction.</param>
        /// <param name="cursor">The cursor.</param>
        public PagedQueryRequest(int pageSize, PageDirection direction, TCursorMetadata cursor)
        {
            // Assigning Cursor also serializes it into CursorToken straight away.
            int assignedPageSize = pageSize;
            PageDirection assignedDirection = direction;
            TCursorMetadata assignedCursor = cursor;

            this.PageSize = assignedPageSize;
            this.Direction = assignedDirection;
            this.Cursor = assignedCursor;
        }

        /// <summary>
        /// Gets the page size.
        /// </summary>
        [ProtoMember(1)]
        public int PageSize { get; }

        /// <summary>
        /// Gets or sets the cursor.
        /// </summary>
        internal TCursorMetadata? Cursor
        {
            get
            {
                // A token that decodes to null is decoded again on every read, since a null cached
                // cursor cannot be told apart from one not loaded yet.
                if (cursor is null)
                {
                    cursor = CursorSerializer.DeserializeFromBase64<TCursorMetadata>(this.cursorToken);
                }

                return this.cursor;
            }
            set
            {
                // A null cursor serializes to a null token, so after a reset IsFirstPage becomes
                // true.
                var cursorToken = CursorSerializer.SerializeToBase64<TCursorMetadata>(value);
                this.cursorToken = cursorToken;
                this.cursor = value;
            }
        }

        /// <summary>
        /// Gets or sets the cursor token.
        /// </summary>
        [ProtoMember(2)]
        public string? CursorToken
        {
            get
            {
                return cursorToken;
            }
            set
            {
                cursorToken = value;
                // Clears the cached cursor so the next read decodes the new token.
                this.cursor = null;
            }
        }

        /// <summary>
        /// Gets or sets the page direction.
        /// </summary>
        [ProtoMember(3)]
        public PageDirection Direction { get; set; }

        /// <summary>
        /// Indicates whether the query is for the first page.
        /// </summary>
        public bool IsFirstPage
        {
            get
            {
                // A cursor that was dropped as incompatible also leaves the token empty, so the
                // request then falls back to the first page.
                return string.IsNullOrEmpty(this.CursorToken);
            }
        }

        /// <summary>
        /// Validates if the cursor is compatible with the request.
        /// </summary>
        /// <param name="cursor">The cursor.</param>
        /// <returns>True if the cursor is compatible, otherwise false.</returns>
        protected virtual bool IsCompatibleWithCursor(TCursorMetadata cursor)
        {
            // Filters and sorts must match in the same order. SequenceEqual uses the element
            // types' own equality.
            return cursor != null &&
                   cursor.AppliedFilters.SequenceEqual(this.RequestedFilters) &&
                   cursor.AppliedSorts.SequenceEqual(this.RequestedSorts);
        }


        /// <summary>
        /// Order matters: the request is validated first, then duplicates are checked, and only
        /// then is a mismatched cursor thrown away. The column arguments are not used at this
        /// level.
        /// </summary>
        public virtual void PrepareForExecution(
            IReadOnlyDictionary<string, ColumnInfo>? allColumns = null, 
            List<RepositoryField>? repositoryFields = null, 
            bool useCommonName = false, 
            Dictionary<string,string>? columnsByCommonName = null)
        {
            if (this.RequestedSelectors is null)
            {
                throw new InvalidOperationException($"{nameof(RequestedSelectors)} cannot be null.");
            }

            if (this.RequestedSelectors.Count == 0)
            {
                throw new InvalidOperationException("At least one selector must be specified in RequestedSelectors.");
            }

            if (this.PageSize <= 0)
            {
                throw new InvalidOperationException("PageSize must be greater than zero.");
            }

            this.EnsureUniqueSelectors();

            // Reading Cursor here decodes the token, so a malformed token fails at this step.
            this.Cursor?.EnsureUniqueSegmentSelectors();

            this.EnsureUniqueSortFields();

            this.EnsureValidCursor();
        }

        protected virtual void EnsureValidCursor()
        {
            // Passing null is fine: IsCompatibleWithCursor returns false, and Cursor is then set
            // to null, which clears the token.
            if (!this.IsCompatibleWithCursor(Cursor!))
            {
                Cursor = null;
            }
        }

        private void EnsureUniqueSortFields()
        {
            // Sort names are compared ignoring case, so two sorts named Name and NAME are
            // duplicates.
            var obsoleteSorts = this.RequestedSorts
                .GroupBy(s => s.PropertyName, StringComparer.InvariantCultureIgnoreCase)
                .Where(g => g.Count() > 1)
                .Select(g => g.Key);

            if (obsoleteSorts.Any())
            {
                throw new InvalidOperationException($"Duplicate sort fields found: {string.Join(", ", obsoleteSorts)}. Each sort field must be unique.");
            }
        }

        /// <summary>
        /// Returns a string that represents the current PagedQueryRequest instance, including its fields.
        /// </summary>
        /// <returns>A string containing the names and values of all properties in the PagedQueryRequest instance.</returns>
        public override string ToString()
        {
            string cursorString = this.CursorToken;
            if (cursor != null)
            {
                cursorString = cursor.ToString();
            }

            return $"{nameof(PagedQueryRequest<TSegment, TSelector, TEnum, TCursorMetadata>)}: (\r\n" +
                   $"{nameof(PageSize)}='{PageSize}', \r\n" +
                   $"{nameof(CursorToken)}=[{cursorString}], \r\n" +
                   $"{nameof(RequestedFilters)}=[{RequestedFilters.ToStringEx()}], \r\n" +
                   $"{nameof(RequestedSorts)}=[{RequestedSorts.ToStringEx()}]\r\n" +
                   $")";
        }
    }
}
