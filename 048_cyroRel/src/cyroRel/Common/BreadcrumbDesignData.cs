/*
 * Exposes settable Design* wrappers over a breadcrumb's read-only members, so an instance can be
 * built with a parameterless constructor and then filled in property by property; each getter
 * reads the base property and each setter writes the base field directly.
 */
using Nornenia.Unify.Common;
using System;
using System.Linq;

namespace cyroRel.Common
{
    public class BreadcrumbDesignData : BreadcrumbData
    {
        public BreadcrumbDesignData() : base(null, null, null, null, HierarchySiteType.NotSet, false, Array.Empty<BreadcrumbDataDeletedValues>()) { }

        public string DesignText
        {
            get { return Text; }
            set { _text = value; }
        }

        public string DesignItemUri
        {
            get { return ItemUri; }
            set { _itemUri = value; }
        }

        public string DesignError
        {
            get { return Error; }
            set { _error = value; }
        }

        public HierarchySiteType DesignSiteType
        {
            get { return SiteType; }
            set { _siteType = value; }
        }

        /// <summary>
        /// The getter joins the enum names with commas and no spaces, so an array holding UNKNOWN
        /// twice gives "UNKNOWN,UNKNOWN"; the setter splits on commas, trims each entry and parses
        /// it with case-sensitive Enum.Parse, which throws on a name it does not know.
        /// </summary>
        public string DesignDeleted
        {
            get
            {
                if (Deleted != null)
                    return string.Join(",", Deleted.Select(a => $"{ a }"));
                return null;
            }
            set { _deleted = (value ?? "").Split(',').Select(a => a.Trim()).Select(a => Enum.Parse(typeof(BreadcrumbDataDeletedValues), a)).OfType<BreadcrumbDataDeletedValues>().ToArray(); }
        }

        public BreadcrumbDataLeaf DesignLeafInfo
        {
            get { return LeafInfo; }
            set { _leafInfo = value; }
        }
    }
}
