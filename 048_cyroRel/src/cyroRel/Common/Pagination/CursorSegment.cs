using System.Xml.Schema;
using Nornenia.Unify.Common;
using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    /// <summary>
    /// Represents a segment of a cursor with associated fields and a selector for pagination.
    /// </summary>
    /// <typeparam name="TSelector">The type of the selector.</typeparam>
    /// <typeparam name="TEnum">The type of the selector's enum.</typeparam>
    [ProtoContract]
    [ProtoInclude(100, typeof(BrowseCursorSegment))]
    [ProtoInclude(101, typeof(UserResourceCursorSegment))]
    public abstract class CursorSegment<TSelector, TEnum>
        where TSelector : SelectorBase<TEnum>
        where TEnum : Enum
    {
        /// <summary>
        /// Gets or sets the list of cursor fields associated with this segment.
        /// </summary>
        [ProtoMember(1)]
        public List<CursorField> CursorFields { get; set; } = new List<CursorField>();

        /// <summary>
        /// Initializes a new instance of the CursorSegment class.
        /// </summary>
        protected CursorSegment()
        {
        }

        /// <summary>
        /// Initializes a new instance of the CursorSegment class with the specified cursor fields and selector.
        /// </summary>
        /// <param name="cursorFields">The list of cursor fields.</param>
        /// <param name="selector">The selector associated with this segment.</param>
        /// <exception cref="ArgumentNullException">Thrown when cursorFields or selector is null.</exception>
        protected CursorSegment(List<CursorField> cursorFields, TSelector selector)
        {
            // Both arguments are required here; the parameterless constructor leaves Selector null
            // for deserializers.
            this.CursorFields = cursorFields ?? throw new ArgumentNullException(nameof(cursorFields));
            this.Selector = selector ?? throw new ArgumentNullException(nameof(selector));
        }

        /// <summary>
        /// Gets or sets the selector associated with this segment.
        /// </summary>
        [ProtoMember(2)]
        public TSelector Selector { get; set; }
    }
}
