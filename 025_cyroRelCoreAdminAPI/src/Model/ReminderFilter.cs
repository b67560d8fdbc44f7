using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ReminderFilter
    /// </summary>
    [DataContract(Name = "ReminderFilter")]
    public partial class ReminderFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderFilter" /> class.
        /// </summary>
        [JsonConstructor]
        public ReminderFilter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderFilter" /> class.
        /// </summary>
        public ReminderFilter(List<string> customActionIds = default(List<string>), List<CustomActionStateDTO> actionStates = default(List<CustomActionStateDTO>), DateTime? @from = default(DateTime?), DateTime? to = default(DateTime?))
        {
            this.CustomActionIds = customActionIds;
            this.ActionStates = actionStates;
            this.From = @from;
            this.To = to;
        }

        /// <summary>
        /// Gets or Sets CustomActionIds
        /// </summary>
        [DataMember(Name = "customActionIds", EmitDefaultValue = true)]
        public List<string> CustomActionIds { get; set; }

        /// <summary>
        /// Gets or Sets ActionStates
        /// </summary>
        [DataMember(Name = "actionStates", EmitDefaultValue = true)]
        public List<CustomActionStateDTO> ActionStates { get; set; }

        /// <summary>
        /// Gets or Sets From
        /// </summary>
        [DataMember(Name = "from", EmitDefaultValue = true)]
        public DateTime? From { get; set; }

        /// <summary>
        /// Gets or Sets To
        /// </summary>
        [DataMember(Name = "to", EmitDefaultValue = true)]
        public DateTime? To { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ReminderFilter {\n");
            sb.Append("  CustomActionIds: ").Append(CustomActionIds).Append("\n");
            sb.Append("  ActionStates: ").Append(ActionStates).Append("\n");
            sb.Append("  From: ").Append(From).Append("\n");
            sb.Append("  To: ").Append(To).Append("\n");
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
