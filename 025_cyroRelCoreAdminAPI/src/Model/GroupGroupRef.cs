using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// GroupGroupRef
    /// </summary>
    [DataContract(Name = "GroupGroupRef")]
    public partial class GroupGroupRef
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupGroupRef" /> class.
        /// </summary>
        [JsonConstructor]
        public GroupGroupRef()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupGroupRef" /> class.
        /// </summary>
        public GroupGroupRef(int groupId = default(int), int parentGroupId = default(int))
        {
            this.GroupId = groupId;
            this.ParentGroupId = parentGroupId;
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
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class GroupGroupRef {\n");
            sb.Append("  GroupId: ").Append(GroupId).Append("\n");
            sb.Append("  ParentGroupId: ").Append(ParentGroupId).Append("\n");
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
