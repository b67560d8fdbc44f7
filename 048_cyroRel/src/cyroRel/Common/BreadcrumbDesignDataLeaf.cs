/*
 * Design-time counterpart of a breadcrumb leaf: it starts with null strings and an UNKNOWN deleted
 * state, and its Design* setters write the base fields that the base properties read back.
 */
namespace cyroRel.Common
{
    public class BreadcrumbDesignDataLeaf : BreadcrumbDataLeaf
    {
        public BreadcrumbDesignDataLeaf() : base(null, null, null, BreadcrumbDataDeletedValues.UNKNOWN) { }

        public string DesignItemUri
        {
            get { return ItemUri; }
            set { _itemUri = value; }
        }

        public string DesignWebDavName
        {
            get { return WebDavName; }
            set { _webDavName = value; }
        }

        public BreadcrumbDataDeletedValues DesignDeleted
        {
            get { return Deleted; }
            set { _deleted = value; }
        }
    }
}
