/*
 * Describes a breadcrumb for an item: the site's text, type, format, icon, color and active
 * sidebar entry, plus an ordered list of parts that each point to an item by URI.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using cyroRel.Web.Domain.Extensions;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    public class BreadcrumbResultDTO : ISiteCustomIcon
    {
        public string Text { get; set; }
        public HierarchySiteTypeDTO SiteType { get; set; }
        public IList<BreadcrumbPartDTO> Parts { get; set; }
        /// <summary>
        /// Omitted from the JSON when null, so clients see no version key at all.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? Version { get; set; }
        public int FormatId { get; set; }
        public string Icon { get; set; }
        public string Color { get; set; }
        public string ActiveSidebarItemId { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class BreadcrumbPartDTO : IItemUri
    {
        public string ItemUri { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Two separate flags: one for this part's own item and one for its parents.
        /// </summary>
        public bool Deleted { get; set; }
        public bool AnyParentDeleted { get; set; }
    }

}
