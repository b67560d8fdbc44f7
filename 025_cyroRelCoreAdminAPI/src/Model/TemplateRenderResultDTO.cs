using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// TemplateRenderResultDTO
    /// </summary>
    [DataContract(Name = "TemplateRenderResultDTO")]
    public partial class TemplateRenderResultDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateRenderResultDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public TemplateRenderResultDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateRenderResultDTO" /> class.
        /// </summary>
        public TemplateRenderResultDTO(string subject = default(string), string body = default(string), bool isHtml = default(bool), string culture = default(string))
        {
            this.Subject = subject;
            this.Body = body;
            this.IsHtml = isHtml;
            this.Culture = culture;
        }

        /// <summary>
        /// Gets or Sets Subject
        /// </summary>
        [DataMember(Name = "subject", EmitDefaultValue = true)]
        public string Subject { get; set; }

        /// <summary>
        /// Gets or Sets Body
        /// </summary>
        [DataMember(Name = "body", EmitDefaultValue = true)]
        public string Body { get; set; }

        /// <summary>
        /// Gets or Sets IsHtml
        /// </summary>
        [DataMember(Name = "isHtml", EmitDefaultValue = true)]
        public bool IsHtml { get; set; }

        /// <summary>
        /// Gets or Sets Culture
        /// </summary>
        [DataMember(Name = "culture", EmitDefaultValue = true)]
        public string Culture { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class TemplateRenderResultDTO {\n");
            sb.Append("  Subject: ").Append(Subject).Append("\n");
            sb.Append("  Body: ").Append(Body).Append("\n");
            sb.Append("  IsHtml: ").Append(IsHtml).Append("\n");
            sb.Append("  Culture: ").Append(Culture).Append("\n");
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
