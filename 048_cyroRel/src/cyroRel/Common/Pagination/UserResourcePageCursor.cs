/*
 * Defines the user-resource cursor, whose segments are keyed by the pair of SelectorType and
 * SelectorItem rather than by type alone, so one type can keep separate positions for each
 * resource list. AddOrUpdateCursorFields stores a copy of the fields under that pair, and
 * TryGetCursorFields returns the stored list. EnsureUniqueSegmentSelectors rejects a cursor whose
 * segments repeat a pair. Both types override ToString to print their selectors, fields, filters
 * and sorts.
 */
using System.Xml.Schema;
using Nornenia.Unify.Common;
using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    [ProtoContract]
    public class UserResourceCursorSegment : CursorSegment<UserResourceSelector, MyUserResourceType>
    {
        public UserResourceCursorSegment() : base()
        {
        }

        public UserResourceCursorSegment(List<CursorField> cursorFields, UserResourceSelector selector) : base(cursorFields, selector)
        {
        }

        public override string ToString()
        {
            return $"[{nameof(UserResourceCursorSegment)}]: " +
                   $"{nameof(Selector)}=[{Selector.ToStringEx()}], " +
                   $"{nameof(CursorFields)}=[{CursorFields.ToStringEx()}]";
        }
    }

    [ProtoContract]
    public class UserResourcePageCursor : PageCursor<UserResourceCursorSegment, UserResourceSelector, MyUserResourceType>
    {
        public UserResourcePageCursor() : base()
        {
        }

        /// <summary>
        /// Returns the segment's own list rather than a copy. A segment with zero fields is treated
        /// as absent, and an empty list is handed back.
        /// </summary>
        public override bool TryGetCursorFields(UserResourceSelector selector, out List<CursorField> cursorFields)
        {
            var segment = this.Segments.FirstOrDefault(s => s.Selector.SelectorType == selector.SelectorType &&
                                                            s.Selector.SelectorItem == selector.SelectorItem);
            if (segment is not null && segment.CursorFields.Count > 0)
            {
                cursorFields = segment.CursorFields;
                return true;
            }

            cursorFields = [];
            return false;
        }

        public override void AddOrUpdateCursorFields(UserResourceSelector selector, List<CursorField> cursorFields)
        {
            // The comparer matches on the same two fields as the lookup in TryGetCursorFields, so
            // a pair stored here is found there.
            var selectorEqualityComparer = new UserResourceSelectorEqualityComparer();
            var segment = this.Segments.FirstOrDefault(s => selectorEqualityComparer.Equals(s.Selector, selector));
            if (segment is null)
            {
                // The segment constructor throws on a null selector. The fields are copied, so
                // later changes to the caller's list do not reach the cursor.
                segment = new UserResourceCursorSegment(new List<CursorField>(cursorFields), selector);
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

            if (UserResourcesQueryRequest.HasDuplicateSelectors(this.Segments.Select(s => s.Selector), out var duplicates))
            {
                // Each duplicate is printed as its type and item, e.g. (Type: Folder, Item:
                // Favorite).
                var duplicatesString = string.Join(", ", duplicates.Select(s => $"(Type: {s.type}, Item: {s.item})"));
                throw new InvalidOperationException($"Duplicate selectors found across cursor segments: {duplicatesString}. Each UserResourceSelector must appear only once across all segments.");
            }
        }


        public override string ToString()
        {
            return $"[{nameof(UserResourcePageCursor)}]: " +
                   $"{nameof(Segments)}=[{Segments.ToStringEx()}], " +
                   $"{nameof(AppliedSelectors)}=[{this.AppliedSelectors.ToStringEx()}], " +
                   $"{nameof(AppliedFilters)}=[{this.AppliedFilters.ToStringEx()}], " +
                   $"{nameof(AppliedSorts)}=[{this.AppliedSorts.ToStringEx()}]";
        }
    }
}
