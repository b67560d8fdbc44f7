/*
 * A selector naming both a user resource list (SelectorItem) and the kind of entry in it (the
 * inherited SelectorType). Create maps a link type and a link item type onto such a pair. Value
 * equality on both fields lets selectors serve as dictionary keys and compare equal after a cursor
 * is decoded. SelectorItem is protobuf member 1 of this subtype, while SelectorType is member 1 of
 * the base contract.
 */
using Nornenia;
using Nornenia.Archive.API;
using Nornenia.DB;
using Nornenia.Unify.Common;
using ProtoBuf;
using cyroRel.Utils;

namespace cyroRel.Common.Pagination
{
    /// <summary>
    /// Represents a selector for a user resource, such as Favorite, Recent, Subscription, or Share.
    /// </summary>
    [ProtoContract]
    public class UserResourceSelector : SelectorBase<MyUserResourceType>
    {
        public UserResourceSelector() : base() { }

        public UserResourceSelector(MyUserResourceItem item, MyUserResourceType type) : base(type)
        {
            this.SelectorItem = item;
        }

        [ProtoMember(1)]
        public MyUserResourceItem SelectorItem { get; set; }

        public static UserResourceSelector Create(LinkType linkType, LinkItemType linkItemType)
        {
            // The link type becomes SelectorItem and the item type becomes SelectorType, with Item
            // mapped to Folder and SearchForm to Search. For example, (Recent, SearchForm) gives
            // item Recent and type Search. Share has no SearchForm case, so (Share, SearchForm),
            // like any other unlisted pair, throws.
            UserResourceSelector result = (linkType, linkItemType) switch
            {
                (LinkType.Share, LinkItemType.Item) => new UserResourceSelector(MyUserResourceItem.Share, MyUserResourceType.Folder),
                (LinkType.Share, LinkItemType.Document) => new UserResourceSelector(MyUserResourceItem.Share, MyUserResourceType.Document),
                (LinkType.Favorite, LinkItemType.Item) => new UserResourceSelector(MyUserResourceItem.Favorite, MyUserResourceType.Folder),
                (LinkType.Favorite, LinkItemType.Document) => new UserResourceSelector(MyUserResourceItem.Favorite, MyUserResourceType.Document),
                (LinkType.Favorite, LinkItemType.SearchForm) => new UserResourceSelector(MyUserResourceItem.Favorite, MyUserResourceType.Search),
                (LinkType.Recent, LinkItemType.Item) => new UserResourceSelector(MyUserResourceItem.Recent, MyUserResourceType.Folder),
                (LinkType.Recent, LinkItemType.Document) => new UserResourceSelector(MyUserResourceItem.Recent, MyUserResourceType.Document),
                (LinkType.Recent, LinkItemType.SearchForm) => new UserResourceSelector(MyUserResourceItem.Recent, MyUserResourceType.Search),
                (LinkType.Subscription, LinkItemType.Item) => new UserResourceSelector(MyUserResourceItem.Subscription, MyUserResourceType.Folder),
                (LinkType.Subscription, LinkItemType.Document) => new UserResourceSelector(MyUserResourceItem.Subscription, MyUserResourceType.Document),
                (LinkType.Subscription, LinkItemType.SearchForm) => new UserResourceSelector(MyUserResourceItem.Subscription, MyUserResourceType.Search),
                _ => throw new InvalidOperationException($"Unsupported link type and item type combination: {linkType}, {linkItemType}")
            };
            return result;
        }

        /// <summary>
        /// Any object that is not a UserResourceSelector, including null, is unequal.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj is not UserResourceSelector other)
            {
                return false;
            }

            return this.SelectorItem == other.SelectorItem &&
                   this.SelectorType == other.SelectorType;
        }

        public override int GetHashCode()
        {
            // Uses the same two fields as Equals, each passed through CommonHelper.ROL with its
            // own count before the XOR, so equal selectors get equal hashes.
            return
                CommonHelper.ROL(CommonHelper.SafeGetHashCode(SelectorItem), 1) ^
                CommonHelper.ROL(CommonHelper.SafeGetHashCode(SelectorType), 2);
        }

        public override string ToString()
        {
            return $"[{nameof(UserResourceSelector)}]: " +
                   $"{nameof(SelectorItem)}='{this.SelectorItem}', {nameof(SelectorType)}='{this.SelectorType}'";
        }
    }
}
