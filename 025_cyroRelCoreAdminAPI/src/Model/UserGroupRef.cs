using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// UserGroupRef
    /// </summary>
    [DataContract(Name = "UserGroupRef")]
    public partial class UserGroupRef
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserGroupRef" /> class.
        /// </summary>
        [JsonConstructor]
        public UserGroupRef()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserGroupRef" /> class.
        /// </summary>
        public UserGroupRef(int userId = default(int), int groupId = default(int))
        {
            this.UserId = userId;
            this.GroupId = groupId;
        }

        /// <summary>
        /// Gets or Sets UserId
        /// </summary>
        [DataMember(Name = "userId", EmitDefaultValue = true)]
        public int UserId { get; set; }

        /// <summary>
        /// Gets or Sets GroupId
        /// </summary>
        [DataMember(Name = "groupId", EmitDefaultValue = true)]
        public int GroupId { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UserGroupRef {\n");
            sb.Append("  UserId: ").Append(UserId).Append("\n");
            sb.Append("  GroupId: ").Append(GroupId).Append("\n");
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
