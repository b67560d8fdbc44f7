/*
 * Carries one navigation item in flat form, with Title and Description as plain strings rather
 * than the LocalizedConfig maps of NavigationItemConfig. Every property other than Id and Type is
 * omitted from JSON when null, and Type is written as camel-case text. The class is excluded from
 * code coverage measurement.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.ConfigDTO
{
    [ExcludeFromCodeCoverage]
    public class NavigationItemDTO : ICommandAction
    {
        public string Id { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Title { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Icon { get; set; }

        [JsonConverter(typeof(StringEnumConverter), true)]
        public NavigationItemType Type { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Href { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public CommandActionPropsDTO CommandAction { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<string> ShouldBeVisible { get; set; }
    }
}
