using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Assembly
    /// </summary>
    [DataContract(Name = "Assembly")]
    public partial class Assembly
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Assembly" /> class.
        /// </summary>
        [JsonConstructor]
        public Assembly()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Assembly" /> class.
        /// </summary>
        public Assembly(string fullName = default(string), string location = default(string))
        {
            this.FullName = fullName;
            this.Location = location;
        }

        /// <summary>
        /// Gets or Sets FullName
        /// </summary>
        [DataMember(Name = "fullName", EmitDefaultValue = true)]
        public string FullName { get; set; }

        /// <summary>
        /// Gets or Sets Location
        /// </summary>
        [DataMember(Name = "location", EmitDefaultValue = true)]
        public string Location { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class Assembly {\n");
            sb.Append("  FullName: ").Append(FullName).Append("\n");
            sb.Append("  Location: ").Append(Location).Append("\n");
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
