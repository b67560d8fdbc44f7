/*
 * Abstract protobuf-net base holding the enum value for the kind of content a selector picks.
 * BrowseSelector and UserResourceSelector are reached through ProtoInclude tags 100 and 101.
 */
using System.Xml.Schema;
using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    /// <summary>
    /// Base class representing a selector.
    /// </summary>
    /// <typeparam name="TEnum"></typeparam>
    [ProtoContract]
    [ProtoInclude(100, typeof(BrowseSelector))]
    [ProtoInclude(101, typeof(UserResourceSelector))]
    public abstract class SelectorBase<TEnum>
        where TEnum : Enum
    {
        protected SelectorBase()
        {
            // default(TEnum) is the enum's zero value.
            this.SelectorType = default(TEnum);
        }

        protected SelectorBase(TEnum selectorType)
        {
            this.SelectorType = selectorType;
        }

        [ProtoMember(1)]
        public TEnum SelectorType { get; set; }
    }
}
