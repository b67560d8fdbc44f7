using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// DocumentShareCreationDto
    /// </summary>
    [DataContract(Name = "DocumentShareCreationDto")]
    public partial class DocumentShareCreationDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentShareCreationDto" /> class.
        /// </summary>
        [JsonConstructor]
        public DocumentShareCreationDto()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentShareCreationDto" /> class.
        /// </summary>
        public DocumentShareCreationDto(DateTime? expiresAt = default(DateTime?), string password = default(string))
        {
            this.ExpiresAt = expiresAt;
            this.Password = password;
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
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class DocumentShareCreationDto {\n");
            sb.Append("  ExpiresAt: ").Append(ExpiresAt).Append("\n");
            sb.Append("  Password: ").Append(Password).Append("\n");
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
