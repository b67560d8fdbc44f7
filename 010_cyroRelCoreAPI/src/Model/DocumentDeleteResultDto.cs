using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// DocumentDeleteResultDto
    /// </summary>
    [DataContract(Name = "DocumentDeleteResultDto")]
    public partial class DocumentDeleteResultDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentDeleteResultDto" /> class.
        /// </summary>
        [JsonConstructor]
        public DocumentDeleteResultDto()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentDeleteResultDto" /> class.
        /// </summary>
        public DocumentDeleteResultDto(string itemUri = default(string), DocumentDeleteStatus status = default(DocumentDeleteStatus), string message = default(string))
        {
            this.ItemUri = itemUri;
            this.Status = status;
            this.Message = message;
        }

        /// <summary>
        /// Gets or Sets ItemUri
        /// </summary>
        [DataMember(Name = "itemUri", EmitDefaultValue = true)]
        public string ItemUri { get; set; }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name = "status", EmitDefaultValue = true)]
        public DocumentDeleteStatus Status { get; set; }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [DataMember(Name = "message", EmitDefaultValue = true)]
        public string Message { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class DocumentDeleteResultDto {\n");
            sb.Append("  ItemUri: ").Append(ItemUri).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  Message: ").Append(Message).Append("\n");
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
