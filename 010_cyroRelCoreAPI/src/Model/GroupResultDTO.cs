using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// GroupResultDTO
    /// </summary>
    [DataContract(Name = "GroupResultDTO")]
    public partial class GroupResultDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupResultDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public GroupResultDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupResultDTO" /> class.
        /// </summary>
        public GroupResultDTO(int id = default(int), string name = default(string), string description = default(string), string email = default(string), PrincipalSource? principalSource = default(PrincipalSource?))
        {
            this.Id = id;
            this.Name = name;
            this.Description = description;
            this.Email = email;
            this.PrincipalSource = principalSource;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = true)]
        public int Id { get; set; }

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
        /// Gets or Sets PrincipalSource
        /// </summary>
        [DataMember(Name = "principalSource", EmitDefaultValue = true)]
        public PrincipalSource? PrincipalSource { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class GroupResultDTO {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  Email: ").Append(Email).Append("\n");
            sb.Append("  PrincipalSource: ").Append(PrincipalSource).Append("\n");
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
