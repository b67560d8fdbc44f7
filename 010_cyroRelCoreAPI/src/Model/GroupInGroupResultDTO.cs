using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// GroupInGroupResultDTO
    /// </summary>
    [DataContract(Name = "GroupInGroupResultDTO")]
    public partial class GroupInGroupResultDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupInGroupResultDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public GroupInGroupResultDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupInGroupResultDTO" /> class.
        /// </summary>
        public GroupInGroupResultDTO(int groupId = default(int), int parentGroupId = default(int), bool isMember = default(bool))
        {
            this.GroupId = groupId;
            this.ParentGroupId = parentGroupId;
            this.IsMember = isMember;
        }

        /// <summary>
        /// Gets or Sets GroupId
        /// </summary>
        [DataMember(Name = "groupId", EmitDefaultValue = true)]
        public int GroupId { get; set; }

        /// <summary>
        /// Gets or Sets ParentGroupId
        /// </summary>
        [DataMember(Name = "parentGroupId", EmitDefaultValue = true)]
        public int ParentGroupId { get; set; }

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
            sb.Append("class GroupInGroupResultDTO {\n");
            sb.Append("  GroupId: ").Append(GroupId).Append("\n");
            sb.Append("  ParentGroupId: ").Append(ParentGroupId).Append("\n");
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
