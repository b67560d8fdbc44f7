using System.Xml.Schema;
using Nornenia.Unify.Common;
using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    /// <summary>
    /// Represents a page cursor containing information about the current position in a paginated result set.
    /// </summary>
    /// <typeparam name="TSegment">The type of the cursor segment.</typeparam>
    /// <typeparam name="TSelector">The type of the selector.</typeparam>
    /// <typeparam name="TEnum">The type of the selector's enum.</typeparam>
    [ProtoContract]
    [ProtoInclude(100, typeof(BrowsePageCursor))]
    [ProtoInclude(101, typeof(UserResourcePageCursor))]
    public abstract class PageCursor<TSegment, TSelector, TEnum> : IPageCursor where TSegment : CursorSegment<TSelector, TEnum>
                                                     where TSelector : SelectorBase<TEnum>
                                                     where TEnum : Enum
    {
        /// <summary>
        /// Ensures that each selector appears in only one segment.
        /// </summary>  
        internal abstract void EnsureUniqueSegmentSelectors();

        /// <summary>
        /// Gets a list of cursor fields with the given selector. 
        /// </summary>
        /// <param name="selector">The selector to filter by</param>
        public abstract bool TryGetCursorFields(TSelector selector, out List<CursorField> cursorFields);

        /// <summary>
        /// Ensures the given selector has it cursor fields set or updated. 
        /// </summary>
        /// <param name="selector">The selector to update</param>
        public abstract void AddOrUpdateCursorFields(TSelector selector, List<CursorField> cursorFields);

        /// <summary>
        /// Initializes a new instance of the PageCursor class.
        /// </summary>
        protected PageCursor()
        {
        }

        /// <summary>
        /// Gets or sets the list of segments associated with this cursor.
        /// </summary>
        [ProtoMember(1)]
        public List<TSegment> Segments { get; set; } = new List<TSegment>();

        /// <summary>
        /// Gets or sets the list of applied filters relevant on the next page.
        /// </summary>
        [ProtoMember(2)]
        public List<DocListFilter> AppliedFilters { get; set; } = new();

        /// <summary>
        /// Gets or sets the list of applied sorts relevant on the next page.
        /// </summary>
        [ProtoMember(3)]
        public List<DocListSort> AppliedSorts { get; set; } = new();

        /// <summary>
        /// Gets or sets the list of selectors corresponding to each cursor field.
        /// </summary>
        [ProtoMember(4)]
        public List<TSelector> AppliedSelectors { get; set; } = new();


        /// <summary>
        /// Retrieves the cursor fields associated with each selector.
        /// This method extracts the cursor fields from each segment based on the associated selector.
        /// </summary>
        /// <returns>A dictionary mapping selectors to their corresponding cursor fields.</returns>
        public Dictionary<TSelector, List<CursorField>> GetCursorFieldsBySelector()
        {
            // Keys use TSelector equality. UserResourceSelector overrides it, so two equal
            // selectors would collapse to one key.
            Dictionary<TSelector, List<CursorField>> cursorFieldsBySelector = new Dictionary<TSelector, List<CursorField>>();

            foreach (TSegment segment in Segments)
            {
                // Segments without a selector or without fields are left out. Each list is copied
                // so callers cannot change the cursor.
                if (segment is CursorSegment<TSelector, TEnum> typedSegment && typedSegment.Selector is not null && segment.CursorFields != null)
                {
                    cursorFieldsBySelector[segment.Selector] = new List<CursorField>(segment.CursorFields);
                }
            }

            return cursorFieldsBySelector;
        }
    }
}
