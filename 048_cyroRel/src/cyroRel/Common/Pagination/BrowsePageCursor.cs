/*
 * Keeps one cursor segment per BrowseType for a browse request, plus the URI of the browsed item,
 * in a protobuf-serialized cursor. Segments are matched by SelectorType alone.
 * AddOrUpdateCursorFields writes a copy of the given fields into the matching segment or a new
 * one, and TryGetCursorFields reads them back. EnsureUniqueSegmentSelectors throws when a cursor
 * holds two segments for one type.
 */
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Schema;
using Nornenia;
using Nornenia.DB;
using Nornenia.Unify.Common;
using ProtoBuf;
using TreeItem = Nornenia.Unify.Common.TreeItem;

namespace cyroRel.Common.Pagination
{
    [ProtoContract]
    public class BrowsePageCursor : PageCursor<BrowseCursorSegment, BrowseSelector, BrowseType>
    {
        public BrowsePageCursor() : base()
        {
        }

        /// <summary>
        /// Gets or sets the URI of the item being browsed.
        /// </summary>
        [ProtoMember(1)]
        public string? ItemUri { get; set; }

        /// <summary>
        /// Returns the segment's own list, not a copy, so changes to it alter the cursor. A segment
        /// found with zero fields counts as a miss and yields a fresh empty list.
        /// </summary>
        public override bool TryGetCursorFields(BrowseSelector selector, out List<CursorField> cursorFields)
        {
            var segment = this.Segments.FirstOrDefault(s => s.Selector != null && selector != null &&
                                                            s.Selector.SelectorType == selector.SelectorType);
            if (segment is not null && segment.CursorFields.Count > 0)
            {
                cursorFields = segment.CursorFields;
                return true;
            }

            cursorFields = [];
            return false;
        }

        public override void AddOrUpdateCursorFields(BrowseSelector selector, List<CursorField> cursorFields)
        {
            var segment = this.Segments.FirstOrDefault(s => s.Selector != null && selector != null &&
                                                            s.Selector.SelectorType == selector.SelectorType);
            // With no match, which includes a null selector argument, a new segment is appended. A
            // later call for the same type then updates that segment instead of adding another.
            if (segment is null)
            {
                segment = new BrowseCursorSegment
                {
                    CursorFields = new List<CursorField>(cursorFields),
                    Selector = selector
                };
                this.Segments.Add(segment);
            }
            else
            {
                segment.CursorFields = new List<CursorField>(cursorFields);
            }
        }

        internal override void EnsureUniqueSegmentSelectors()
        {
            if (this.Segments is null)
            {
                return;
            }

            // Segments with a null selector are left out. With two segments of one type and one of
            // another, the message names only the repeated type, once.
            var duplicates = this.Segments
                .Where(s => s.Selector != null)
                .GroupBy(s => s.Selector.SelectorType)
                .Where(g => g.Count() > 1)
                .Select(g => g.Key);

            if (duplicates.Any())
            {
                throw new InvalidOperationException($"Duplicate selectors found across cursor segments: {string.Join(", ", duplicates)}. Each BrowseSelector must appear only once across all segments.");
            }
        }
    }
}
