/*
 * Describes one item flow: an action config with a direction, a suggested flag and the ConfigBase
 * fields, plus copying. The copy constructor clones or re-creates nested objects. Clone reuses it,
 * and so does the template constructor, which then adds template details to the command action's
 * Props.
 */
using System;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.ConfigDTO
{
    public class ItemFlowConfig : ItemActionConfig, ICloneable<ItemFlowConfig>
    {
        public enum ItemFlowDirection
        {
            @in,
            @out
        }

        public enum ItemFlowTemplateType
        {
            Document,
            DocTemplate,
            Folder,
            FolderTemplate
        }

        public ItemFlowConfig()
        { }

        public ItemFlowConfig(ItemFlowConfig itemFlow)
        {
            ArgumentNullException.ThrowIfNull(itemFlow);

            ItemUriRegex = itemFlow.ItemUriRegex;
            ShouldBeVisible = itemFlow.ShouldBeVisible?.Clone();
            Views = itemFlow.Views?.Clone();
            Direction = itemFlow.Direction;
            IsSuggested = itemFlow.IsSuggested;
            Id = itemFlow.Id;
            Title = itemFlow.Title != null ? new LocalizedConfig(itemFlow.Title) : null;
            Name = itemFlow.Name;
            Desc = itemFlow.Desc;
            Description = itemFlow.Description != null ? new LocalizedConfig(itemFlow.Description) : null;
            CommandAction = itemFlow.CommandAction?.Clone();
            Icon = itemFlow.Icon;
            Order = itemFlow.Order;
            Visible = itemFlow.Visible;
            Category = itemFlow.Category;
            Groups = itemFlow.Groups?.Clone();
            FormatIds = itemFlow.FormatIds?.Clone();
            Category = itemFlow.Category;
            View = itemFlow.View?.DeepCopyDictionary();
            CommandAction = itemFlow.CommandAction?.Clone();
        }

        /// <summary>
        /// Runs the copy constructor first, then makes sure a CommandAction exists. It writes
        /// templateType as the enum name, so FolderTemplate becomes "FolderTemplate", and writes
        /// templateId as given. elementType is stored as its integer value only when it is not
        /// Undefined, so the default argument adds no elementType key.
        /// </summary>
        public ItemFlowConfig(ItemFlowConfig itemFlow, ItemFlowTemplateType templateType, string templateId, ElementTypeDTO elementType = ElementTypeDTO.Undefined) : this(itemFlow)
        {
            CommandAction ??= new();

            CommandAction.Props["templateType"] = templateType.ToString();
            CommandAction.Props["templateId"] = templateId;


            if(elementType != ElementTypeDTO.Undefined)
            {
                CommandAction.Props["elementType"] = (int) elementType;
            }
        }

        public bool IsSuggested { get; set; }

        [JsonIgnore]
        public ItemFlowDirection Direction { get; set; }

        public override string ToString() => $"[{nameof(ItemFlowConfig)}] id='{Id}'";

        public ItemFlowConfig Clone()
        {
            return new ItemFlowConfig(this);
        }
    }
}
