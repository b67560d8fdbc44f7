using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// AdminGetMembershipBody
    /// </summary>
    [DataContract(Name = "AdminGetMembershipBody")]
    public partial class AdminGetMembershipBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdminGetMembershipBody" /> class.
        /// </summary>
        [JsonConstructor]
        public AdminGetMembershipBody()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AdminGetMembershipBody" /> class.
        /// </summary>
        public AdminGetMembershipBody(List<int> groupIds = default(List<int>), List<int> userIds = default(List<int>))
        {
            this.GroupIds = groupIds;
            this.UserIds = userIds;
        }

        /// <summary>
        /// Gets or Sets GroupIds
        /// </summary>
        [DataMember(Name = "groupIds", EmitDefaultValue = true)]
        public List<int> GroupIds { get; set; }

        /// <summary>
        /// Gets or Sets UserIds
        /// </summary>
        [DataMember(Name = "userIds", EmitDefaultValue = true)]
        public List<int> UserIds { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class AdminGetMembershipBody {\n");
            sb.Append("  GroupIds: ").Append(GroupIds).Append("\n");
            sb.Append("  UserIds: ").Append(UserIds).Append("\n");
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
