using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ReminderCustomActionRequestDTO
    /// </summary>
    [DataContract(Name = "ReminderCustomActionRequestDTO")]
    public partial class ReminderCustomActionRequestDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderCustomActionRequestDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public ReminderCustomActionRequestDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderCustomActionRequestDTO" /> class.
        /// </summary>
        public ReminderCustomActionRequestDTO(string name = default(string), string description = default(string), string url = default(string), string method = default(string), bool enabled = default(bool))
        {
            this.Name = name;
            this.Description = description;
            this.Url = url;
            this.Method = method;
            this.Enabled = enabled;
        }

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
        /// Gets or Sets Url
        /// </summary>
        [DataMember(Name = "url", EmitDefaultValue = true)]
        public string Url { get; set; }

        /// <summary>
        /// Gets or Sets Method
        /// </summary>
        [DataMember(Name = "method", EmitDefaultValue = true)]
        public string Method { get; set; }

        /// <summary>
        /// Gets or Sets Enabled
        /// </summary>
        [DataMember(Name = "enabled", EmitDefaultValue = true)]
        public bool Enabled { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ReminderCustomActionRequestDTO {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  Url: ").Append(Url).Append("\n");
            sb.Append("  Method: ").Append(Method).Append("\n");
            sb.Append("  Enabled: ").Append(Enabled).Append("\n");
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
