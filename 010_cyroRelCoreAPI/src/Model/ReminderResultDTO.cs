using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// ReminderResultDTO
    /// </summary>
    [DataContract(Name = "ReminderResultDTO")]
    public partial class ReminderResultDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderResultDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public ReminderResultDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderResultDTO" /> class.
        /// </summary>
        public ReminderResultDTO(int id = default(int), DateTime reminderDate = default(DateTime), string reason = default(string), ReminderPriority priority = default(ReminderPriority), string itemUri = default(string), int? recipientUserId = default(int?), int? recipientGroupId = default(int?), bool? isMail = default(bool?), string actionId = default(string), Dictionary<string, Object> summary = default(Dictionary<string, Object>))
        {
            this.Id = id;
            this.ReminderDate = reminderDate;
            this.Reason = reason;
            this.Priority = priority;
            this.ItemUri = itemUri;
            this.RecipientUserId = recipientUserId;
            this.RecipientGroupId = recipientGroupId;
            this.IsMail = isMail;
            this.ActionId = actionId;
            this.Summary = summary;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets ReminderDate
        /// </summary>
        [DataMember(Name = "reminderDate", EmitDefaultValue = true)]
        public DateTime ReminderDate { get; set; }

        /// <summary>
        /// Gets or Sets Reason
        /// </summary>
        [DataMember(Name = "reason", EmitDefaultValue = true)]
        public string Reason { get; set; }

        /// <summary>
        /// Gets or Sets Priority
        /// </summary>
        [DataMember(Name = "priority", EmitDefaultValue = true)]
        public ReminderPriority Priority { get; set; }

        /// <summary>
        /// Gets or Sets ItemUri
        /// </summary>
        [DataMember(Name = "itemUri", EmitDefaultValue = true)]
        public string ItemUri { get; set; }

        /// <summary>
        /// Gets or Sets RecipientUserId
        /// </summary>
        [DataMember(Name = "recipientUserId", EmitDefaultValue = true)]
        public int? RecipientUserId { get; set; }

        /// <summary>
        /// Gets or Sets RecipientGroupId
        /// </summary>
        [DataMember(Name = "recipientGroupId", EmitDefaultValue = true)]
        public int? RecipientGroupId { get; set; }

        /// <summary>
        /// Gets or Sets IsMail
        /// </summary>
        [DataMember(Name = "isMail", EmitDefaultValue = true)]
        public bool? IsMail { get; set; }

        /// <summary>
        /// Gets or Sets ActionId
        /// </summary>
        [DataMember(Name = "actionId", EmitDefaultValue = true)]
        public string ActionId { get; set; }

        /// <summary>
        /// Gets or Sets Summary
        /// </summary>
        [DataMember(Name = "summary", EmitDefaultValue = true)]
        public Dictionary<string, Object> Summary { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ReminderResultDTO {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  ReminderDate: ").Append(ReminderDate).Append("\n");
            sb.Append("  Reason: ").Append(Reason).Append("\n");
            sb.Append("  Priority: ").Append(Priority).Append("\n");
            sb.Append("  ItemUri: ").Append(ItemUri).Append("\n");
            sb.Append("  RecipientUserId: ").Append(RecipientUserId).Append("\n");
            sb.Append("  RecipientGroupId: ").Append(RecipientGroupId).Append("\n");
            sb.Append("  IsMail: ").Append(IsMail).Append("\n");
            sb.Append("  ActionId: ").Append(ActionId).Append("\n");
            sb.Append("  Summary: ").Append(Summary).Append("\n");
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
