using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    /// <summary>
    /// Has no ProtoContract of its own; protobuf-net relies on the ProtoInclude on CursorSegment to
    /// reach it.
    /// </summary>
    [ProtoContract] // protobuf-net 3 does not reach a subtype without its own contract ("No serializer for type BrowseCursorSegment")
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
