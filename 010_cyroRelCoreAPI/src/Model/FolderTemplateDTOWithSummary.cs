using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// FolderTemplateDTOWithSummary
    /// </summary>
    [DataContract(Name = "FolderTemplateDTOWithSummary")]
    public partial class FolderTemplateDTOWithSummary
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FolderTemplateDTOWithSummary" /> class.
        /// </summary>
        [JsonConstructor]
        public FolderTemplateDTOWithSummary()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderTemplateDTOWithSummary" /> class.
        /// </summary>
        public FolderTemplateDTOWithSummary(int id = default(int), string name = default(string), string description = default(string), string itemUri = default(string), int formatId = default(int), Dictionary<string, Object> summary = default(Dictionary<string, Object>))
        {
            this.Id = id;
            this.Name = name;
            this.Description = description;
            this.ItemUri = itemUri;
            this.FormatId = formatId;
            this.Summary = summary;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name = "description", EmitDefaultValue = true)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or Sets ItemUri
        /// </summary>
        [DataMember(Name = "itemUri", EmitDefaultValue = true)]
        public string ItemUri { get; set; }

        /// <summary>
        /// Gets or Sets FormatId
        /// </summary>
        [DataMember(Name = "formatId", EmitDefaultValue = true)]
        public int FormatId { get; set; }

        /// <summary>
        /// Gets or Sets Summary
        /// </summary>
        [DataMember(Name = "summary", EmitDefaultValue = true)]
        public Dictionary<string, Object> Summary { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class FolderTemplateDTOWithSummary {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  ItemUri: ").Append(ItemUri).Append("\n");
            sb.Append("  FormatId: ").Append(FormatId).Append("\n");
            sb.Append("  Summary: ").Append(Summary).Append("\n");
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
