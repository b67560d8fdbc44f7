using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ActionState
    /// </summary>
    [DataContract(Name = "ActionState")]
    public partial class ActionState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionState" /> class.
        /// </summary>
        [JsonConstructor]
        public ActionState()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionState" /> class.
        /// </summary>
        public ActionState(CustomActionStateDTO? state = default(CustomActionStateDTO?), int count = default(int))
        {
            this.State = state;
            this.Count = count;
        }

        /// <summary>
        /// Gets or Sets State
        /// </summary>
        [DataMember(Name = "state", EmitDefaultValue = true)]
        public CustomActionStateDTO? State { get; set; }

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
            sb.Append("class ActionState {\n");
            sb.Append("  State: ").Append(State).Append("\n");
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
