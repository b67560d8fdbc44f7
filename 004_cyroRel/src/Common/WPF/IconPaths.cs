using System;
using Nornenia.Unify.Common;
using cyroRel.API;

namespace cyroRel.Common.WPF
{
    /// <summary>
    /// This is a wrapper.
    /// </summary>
    public static class IconPaths
    {
        /// <summary>
        /// Gets the root directory of icon paths.
        /// </summary>
        public static string IconPathRoot => API.IconPaths.IconPathRoot;

        /// <summary>
        /// Gets the path to an icon
        /// </summary>
        /// <param name="elementType">Specific element type</param>
        /// <returns>Path</returns>
        [Obsolete("Use API.IconPaths.IconPathFromElementType() in cyroRel.Common.dll", false)]
        public static string IconPathFromElementType(ElementType elementType) => API.IconPaths.IconPathFromElementType(elementType);

        /// <summary>
        /// Gets the path to an icon overlay
        /// </summary>
        /// <param name="status">Item/Asset status</param>
        /// <returns>Path</returns>
        [Obsolete("Use API.IconPaths.IconOverlayPathFromStatus() in cyroRel.Common.dll", false)]
        public static string IconOverlayPathFromStatus(ItemStatuses status) => API.IconPaths.IconOverlayPathFromStatus(status);

        /// <summary>
        /// Returns the path to an icon from a common HierarchyStieType.
        /// </summary>
        /// <param name="siteType">Site type</param>
        /// <returns>Path to icon</returns>
        [Obsolete("Use API.IconPaths.IconPathFromHierarchySiteType() in cyroRel.Common.dll", false)]
        public static string IconPathFromHierarchySiteType(HierarchySiteType siteType) => API.IconPaths.IconPathFromHierarchySiteType(siteType);

        /// <summary>
        /// File names are appended directly to IconPathRoot, so the root must end with a separator.
        /// For example, "icons/" with Rename gives "icons/rename_16.png".
        /// </summary>
        public static string IconPathFromOptionsEnum(Common.WPF.Controls.Import.OptionsEnum option)
        {
            switch (option)
            {
                case Controls.Import.OptionsEnum.Rename:
                    return $"{IconPathRoot}rename_16.png";
                case Controls.Import.OptionsEnum.Replace:
                    return $"{IconPathRoot}replace_16.png";
                case Controls.Import.OptionsEnum.Skip:
                    return $"{IconPathRoot}skip_16.png";
                // DoItAnyway shares the save icon.
                case Controls.Import.OptionsEnum.DoItAnyway:
                    return $"{IconPathRoot}save_16.png";
                case Controls.Import.OptionsEnum.CreateLink:
                    return $"{IconPathRoot}link_16.png";
                case Controls.Import.OptionsEnum.Delete:
                    return $"{IconPathRoot}delete_16.png";
                case Controls.Import.OptionsEnum.SendToAll:
                    return $"{IconPathRoot}UserGroup_16.png";
                case Controls.Import.OptionsEnum.SendToChanged:
                    return $"{IconPathRoot}User_16.png";
                case Controls.Import.OptionsEnum.DoNotSend:
                    return $"{IconPathRoot}cancel_grey_16.png";
                // Unknown or newly added options yield an empty string, not null.
                default:
                    return "";
            }
        }
    }
}
