using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// FolderFormatResultDTO
    /// </summary>
    [DataContract(Name = "FolderFormatResultDTO")]
    public partial class FolderFormatResultDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FolderFormatResultDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public FolderFormatResultDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderFormatResultDTO" /> class.
        /// </summary>
        public FolderFormatResultDTO(int id = default(int), string name = default(string), string description = default(string), ElementType? elementType = default(ElementType?))
        {
            this.Id = id;
            this.Name = name;
            this.Description = description;
            this.ElementType = elementType;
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
        /// Gets or Sets ElementType
        /// </summary>
        [DataMember(Name = "elementType", EmitDefaultValue = true)]
        public ElementType? ElementType { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class FolderFormatResultDTO {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  ElementType: ").Append(ElementType).Append("\n");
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
