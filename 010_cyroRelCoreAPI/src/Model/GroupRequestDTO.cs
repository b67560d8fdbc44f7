using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// GroupRequestDTO
    /// </summary>
    [DataContract(Name = "GroupRequestDTO")]
    public partial class GroupRequestDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupRequestDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public GroupRequestDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupRequestDTO" /> class.
        /// </summary>
        public GroupRequestDTO(string name = default(string), string description = default(string), string email = default(string))
        {
            this.Name = name;
            this.Description = description;
            this.Email = email;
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
        /// Gets or Sets Email
        /// </summary>
        [DataMember(Name = "email", EmitDefaultValue = true)]
        public string Email { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class GroupRequestDTO {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  Email: ").Append(Email).Append("\n");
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
