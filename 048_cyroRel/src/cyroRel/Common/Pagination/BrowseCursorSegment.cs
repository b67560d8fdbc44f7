using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    /// <summary>
    /// Has no ProtoContract of its own; protobuf-net relies on the ProtoInclude on CursorSegment to
    /// reach it.
    /// </summary>
    public class BrowseCursorSegment : CursorSegment<BrowseSelector, BrowseType>
    {
        public BrowseCursorSegment() : base()
        {

        }

        public BrowseCursorSegment(List<CursorField> cursorFields, BrowseSelector selector) : base(cursorFields, selector)
        {
        }
    }
}
