using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// ItemRightDTO
    /// </summary>
    [DataContract(Name = "ItemRightDTO")]
    public partial class ItemRightDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemRightDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public ItemRightDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemRightDTO" /> class.
        /// </summary>
        public ItemRightDTO(int rightId = default(int), int groupId = default(int), List<ItemAllowedRights> allowedRights = default(List<ItemAllowedRights>))
        {
            this.RightId = rightId;
            this.GroupId = groupId;
            this.AllowedRights = allowedRights;
        }

        /// <summary>
        /// Gets or Sets RightId
        /// </summary>
        [DataMember(Name = "rightId", EmitDefaultValue = true)]
        public int RightId { get; set; }

        /// <summary>
        /// Gets or Sets GroupId
        /// </summary>
        [DataMember(Name = "groupId", EmitDefaultValue = true)]
        public int GroupId { get; set; }

        /// <summary>
        /// Gets or Sets AllowedRights
        /// </summary>
        [DataMember(Name = "allowedRights", EmitDefaultValue = true)]
        public List<ItemAllowedRights> AllowedRights { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ItemRightDTO {\n");
            sb.Append("  RightId: ").Append(RightId).Append("\n");
            sb.Append("  GroupId: ").Append(GroupId).Append("\n");
            sb.Append("  AllowedRights: ").Append(AllowedRights).Append("\n");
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
