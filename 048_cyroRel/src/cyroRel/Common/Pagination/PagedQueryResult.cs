using System.Xml.Schema;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    /// <summary>
    /// Represents the result of a paged query.
    /// </summary>
    /// <typeparam name="TItem">The type of the item.</typeparam>
    /// <typeparam name="TSegment">The type of the cursor segment.</typeparam>
    /// <typeparam name="TSelector">The type of the selector.</typeparam>
    /// <typeparam name="TEnum">The type of the selector's enum.</typeparam>
    /// <typeparam name="TCursor">The type of the cursor.</typeparam>
    [ProtoContract]
    [ProtoInclude(100, typeof(BrowseQueryResult))]
    [ProtoInclude(101, typeof(UserResourcesQueryResult))]
    public abstract class PagedQueryResult<TItem, TSegment, TSelector, TEnum, TCursor>
        where TItem : class
        where TSegment : CursorSegment<TSelector, TEnum>
        where TSelector : SelectorBase<TEnum>
        where TEnum : Enum
        where TCursor : PageCursor<TSegment, TSelector, TEnum>
    {
        /// <summary>
        /// Gets or sets the list of items in the current page.
        /// </summary>
        [ProtoMember(1)]
        public List<TItem> Items { get; set; } = new();

        /// <summary>
        /// Gets or sets the cursor for the next page.
        /// </summary>
        [ProtoIgnore]
        [JsonIgnore]
        internal TCursor? NextPageCursor 
        { 
            get
            {
                // Decoded lazily, and kept in step with the token just as the request's cursor is.
                if (nextPageCursor is null)
                {
                    nextPageCursor = CursorSerializer.DeserializeFromBase64<TCursor>(this.nextPageCursorToken);
                }

                return this.nextPageCursor;
            }
            set
            {
                var cursorToken = CursorSerializer.SerializeToBase64<TCursor>(value);
                this.nextPageCursorToken = cursorToken;
                this.nextPageCursor = value;
            }
        }

        /// <summary>
        /// Gets or sets the cursor for the next page.
        /// </summary>
        [ProtoMember(2)]
        public string? NextPageCursorToken
        {
            get
            {
                return nextPageCursorToken;
            }
            set
            {
                nextPageCursorToken = value;
               // Clears the cached cursor so it is rebuilt from the new token.
               this.nextPageCursor = null;
            }
        }

        private string? nextPageCursorToken;
        private TCursor? nextPageCursor;

        protected PagedQueryResult()
        {
        }

        /// <summary>
        /// Checks if there is a next page available.
        /// </summary>
        /// <returns>True if there is a next page; otherwise, false.</returns>
        public bool HasNextPage 
        { 
            get
            {
                // Any non-empty token means there is a next page; the token itself is not checked.
                return !string.IsNullOrEmpty(this.NextPageCursorToken);
            }
        }

        public override string ToString()
        {
            // Prints the decoded cursor only when it has already been loaded, so ToString never
            // decodes the token.
            string cursorString = this.NextPageCursorToken;
            if (nextPageCursor != null)
            {
                cursorString = nextPageCursor.ToString();
            }

            // Items can be null after being set explicitly or after deserialization.
            int itemsCount = Items?.Count ?? 0;
            StringBuilder sb = new StringBuilder();
            sb.Append($"PagedQueryResult:");
            sb.Append($"Items.Count = {itemsCount}, ");
            sb.Append($"NextCursor = {cursorString}, ");
            sb.Append($"HasNextPage = {this.HasNextPage}");

            return sb.ToString();
        }
    }
}
