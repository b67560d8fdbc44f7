using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Memberships
    /// </summary>
    [DataContract(Name = "Memberships")]
    public partial class Memberships
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Memberships" /> class.
        /// </summary>
        [JsonConstructor]
        public Memberships()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Memberships" /> class.
        /// </summary>
        public Memberships(List<GroupGroupRef> parents = default(List<GroupGroupRef>), List<GroupGroupRef> children = default(List<GroupGroupRef>), List<UserGroupRef> users = default(List<UserGroupRef>))
        {
            this.Parents = parents;
            this.Children = children;
            this.Users = users;
        }

        /// <summary>
        /// Gets or Sets Parents
        /// </summary>
        [DataMember(Name = "parents", EmitDefaultValue = true)]
        public List<GroupGroupRef> Parents { get; set; }

        /// <summary>
        /// Gets or Sets Children
        /// </summary>
        [DataMember(Name = "children", EmitDefaultValue = true)]
        public List<GroupGroupRef> Children { get; set; }

        /// <summary>
        /// Gets or Sets Users
        /// </summary>
        [DataMember(Name = "users", EmitDefaultValue = true)]
        public List<UserGroupRef> Users { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class Memberships {\n");
            sb.Append("  Parents: ").Append(Parents).Append("\n");
            sb.Append("  Children: ").Append(Children).Append("\n");
            sb.Append("  Users: ").Append(Users).Append("\n");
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
