/*
 * Carries one sidebar entry with its source, display settings and visibility conditions, and
 * reports whether its WebDavName names a SystemWebDavNames member.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.ConfigDTO
{
    [ExcludeFromCodeCoverage]
    public class SidebarItemDTO : ISiteCustomIcon
    {
        /// <summary>
        /// Source has no converter attribute, so Newtonsoft.Json writes it as its number. The
        /// explicit values keep those numbers fixed, and changing one changes the JSON; no member
        /// uses 2.
        /// </summary>
        public enum SidebarItemSource
        {
            System, // may contain config values
            Custom, // merge and replace with existing
            Offline = 3,
            // members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions)
            Config = 4,
        // member cyroRel.Web.EnterpriseServices (065) names (SidebarService)
        PersonalSites = 5,
        // members cyroRel.Web.EnterpriseServices (065) names (SidebarItemService)
        SiteType = 6,
        }

        public SidebarItemSource Source { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        public string WebDavName { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Caption { get; set; }

        public string ItemUri { get; set; }

        public ViewName? ViewName { get; set; }

        public bool? Mini { get; set; }

        public HierarchySiteTypeDTO SiteType { get; set; }

        public string Icon { get; set; }

        public string Color { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<string> ShouldBeVisible { get; set; }

        /// <summary>
        /// Parses case-insensitively, so a name that differs only in case still matches. A null or
        /// empty WebDavName gives false, while a numeric string such as "7" parses and gives true
        /// even if no member has that value.
        /// </summary>
        public bool IsSystemArea()
        {
            return System.Enum.TryParse(WebDavName, ignoreCase: true, out SystemWebDavNames _);
        }
    }
}
