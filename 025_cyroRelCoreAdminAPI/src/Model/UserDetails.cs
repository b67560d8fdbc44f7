using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// UserDetails
    /// </summary>
    [DataContract(Name = "UserDetails")]
    public partial class UserDetails
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserDetails" /> class.
        /// </summary>
        [JsonConstructor]
        public UserDetails()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserDetails" /> class.
        /// </summary>
        public UserDetails(int? id = default(int?), string name = default(string), string fullName = default(string), string emailAddress = default(string), int? tenantId = default(int?), string language = default(string), PrincipalSource? principalSource = default(PrincipalSource?), UserDeletionState? deletionState = default(UserDeletionState?), bool? isActive = default(bool?))
        {
            this.Id = id;
            this.Name = name;
            this.FullName = fullName;
            this.EmailAddress = emailAddress;
            this.TenantId = tenantId;
            this.Language = language;
            this.PrincipalSource = principalSource;
            this.DeletionState = deletionState;
            this.IsActive = isActive;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = true)]
        public int? Id { get; set; }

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
        /// Gets or Sets EmailAddress
        /// </summary>
        [DataMember(Name = "emailAddress", EmitDefaultValue = true)]
        public string EmailAddress { get; set; }

        /// <summary>
        /// Gets or Sets TenantId
        /// </summary>
        [DataMember(Name = "tenantId", EmitDefaultValue = true)]
        public int? TenantId { get; set; }

        /// <summary>
        /// Gets or Sets Language
        /// </summary>
        [DataMember(Name = "language", EmitDefaultValue = true)]
        public string Language { get; set; }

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
        /// Gets or Sets IsActive
        /// </summary>
        [DataMember(Name = "isActive", EmitDefaultValue = true)]
        public bool? IsActive { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UserDetails {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  FullName: ").Append(FullName).Append("\n");
            sb.Append("  EmailAddress: ").Append(EmailAddress).Append("\n");
            sb.Append("  TenantId: ").Append(TenantId).Append("\n");
            sb.Append("  Language: ").Append(Language).Append("\n");
            sb.Append("  PrincipalSource: ").Append(PrincipalSource).Append("\n");
            sb.Append("  DeletionState: ").Append(DeletionState).Append("\n");
            sb.Append("  IsActive: ").Append(IsActive).Append("\n");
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
