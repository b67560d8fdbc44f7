/*
 * Configures one sidebar entry, adding its own name, caption, URI, view, mini and site-type
 * settings to the ConfigBase fields.
 */
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;

namespace cyroRel.Web.Domain.ConfigDTO
{
    public class SidebarItemConfig : ConfigBase, ICloneable<SidebarItemConfig>
    {
        public string WebDavName { get; set; }

        public string Caption { get; set; }

        public string ItemUri { get; set; }

        public ViewName? ViewName { get; set; }

        /// <summary>
        /// Mini is nullable, so an unset value stays distinct from false.
        /// </summary>
        public bool? Mini { get; set; }

        public HierarchySiteTypeDTO SiteType { get; set; }

        public override string ToString() => $"[{nameof(SidebarItemConfig)}] id='{Id}'";

        /// <summary>
        /// ViewName and Mini are nullable value types, so plain assignment copies them. Title and
        /// Description get new LocalizedConfig maps, lists go through Clone, and null members stay
        /// null.
        /// </summary>
        public SidebarItemConfig Clone()
        {
            SidebarItemConfig dto = new()
            {
                WebDavName = WebDavName,
                Caption = Caption,
                ItemUri = ItemUri,
                ViewName = ViewName,
                Mini = Mini,
                SiteType = SiteType,

                Desc = Desc,
                FormatIds = FormatIds?.Clone(),
                Groups = Groups?.Clone(),
                Name = Name,
                Icon = Icon,
                Id = Id,
                Order = Order,
                Visible = Visible,
                ItemUriRegex = ItemUriRegex,
                ShouldBeVisible = ShouldBeVisible?.Clone(),
                Views = Views?.Clone(),
                Title = Title != null ? new LocalizedConfig(Title) : null,
                Description = Description != null ? new LocalizedConfig(Description) : null,
            };

            return dto;
        }
    }
}
