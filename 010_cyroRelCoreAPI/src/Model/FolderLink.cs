using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// FolderLink
    /// </summary>
    [DataContract(Name = "FolderLink")]
    public partial class FolderLink
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FolderLink" /> class.
        /// </summary>
        [JsonConstructor]
        public FolderLink()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderLink" /> class.
        /// </summary>
        public FolderLink(string itemUri = default(string), string targetItemUri = default(string), string name = default(string), string description = default(string))
        {
            this.ItemUri = itemUri;
            this.TargetItemUri = targetItemUri;
            this.Name = name;
            this.Description = description;
        }

        /// <summary>
        /// Gets or Sets ItemUri
        /// </summary>
        [DataMember(Name = "itemUri", EmitDefaultValue = true)]
        public string ItemUri { get; set; }

        /// <summary>
        /// Gets or Sets TargetItemUri
        /// </summary>
        [DataMember(Name = "targetItemUri", EmitDefaultValue = true)]
        public string TargetItemUri { get; set; }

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
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class FolderLink {\n");
            sb.Append("  ItemUri: ").Append(ItemUri).Append("\n");
            sb.Append("  TargetItemUri: ").Append(TargetItemUri).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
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
