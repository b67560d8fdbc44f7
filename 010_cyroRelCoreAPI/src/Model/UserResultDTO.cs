using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// UserResultDTO
    /// </summary>
    [DataContract(Name = "UserResultDTO")]
    public partial class UserResultDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserResultDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public UserResultDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserResultDTO" /> class.
        /// </summary>
        public UserResultDTO(int id = default(int), string name = default(string), string fullName = default(string), string email = default(string), string language = default(string), bool isActive = default(bool), PrincipalSource? principalSource = default(PrincipalSource?), UserDeletionState? deletionState = default(UserDeletionState?))
        {
            this.Id = id;
            this.Name = name;
            this.FullName = fullName;
            this.Email = email;
            this.Language = language;
            this.IsActive = isActive;
            this.PrincipalSource = principalSource;
            this.DeletionState = deletionState;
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
        /// Gets or Sets FullName
        /// </summary>
        [DataMember(Name = "fullName", EmitDefaultValue = true)]
        public string FullName { get; set; }

        /// <summary>
        /// Gets or Sets Email
        /// </summary>
        [DataMember(Name = "email", EmitDefaultValue = true)]
        public string Email { get; set; }

        /// <summary>
        /// Gets or Sets Language
        /// </summary>
        [DataMember(Name = "language", EmitDefaultValue = true)]
        public string Language { get; set; }

        /// <summary>
        /// Gets or Sets IsActive
        /// </summary>
        [DataMember(Name = "isActive", EmitDefaultValue = true)]
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or Sets PrincipalSource
        /// </summary>
        [DataMember(Name = "principalSource", EmitDefaultValue = true)]
        public PrincipalSource? PrincipalSource { get; set; }

        /// <summary>
        /// Gets or Sets DeletionState
        /// </summary>
        [DataMember(Name = "deletionState", EmitDefaultValue = true)]
        public UserDeletionState? DeletionState { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UserResultDTO {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  FullName: ").Append(FullName).Append("\n");
            sb.Append("  Email: ").Append(Email).Append("\n");
            sb.Append("  Language: ").Append(Language).Append("\n");
            sb.Append("  IsActive: ").Append(IsActive).Append("\n");
            sb.Append("  PrincipalSource: ").Append(PrincipalSource).Append("\n");
            sb.Append("  DeletionState: ").Append(DeletionState).Append("\n");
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
