/*
 * Configures one top bar action: the ConfigBase fields plus a command action, with a typed Clone.
 */
using System;
using cyroRel.Web.Domain.Extensions;

namespace cyroRel.Web.Domain.ConfigDTO
{
    public class TopbarItemActionConfig : ConfigBase, ICommandAction, ICloneable<TopbarItemActionConfig>
    {
        public CommandActionPropsDTO CommandAction { get; set; }

        /// <summary>
        /// Copies each property. The command action and lists go through Clone, Title and
        /// Description get new LocalizedConfig maps, and null members stay null in the copy.
        /// </summary>
        public TopbarItemActionConfig Clone()
        {
            TopbarItemActionConfig dto = new()
            {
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

        public override string ToString() => $"[{nameof(TopbarItemActionConfig)}] id='{Id}'";
    }
}
