using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ReminderFilterValues
    /// </summary>
    [DataContract(Name = "ReminderFilterValues")]
    public partial class ReminderFilterValues
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderFilterValues" /> class.
        /// </summary>
        [JsonConstructor]
        public ReminderFilterValues()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderFilterValues" /> class.
        /// </summary>
        public ReminderFilterValues(List<CustomActionId> customActionIds = default(List<CustomActionId>), List<ActionState> actionStates = default(List<ActionState>))
        {
            this.CustomActionIds = customActionIds;
            this.ActionStates = actionStates;
        }

        /// <summary>
        /// Gets or Sets CustomActionIds
        /// </summary>
        [DataMember(Name = "customActionIds", EmitDefaultValue = true)]
        public List<CustomActionId> CustomActionIds { get; set; }

        /// <summary>
        /// Gets or Sets ActionStates
        /// </summary>
        [DataMember(Name = "actionStates", EmitDefaultValue = true)]
        public List<ActionState> ActionStates { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ReminderFilterValues {\n");
            sb.Append("  CustomActionIds: ").Append(CustomActionIds).Append("\n");
            sb.Append("  ActionStates: ").Append(ActionStates).Append("\n");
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
