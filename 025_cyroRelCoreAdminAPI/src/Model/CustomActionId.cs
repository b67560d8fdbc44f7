using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// CustomActionId
    /// </summary>
    [DataContract(Name = "CustomActionId")]
    public partial class CustomActionId
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomActionId" /> class.
        /// </summary>
        [JsonConstructor]
        public CustomActionId()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomActionId" /> class.
        /// </summary>
        public CustomActionId(string id = default(string), int count = default(int))
        {
            this.Id = id;
            this.Count = count;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = true)]
        public string Id { get; set; }

        /// <summary>
        /// Gets or Sets Count
        /// </summary>
        [DataMember(Name = "count", EmitDefaultValue = true)]
        public int Count { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class CustomActionId {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Count: ").Append(Count).Append("\n");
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
