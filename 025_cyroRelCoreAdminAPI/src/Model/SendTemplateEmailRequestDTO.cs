using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// SendTemplateEmailRequestDTO
    /// </summary>
    [DataContract(Name = "SendTemplateEmailRequestDTO")]
    public partial class SendTemplateEmailRequestDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SendTemplateEmailRequestDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public SendTemplateEmailRequestDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SendTemplateEmailRequestDTO" /> class.
        /// </summary>
        public SendTemplateEmailRequestDTO(string templateId = default(string), string templateCulture = default(string), Dictionary<string, Object> templateValues = default(Dictionary<string, Object>), string recipientId = default(string), string recipientName = default(string), string recipientAddress = default(string), string sendMethod = default(string), Priority? priority = default(Priority?))
        {
            this.TemplateId = templateId;
            this.TemplateCulture = templateCulture;
            this.TemplateValues = templateValues;
            this.RecipientId = recipientId;
            this.RecipientName = recipientName;
            this.RecipientAddress = recipientAddress;
            this.SendMethod = sendMethod;
            this.Priority = priority;
        }

        /// <summary>
        /// Gets or Sets TemplateId
        /// </summary>
        [DataMember(Name = "templateId", EmitDefaultValue = true)]
        public string TemplateId { get; set; }

        /// <summary>
        /// Gets or Sets TemplateCulture
        /// </summary>
        [DataMember(Name = "templateCulture", EmitDefaultValue = true)]
        public string TemplateCulture { get; set; }

        /// <summary>
        /// Gets or Sets TemplateValues
        /// </summary>
        [DataMember(Name = "templateValues", EmitDefaultValue = true)]
        public Dictionary<string, Object> TemplateValues { get; set; }

        /// <summary>
        /// Gets or Sets RecipientId
        /// </summary>
        [DataMember(Name = "recipientId", EmitDefaultValue = true)]
        public string RecipientId { get; set; }

        /// <summary>
        /// Gets or Sets RecipientName
        /// </summary>
        [DataMember(Name = "recipientName", EmitDefaultValue = true)]
        public string RecipientName { get; set; }

        /// <summary>
        /// Gets or Sets RecipientAddress
        /// </summary>
        [DataMember(Name = "recipientAddress", EmitDefaultValue = true)]
        public string RecipientAddress { get; set; }

        /// <summary>
        /// Gets or Sets SendMethod
        /// </summary>
        [DataMember(Name = "sendMethod", EmitDefaultValue = true)]
        public string SendMethod { get; set; }

        /// <summary>
        /// Gets or Sets Priority
        /// </summary>
        [DataMember(Name = "priority", EmitDefaultValue = true)]
        public Priority? Priority { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SendTemplateEmailRequestDTO {\n");
            sb.Append("  TemplateId: ").Append(TemplateId).Append("\n");
            sb.Append("  TemplateCulture: ").Append(TemplateCulture).Append("\n");
            sb.Append("  TemplateValues: ").Append(TemplateValues).Append("\n");
            sb.Append("  RecipientId: ").Append(RecipientId).Append("\n");
            sb.Append("  RecipientName: ").Append(RecipientName).Append("\n");
            sb.Append("  RecipientAddress: ").Append(RecipientAddress).Append("\n");
            sb.Append("  SendMethod: ").Append(SendMethod).Append("\n");
            sb.Append("  Priority: ").Append(Priority).Append("\n");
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
