/*
 * Describes the deepest item of a breadcrumb, which may sit several levels below the breadcrumb's
 * own URI. It holds that item's URI string, display name, tooltip and deleted state, serialized
 * like BreadcrumbData. BreadcrumbData.Parts compares this item's parsed URI depth with its own to
 * decide which leaf parts to append.
 */
using Nornenia.Unify.CommonItemURI;
using System.Runtime.Serialization;
using cyroRel.Utils;
using ProtoBuf;

namespace cyroRel.Common
{
    [DataContract]
    [ProtoContract]
    public class BreadcrumbDataLeaf
    {
        [ProtoMember(1, Name = nameof(ItemUri))]
        [DataMember(Name = nameof(ItemUri))]
        protected string _itemUri;

        [ProtoMember(2, Name = nameof(WebDavName))]
        [DataMember(Name = nameof(WebDavName))]
        protected string _webDavName;

        [ProtoMember(3, Name = nameof(ToolTip))]
        [DataMember(Name = nameof(ToolTip))]
        protected string _toolTip;

        [ProtoMember(4, Name = nameof(Deleted))]
        [DataMember(Name = nameof(Deleted))]
        protected BreadcrumbDataDeletedValues _deleted;

        public string ItemUri => _itemUri;

        public string WebDavName => _webDavName;

        public string ToolTip => _toolTip;

        public BreadcrumbDataDeletedValues Deleted => _deleted;

        public override string ToString()
        {
            return this.FormatToString(new
            {
                ItemUri,
                WebDavName,
                ToolTip,
                Deleted
            });
        }

        /// <summary>
        /// Parsed lazily through BreadcrumbData.CreateItemURI; the flag keeps an empty or
        /// unparsable URI at null without parsing again.
        /// </summary>
        public ItemURI ItemURI
        {
            get
            {
                if (_itemURI == null && _itemURICreated == false)
                {
                    if (!string.IsNullOrEmpty(ItemUri))
                    {
                        _itemURI = BreadcrumbData.CreateItemURI(ItemUri);
                    }

                    _itemURICreated = true;
                }

                return _itemURI;
            }
        }

        private ItemURI _itemURI;
        private bool _itemURICreated;

        private BreadcrumbDataLeaf()
        {

        }

        /// <summary>
        /// Stores the values as given, with no empty-to-null conversion; the check against the
        /// parent URI happens in BreadcrumbData's constructor.
        /// </summary>
        public BreadcrumbDataLeaf(string itemUri, string webDavName, string toolTip, BreadcrumbDataDeletedValues deleted)
        {
            _itemUri = itemUri;
            _webDavName = webDavName;
            _toolTip = toolTip;
            _deleted = deleted;
        }
    }
}
