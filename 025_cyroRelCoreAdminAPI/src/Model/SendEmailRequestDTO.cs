using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// SendEmailRequestDTO
    /// </summary>
    [DataContract(Name = "SendEmailRequestDTO")]
    public partial class SendEmailRequestDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SendEmailRequestDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public SendEmailRequestDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SendEmailRequestDTO" /> class.
        /// </summary>
        public SendEmailRequestDTO(bool html = default(bool), string recipientId = default(string), string recipientName = default(string), string sendMethod = default(string), string recipientAddress = default(string), string subject = default(string), string body = default(string), Priority? priority = default(Priority?))
        {
            this.Html = html;
            this.RecipientId = recipientId;
            this.RecipientName = recipientName;
            this.SendMethod = sendMethod;
            this.RecipientAddress = recipientAddress;
            this.Subject = subject;
            this.Body = body;
            this.Priority = priority;
        }

        /// <summary>
        /// Gets or Sets Html
        /// </summary>
        [DataMember(Name = "html", EmitDefaultValue = true)]
        public bool Html { get; set; }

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
        /// Gets or Sets SendMethod
        /// </summary>
        [DataMember(Name = "sendMethod", EmitDefaultValue = true)]
        public string SendMethod { get; set; }

        /// <summary>
        /// Gets or Sets RecipientAddress
        /// </summary>
        [DataMember(Name = "recipientAddress", EmitDefaultValue = true)]
        public string RecipientAddress { get; set; }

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
            sb.Append("class SendEmailRequestDTO {\n");
            sb.Append("  Html: ").Append(Html).Append("\n");
            sb.Append("  RecipientId: ").Append(RecipientId).Append("\n");
            sb.Append("  RecipientName: ").Append(RecipientName).Append("\n");
            sb.Append("  SendMethod: ").Append(SendMethod).Append("\n");
            sb.Append("  RecipientAddress: ").Append(RecipientAddress).Append("\n");
            sb.Append("  Subject: ").Append(Subject).Append("\n");
            sb.Append("  Body: ").Append(Body).Append("\n");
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
