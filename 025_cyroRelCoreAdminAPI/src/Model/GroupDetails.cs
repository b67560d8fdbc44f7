using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// GroupDetails
    /// </summary>
    [DataContract(Name = "GroupDetails")]
    public partial class GroupDetails
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupDetails" /> class.
        /// </summary>
        [JsonConstructor]
        public GroupDetails()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupDetails" /> class.
        /// </summary>
        public GroupDetails(int id = default(int), string name = default(string), string description = default(string), string emailAddress = default(string), int? tenantId = default(int?), PrincipalSource? principalSource = default(PrincipalSource?))
        {
            this.Id = id;
            this.Name = name;
            this.Description = description;
            this.EmailAddress = emailAddress;
            this.TenantId = tenantId;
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
            sb.Append("class GroupDetails {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  EmailAddress: ").Append(EmailAddress).Append("\n");
            sb.Append("  TenantId: ").Append(TenantId).Append("\n");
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
