using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// HierarchyElementRecursiveDTO
    /// </summary>
    [DataContract(Name = "HierarchyElementRecursiveDTO")]
    public partial class HierarchyElementRecursiveDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchyElementRecursiveDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public HierarchyElementRecursiveDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchyElementRecursiveDTO" /> class.
        /// </summary>
        public HierarchyElementRecursiveDTO(string itemUri = default(string), string name = default(string), ElementType? elementType = default(ElementType?), int formatId = default(int), List<HierarchyElementRecursiveDTO> children = default(List<HierarchyElementRecursiveDTO>))
        {
            this.ItemUri = itemUri;
            this.Name = name;
            this.ElementType = elementType;
            this.FormatId = formatId;
            this.Children = children;
        }

        /// <summary>
        /// Gets or Sets ItemUri
        /// </summary>
        [DataMember(Name = "itemUri", EmitDefaultValue = true)]
        public string ItemUri { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets ElementType
        /// </summary>
        [DataMember(Name = "elementType", EmitDefaultValue = true)]
        public ElementType? ElementType { get; set; }

        /// <summary>
        /// Gets or Sets FormatId
        /// </summary>
        [DataMember(Name = "formatId", EmitDefaultValue = true)]
        public int FormatId { get; set; }

        /// <summary>
        /// Gets or Sets Children
        /// </summary>
        [DataMember(Name = "children", EmitDefaultValue = true)]
        public List<HierarchyElementRecursiveDTO> Children { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class HierarchyElementRecursiveDTO {\n");
            sb.Append("  ItemUri: ").Append(ItemUri).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  ElementType: ").Append(ElementType).Append("\n");
            sb.Append("  FormatId: ").Append(FormatId).Append("\n");
            sb.Append("  Children: ").Append(Children).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
