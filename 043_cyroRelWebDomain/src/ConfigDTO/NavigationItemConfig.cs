/*
 * Configures one navigation item: ConfigBase fields plus a type, an optional link and an optional
 * command action. StringEnumConverter writes Type as camel-case text, and Href and CommandAction
 * are omitted from JSON when null.
 */
using cyroRel.Web.Domain.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.ConfigDTO
{
    public class NavigationItemConfig : ConfigBase, ICommandAction, ICloneable<NavigationItemConfig>
    {
        [JsonConverter(typeof(StringEnumConverter), true)]
        public NavigationItemType Type { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Href { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public CommandActionPropsDTO CommandAction { get; set; }

        public override string ToString() => $"[{nameof(NavigationItemConfig)}] id='{Id}'";

        /// <summary>
        /// Copies every own and ConfigBase property. Title and Description get new LocalizedConfig
        /// maps, other collections and the command action go through Clone, and null members stay
        /// null.
        /// </summary>
        public NavigationItemConfig Clone()
        {
            NavigationItemConfig dto = new()
            {
                Type = Type,
                Href = Href,
                CommandAction = CommandAction?.Clone(),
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
