using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// TemplateContextDTO
    /// </summary>
    [DataContract(Name = "TemplateContextDTO")]
    public partial class TemplateContextDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateContextDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public TemplateContextDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateContextDTO" /> class.
        /// </summary>
        public TemplateContextDTO(string templateId = default(string), string templateCulture = default(string), Dictionary<string, Object> templateValues = default(Dictionary<string, Object>))
        {
            this.TemplateId = templateId;
            this.TemplateCulture = templateCulture;
            this.TemplateValues = templateValues;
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
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class TemplateContextDTO {\n");
            sb.Append("  TemplateId: ").Append(TemplateId).Append("\n");
            sb.Append("  TemplateCulture: ").Append(TemplateCulture).Append("\n");
            sb.Append("  TemplateValues: ").Append(TemplateValues).Append("\n");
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
