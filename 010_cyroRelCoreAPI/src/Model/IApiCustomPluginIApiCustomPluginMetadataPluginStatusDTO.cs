using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO
    /// </summary>
    [DataContract(Name = "IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO")]
    public partial class IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO" /> class.
        /// </summary>
        public IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO(string name = default(string), string version = default(string), string description = default(string), bool isLoaded = default(bool), string error = default(string))
        {
            this.Name = name;
            this.Version = version;
            this.Description = description;
            this.IsLoaded = isLoaded;
            this.Error = error;
        }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Version
        /// </summary>
        [DataMember(Name = "version", EmitDefaultValue = true)]
        public string Version { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name = "description", EmitDefaultValue = true)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or Sets IsLoaded
        /// </summary>
        [DataMember(Name = "isLoaded", EmitDefaultValue = true)]
        public bool IsLoaded { get; set; }

        /// <summary>
        /// Gets or Sets Error
        /// </summary>
        [DataMember(Name = "error", EmitDefaultValue = true)]
        public string Error { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Version: ").Append(Version).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  IsLoaded: ").Append(IsLoaded).Append("\n");
            sb.Append("  Error: ").Append(Error).Append("\n");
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
