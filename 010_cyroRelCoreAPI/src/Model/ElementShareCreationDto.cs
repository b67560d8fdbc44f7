using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// ElementShareCreationDto
    /// </summary>
    [DataContract(Name = "ElementShareCreationDto")]
    public partial class ElementShareCreationDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElementShareCreationDto" /> class.
        /// </summary>
        [JsonConstructor]
        public ElementShareCreationDto()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementShareCreationDto" /> class.
        /// </summary>
        public ElementShareCreationDto(DateTime? expiresAt = default(DateTime?), string password = default(string), bool? allowUpload = default(bool?))
        {
            this.ExpiresAt = expiresAt;
            this.Password = password;
            this.AllowUpload = allowUpload;
        }

        /// <summary>
        /// Gets or Sets ExpiresAt
        /// </summary>
        [DataMember(Name = "expiresAt", EmitDefaultValue = true)]
        public DateTime? ExpiresAt { get; set; }

        /// <summary>
        /// Gets or Sets Password
        /// </summary>
        [DataMember(Name = "password", EmitDefaultValue = true)]
        public string Password { get; set; }

        /// <summary>
        /// Gets or Sets AllowUpload
        /// </summary>
        [DataMember(Name = "allowUpload", EmitDefaultValue = true)]
        public bool? AllowUpload { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ElementShareCreationDto {\n");
            sb.Append("  ExpiresAt: ").Append(ExpiresAt).Append("\n");
            sb.Append("  Password: ").Append(Password).Append("\n");
            sb.Append("  AllowUpload: ").Append(AllowUpload).Append("\n");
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
