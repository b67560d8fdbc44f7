/*
 * Describes a category that groups item flows, carrying the shared ConfigBase fields, and supports
 * copying through a copy constructor that Clone calls. The copy constructor throws
 * ArgumentNullException on a null source. It builds fresh LocalizedConfig maps for Title and
 * Description, passes lists through their Clone extensions, and leaves null members null.
 */
using System;
using cyroRel.Web.Domain.Extensions;

namespace cyroRel.Web.Domain.ConfigDTO
{
    public class ItemFlowCategoryConfig : ConfigBase, ICloneable<ItemFlowCategoryConfig>
    {
        public ItemFlowCategoryConfig()
        {
        }

        public ItemFlowCategoryConfig(ItemFlowCategoryConfig flowCategory)
        {
            ArgumentNullException.ThrowIfNull(flowCategory);

            ItemUriRegex = flowCategory.ItemUriRegex;
            ShouldBeVisible = flowCategory.ShouldBeVisible?.Clone();
            Views = flowCategory.Views?.Clone();
            Desc = flowCategory.Desc;
            // A new LocalizedConfig keeps the copy's translations apart from the source's
            // dictionary.
            Description = flowCategory.Description != null ? new LocalizedConfig(flowCategory.Description) : null;
            Groups = flowCategory.Groups?.Clone();
            Visible = flowCategory.Visible;
            Id = flowCategory.Id;
            Title = flowCategory.Title != null ? new LocalizedConfig(flowCategory.Title) : null;
            Name = flowCategory.Name;
            Icon = flowCategory.Icon;
            Order = flowCategory.Order;
            FormatIds = flowCategory.FormatIds?.Clone();
        }

        public ItemFlowCategoryConfig Clone()
        {
            return new ItemFlowCategoryConfig(this);
        }

        public override string ToString() => $"[{nameof(ItemFlowCategoryConfig)}] id='{Id}'";
    }
}
