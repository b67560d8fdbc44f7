/*
 * Converts between the ElementRootType and HierarchySiteType enums in both directions. Each of the
 * five root kinds (global site, mailbox, my site, shared site and recycle bin) is paired with its
 * counterpart.
 */
using Nornenia.Unify.Common;

namespace cyroRel.Shell.Common
{
    public static class Extensions
    {
        /// <summary>
        /// Any value without a case here, such as NonRoot, yields NotSet. A round trip through
        /// ToElementRootType therefore turns NonRoot into NotSet and back into NonRoot.
        /// </summary>
        public static HierarchySiteType ToHierarchySiteType(this ElementRootType elementRootType)
        {
            switch (elementRootType)
            {
                case ElementRootType.GlobalSite:
                    return HierarchySiteType.GlobalSites;
                case ElementRootType.MailBox:
                    return HierarchySiteType.MailBox;
                case ElementRootType.MySite:
                    return HierarchySiteType.MySites;
                case ElementRootType.SharedSite:
                    return HierarchySiteType.SharedSites;
                case ElementRootType.RecycleBin:
                    return HierarchySiteType.RecycleBin;
                default:
                    return HierarchySiteType.NotSet;
            }
        }

        /// <summary>
        /// Any value without a case, NotSet included, yields NonRoot. The plural names map to the
        /// singular ones, e.g. MySites becomes MySite.
        /// </summary>
        public static ElementRootType ToElementRootType(this HierarchySiteType hierarchySiteType)
        {
            switch (hierarchySiteType)
            {
                case HierarchySiteType.GlobalSites:
                    return ElementRootType.GlobalSite;
                case HierarchySiteType.MailBox:
                    return ElementRootType.MailBox;
                case HierarchySiteType.MySites:
                    return ElementRootType.MySite;
                case HierarchySiteType.SharedSites:
                    return ElementRootType.SharedSite;
                case HierarchySiteType.RecycleBin:
                    return ElementRootType.RecycleBin;
                default:
                    return ElementRootType.NonRoot;
            }
        }
    }
}
