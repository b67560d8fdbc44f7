using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// CreateExternalUserResultDTO
    /// </summary>
    [DataContract(Name = "CreateExternalUserResultDTO")]
    public partial class CreateExternalUserResultDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateExternalUserResultDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public CreateExternalUserResultDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateExternalUserResultDTO" /> class.
        /// </summary>
        public CreateExternalUserResultDTO(int userId = default(int), bool created = default(bool), string invitationUrl = default(string))
        {
            this.UserId = userId;
            this.Created = created;
            this.InvitationUrl = invitationUrl;
        }

        /// <summary>
        /// Gets or Sets UserId
        /// </summary>
        [DataMember(Name = "userId", EmitDefaultValue = true)]
        public int UserId { get; set; }

        /// <summary>
        /// Gets or Sets Created
        /// </summary>
        [DataMember(Name = "created", EmitDefaultValue = true)]
        public bool Created { get; set; }

        /// <summary>
        /// Gets or Sets InvitationUrl
        /// </summary>
        [DataMember(Name = "invitationUrl", EmitDefaultValue = true)]
        public string InvitationUrl { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class CreateExternalUserResultDTO {\n");
            sb.Append("  UserId: ").Append(UserId).Append("\n");
            sb.Append("  Created: ").Append(Created).Append("\n");
            sb.Append("  InvitationUrl: ").Append(InvitationUrl).Append("\n");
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
