/*
 * Holds the item-flow configuration (categories, flows and an optional flow id to select) and
 * supplies built-in defaults. GetDefault and GetDefaultCategories build fresh objects on every
 * call, so callers may change the results without affecting later calls; the one exception is the
 * shared array used for ShouldBeVisible. GetByDirection and GetDefault(direction) filter on the
 * non-serialized Direction value. Clone gives a copy whose lists come from the Clone extensions.
 */
using System.Collections.Generic;
using System.Linq;
using cyroRel.Web.Domain.Extensions;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.ConfigDTO
{
    public class ItemFlowsConfigDTO : ICloneable<ItemFlowsConfigDTO>
    {
        /// <summary>
        /// One array instance is assigned to ShouldBeVisible on both the upload and the photo
        /// default flows, and the same instance is reused on every GetDefault call.
        /// </summary>
        private static readonly string[] VisibleWhenOnline = ["isOnline"];

        /// <summary>
        /// Replace is excluded from JSON, so deserialization never sets it, yet Clone copies it.
        /// </summary>
        [JsonIgnore]
        public bool Replace { get; set; }

        /// <summary>
        /// SelectFlowId is left out of the JSON when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SelectFlowId { get; set; }

        public IList<ItemFlowCategoryConfig> Categories { get; set; } = [];

        public IList<ItemFlowConfig> Flows { get; set; } = [];

        /// <summary>
        /// Builds a new list of the flows whose Direction matches; the list holds the same flow
        /// objects, not copies. Flows must be non-null, because Where throws ArgumentNullException
        /// on a null source.
        /// </summary>
        public IList<ItemFlowConfig> GetByDirection(ItemFlowConfig.ItemFlowDirection direction)
        {
            return [.. Flows.Where(f => f.Direction == direction)];
        }

        public static IList<ItemFlowConfig> GetDefault(ItemFlowConfig.ItemFlowDirection direction)
        {
            return [.. GetDefault().Where(f => f.Direction == direction)];
        }

        /// <summary>
        /// The upload and photo flows have Order 0, and the three sys- flows have Order 1. Their
        /// Category values "document" and "folder" match ids from GetDefaultCategories, while no
        /// flow uses "all".
        /// </summary>
        public static IList<ItemFlowConfig> GetDefault()
        {
            return
            [
                new ItemFlowConfig
                {
                    // The upload and photo flows differ only in id, text keys, icon and one Props
                    // flag, openBrowseDialog or openCamera. The three sys- flows start with empty
                    // Props.
                    Direction = ItemFlowConfig.ItemFlowDirection.@in,
                    Order = 0,
                    Id = "doc_upload",
                    Name = "$itemflows:default.doc_upload.title",
                    Desc = "$itemflows:default.doc_upload.description",
                    Category = "document",
                    Icon = "fa-solid fa-upload",
                    IsSuggested = true,
                    ShouldBeVisible = VisibleWhenOnline,
                    CommandAction = new CommandActionPropsDTO()
                    {
                        Name = "itemFlow_document",
                        Props = new Dictionary<string, object>
                        {
                            { "openBrowseDialog", true }
                        }
                    }
                },
                new ItemFlowConfig
                {
                    Direction = ItemFlowConfig.ItemFlowDirection.@in,
                    Order = 0,
                    Id = "doc_photo",
                    Name = "$itemflows:default.doc_photo.title",
                    Desc = "$itemflows:default.doc_photo.description",
                    Category = "document",
                    Icon = "fa-solid fa-camera",
                    IsSuggested = true,
                    ShouldBeVisible = VisibleWhenOnline,
                    CommandAction = new CommandActionPropsDTO()
                    {
                        Name = "itemFlow_document",
                        Props = new Dictionary<string, object>
                        {
                            { "openCamera", true }
                        }
                    }
                },
                new ItemFlowConfig
                {
                    Direction = ItemFlowConfig.ItemFlowDirection.@in,
                    Order = 1,
                    Id = "sys-docTemplates",
                    Category = "document",
                    IsSuggested = true,
                    CommandAction = new CommandActionPropsDTO()
                    {
                        Name = "itemFlow_docTemplate",
                        Props = new Dictionary<string, object>()
                    }
                },
                new ItemFlowConfig
                {
                    Direction = ItemFlowConfig.ItemFlowDirection.@in,
                    Order = 1,
                    Id = "sys-folderTemplates",
                    Category = "folder",
                    IsSuggested = true,
                    CommandAction = new CommandActionPropsDTO()
                    {
                        Name = "itemFlow_folderTemplate",
                        Props = new Dictionary<string, object>()
                    }
                },
                new ItemFlowConfig
                {
                    Direction = ItemFlowConfig.ItemFlowDirection.@in,
                    Order = 1,
                    Id = "sys-folderFormats",
                    Category = "folder",
                    Icon = "fa-solid fa-camera",
                    IsSuggested = true,
                    CommandAction = new CommandActionPropsDTO()
                    {
                        Name = "itemFlow_folder",
                        Props = new Dictionary<string, object>()
                    }
                }
            ];
        }

        /// <summary>
        /// Returns three categories ordered 0, 1 and 2: all, document and folder.
        /// </summary>
        public static IList<ItemFlowCategoryConfig> GetDefaultCategories()
        {
            return
            [
                new ItemFlowCategoryConfig()
                {
                    Order = 0,
                    Id = "all",
                    Name = "$itemflows:category.all.title",
                    Icon = "fa-solid fa-eye-slash"
                },
                new ItemFlowCategoryConfig()
                {
                    Order = 1,
                    Id = "document",
                    Name = "$itemflows:category.document.title",
                    Icon = "fa-regular fa-file"
                },
                new ItemFlowCategoryConfig()
                {
                    Order = 2,
                    Id = "folder",
                    Name = "$itemflows:category.folder.title",
                    Icon = "fa-regular fa-folder"
                },
            ];
        }

        /// <summary>
        /// Copies the four properties; a null Categories or Flows stays null in the copy.
        /// </summary>
        public ItemFlowsConfigDTO Clone()
        {
            ItemFlowsConfigDTO dto = new()
            {
                Replace = Replace,
                Categories = Categories?.Clone(),
                Flows = Flows?.Clone(),
                SelectFlowId = SelectFlowId,
            };

            return dto;
        }
    }
}
