using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// CreateFolderRequestDTO
    /// </summary>
    [DataContract(Name = "CreateFolderRequestDTO")]
    public partial class CreateFolderRequestDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateFolderRequestDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public CreateFolderRequestDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateFolderRequestDTO" /> class.
        /// </summary>
        public CreateFolderRequestDTO(string name = default(string), ElementType type = default(ElementType), int parentType = default(int), string parentUri = default(string), Dictionary<string, Object> properties = default(Dictionary<string, Object>))
        {
            this.Name = name;
            this.Type = type;
            this.ParentType = parentType;
            this.ParentUri = parentUri;
            this.Properties = properties;
        }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name = "type", EmitDefaultValue = true)]
        public ElementType Type { get; set; }

        /// <summary>
        /// Gets or Sets ParentType
        /// </summary>
        [DataMember(Name = "parentType", EmitDefaultValue = true)]
        public int ParentType { get; set; }

        /// <summary>
        /// Gets or Sets ParentUri
        /// </summary>
        [DataMember(Name = "parentUri", EmitDefaultValue = true)]
        public string ParentUri { get; set; }

        /// <summary>
        /// Gets or Sets Properties
        /// </summary>
        [DataMember(Name = "properties", EmitDefaultValue = true)]
        public Dictionary<string, Object> Properties { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class CreateFolderRequestDTO {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  ParentType: ").Append(ParentType).Append("\n");
            sb.Append("  ParentUri: ").Append(ParentUri).Append("\n");
            sb.Append("  Properties: ").Append(Properties).Append("\n");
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
