/*
 * Groups sidebar settings. Items and MainNavigation start as empty lists rather than null.
 */
using System.Collections.Generic;

namespace cyroRel.Web.Domain.ConfigDTO
{
    public class SidebarConfig
    {
        public bool Replace { get; set; }

        public SidebarConfigSortBy SortBy { get; set; }

        public IList<SidebarItemConfig> Items { get; set; } = new List<SidebarItemConfig>();

        public IList<NavigationItemConfig> MainNavigation { get; set; } = new List<NavigationItemConfig>();
    }
}
