/*
 * Maps hierarchy element types, item status flags and site types to pack URIs of icon images in
 * the resources assembly. Each static method returns IconPathRoot plus a file name, or an empty
 * string when nothing matches. The explicit interface members forward to these statics, so callers
 * going through IIconPathFetcher get the same strings.
 */
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public class IconPaths : cyroRel.Common.IIconPathFetcher
    {
        string cyroRel.Common.IIconPathFetcher.IconPathFromElementType(ElementType elementType) => IconPathFromElementType(elementType);
        string cyroRel.Common.IIconPathFetcher.IconOverlayPathFromStatus(ItemStatuses itemStatus) => IconOverlayPathFromStatus(itemStatus);
        string cyroRel.Common.IIconPathFetcher.IconPathFromHierarchySiteType(HierarchySiteType siteType) => IconPathFromHierarchySiteType(siteType);

        /// <summary>
        /// A WPF pack URI into the cyroRel.Resources assembly; every path below is appended to it.
        /// </summary>
        public static string IconPathRoot => "pack://application:,,,/cyroRel.Resources;Component/Icons/";

        /// <summary>
        /// Element icons are 32-pixel images, one per level from Root through Register; any other
        /// value returns an empty string.
        /// </summary>
        public static string IconPathFromElementType(ElementType elementType)
        {
            switch (elementType)
            {
                case ElementType.Root:
                    return IconPathRoot+"" + "root_globalsites_32.png";
                case ElementType.Organization:
                    return IconPathRoot+"" + "LEVEL01_32.png";
                case ElementType.Department:
                    return IconPathRoot+"" + "LEVEL02_32.png";
                case ElementType.Shelf:
                    return IconPathRoot+"" + "LEVEL03_32.png";
                case ElementType.Folder:
                    return IconPathRoot+"" + "LEVEL04_32.png";
                case ElementType.Register:
                    return IconPathRoot+"" + "LEVEL05_32.png";
                default:
                    //missing/no icon
                    return "";
            }
        }
        /// <summary>
        /// Link selects the 32-pixel shortcut overlays and its absence the 16-pixel ones; within
        /// each group, Reminder and Share pick the variant. For example, Link|Share gives
        /// OVERLAY_share_shortcut_32.png and Share alone gives OVERLAY_share_16.png. A status with
        /// none of Link, Reminder or Share gives an empty string.
        /// </summary>
        public static string IconOverlayPathFromStatus(ItemStatuses itemStatus)
        {
            if (itemStatus == ItemStatuses.Nothing) return string.Empty;

            string overlayFilenName = null;
            if (itemStatus.HasFlag(ItemStatuses.Link))
            {
                if (itemStatus.HasFlag(ItemStatuses.Reminder))
                {
                    if (itemStatus.HasFlag(ItemStatuses.Share))
                    {
                        overlayFilenName = "OVERLAY_share_clock_shortcut_32.png";
                    }
                    else
                    {
                        overlayFilenName = "OVERLAY_clock_shortcut_32.png";
                    }
                }
                else
                {
                    if (itemStatus.HasFlag(ItemStatuses.Share))
                    {
                        overlayFilenName = "OVERLAY_share_shortcut_32.png";
                    }
                    else
                    {
                        overlayFilenName = "OVERLAY_Shortcut_Arrow_32.png";
                    }
                }
            }
            else
            {
                if (itemStatus.HasFlag(ItemStatuses.Reminder))
                {
                    if (itemStatus.HasFlag(ItemStatuses.Share))
                    {
                        overlayFilenName = "OVERLAY_share_clock_16.png";
                    }
                    else
                    {
                        overlayFilenName = "OVERLAY_clock_16.png";
                    }
                }
                else
                {
                    if (itemStatus.HasFlag(ItemStatuses.Share))
                    {
                        overlayFilenName = "OVERLAY_share_16.png";
                    }
                }
            }
            return overlayFilenName == null ? string.Empty : IconPathRoot + overlayFilenName;
        }

        /// <summary>
        /// Site icons are 16-pixel images; site types not listed return an empty string.
        /// </summary>
        public static string IconPathFromHierarchySiteType(HierarchySiteType siteType)
        {
            switch (siteType)
            {
                case HierarchySiteType.GlobalSites:
                    return IconPathRoot+"" + "root_globalsites_16.png";
                case HierarchySiteType.AUSites:
                    return IconPathRoot+"" + "root_flatsite_16.png";
                case HierarchySiteType.MySites:
                    return IconPathRoot+"" + "root_mysites_16.png";
                case HierarchySiteType.SharedSites:
                    return IconPathRoot+"" + "root_shares_16.png";
                case HierarchySiteType.RecycleBin:
                    return IconPathRoot+"" + "root_recyclebin_16.png";

                case HierarchySiteType.MailBox:
                    return IconPathRoot + "" + "mailbox_16.png";

                default:
                    //missing/no icon
                    return "";
            }
        }

    }
}
