using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ReminderCustomActionResultDTO
    /// </summary>
    [DataContract(Name = "ReminderCustomActionResultDTO")]
    public partial class ReminderCustomActionResultDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderCustomActionResultDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public ReminderCustomActionResultDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderCustomActionResultDTO" /> class.
        /// </summary>
        public ReminderCustomActionResultDTO(string id = default(string), string name = default(string), string description = default(string), string url = default(string), string method = default(string), bool enabled = default(bool), Dictionary<string, Object> summary = default(Dictionary<string, Object>))
        {
            this.Id = id;
            this.Name = name;
            this.Description = description;
            this.Url = url;
            this.Method = method;
            this.Enabled = enabled;
            this.Summary = summary;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = true)]
        public string Id { get; set; }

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
            sb.Append("class ReminderCustomActionResultDTO {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  Url: ").Append(Url).Append("\n");
            sb.Append("  Method: ").Append(Method).Append("\n");
            sb.Append("  Enabled: ").Append(Enabled).Append("\n");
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
