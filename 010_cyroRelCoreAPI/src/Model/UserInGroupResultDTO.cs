using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// UserInGroupResultDTO
    /// </summary>
    [DataContract(Name = "UserInGroupResultDTO")]
    public partial class UserInGroupResultDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserInGroupResultDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public UserInGroupResultDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserInGroupResultDTO" /> class.
        /// </summary>
        public UserInGroupResultDTO(int userId = default(int), int groupId = default(int), bool isMember = default(bool))
        {
            this.UserId = userId;
            this.GroupId = groupId;
            this.IsMember = isMember;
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
        /// Gets or Sets IsMember
        /// </summary>
        [DataMember(Name = "isMember", EmitDefaultValue = true)]
        public bool IsMember { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UserInGroupResultDTO {\n");
            sb.Append("  UserId: ").Append(UserId).Append("\n");
            sb.Append("  GroupId: ").Append(GroupId).Append("\n");
            sb.Append("  IsMember: ").Append(IsMember).Append("\n");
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
