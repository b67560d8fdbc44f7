using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// CalendarEvent
    /// </summary>
    [DataContract(Name = "CalendarEvent")]
    public partial class CalendarEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarEvent" /> class.
        /// </summary>
        [JsonConstructor]
        public CalendarEvent()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarEvent" /> class.
        /// </summary>
        public CalendarEvent(string uid = default(string), string summary = default(string), string description = default(string), DateTime start = default(DateTime), DateTime end = default(DateTime), bool isAllDay = default(bool), string location = default(string), string itemUri = default(string), FreeBusyStatus? status = default(FreeBusyStatus?), List<RecurrencePattern> recurrenceRules = default(List<RecurrencePattern>))
        {
            this.Uid = uid;
            this.Summary = summary;
            this.Description = description;
            this.Start = start;
            this.End = end;
            this.IsAllDay = isAllDay;
            this.Location = location;
            this.ItemUri = itemUri;
            this.Status = status;
            this.RecurrenceRules = recurrenceRules;
        }

        /// <summary>
        /// Gets or Sets Uid
        /// </summary>
        [DataMember(Name = "uid", EmitDefaultValue = true)]
        public string Uid { get; set; }

        /// <summary>
        /// Gets or Sets Summary
        /// </summary>
        [DataMember(Name = "summary", EmitDefaultValue = true)]
        public string Summary { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name = "description", EmitDefaultValue = true)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or Sets Start
        /// </summary>
        [DataMember(Name = "start", EmitDefaultValue = true)]
        public DateTime Start { get; set; }

        /// <summary>
        /// Gets or Sets End
        /// </summary>
        [DataMember(Name = "end", EmitDefaultValue = true)]
        public DateTime End { get; set; }

        /// <summary>
        /// Gets or Sets IsAllDay
        /// </summary>
        [DataMember(Name = "isAllDay", EmitDefaultValue = true)]
        public bool IsAllDay { get; set; }

        /// <summary>
        /// Gets or Sets Location
        /// </summary>
        [DataMember(Name = "location", EmitDefaultValue = true)]
        public string Location { get; set; }

        /// <summary>
        /// Gets or Sets ItemUri
        /// </summary>
        [DataMember(Name = "itemUri", EmitDefaultValue = true)]
        public string ItemUri { get; set; }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name = "status", EmitDefaultValue = true)]
        public FreeBusyStatus? Status { get; set; }

        /// <summary>
        /// Gets or Sets RecurrenceRules
        /// </summary>
        [DataMember(Name = "recurrenceRules", EmitDefaultValue = true)]
        public List<RecurrencePattern> RecurrenceRules { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class CalendarEvent {\n");
            sb.Append("  Uid: ").Append(Uid).Append("\n");
            sb.Append("  Summary: ").Append(Summary).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  Start: ").Append(Start).Append("\n");
            sb.Append("  End: ").Append(End).Append("\n");
            sb.Append("  IsAllDay: ").Append(IsAllDay).Append("\n");
            sb.Append("  Location: ").Append(Location).Append("\n");
            sb.Append("  ItemUri: ").Append(ItemUri).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  RecurrenceRules: ").Append(RecurrenceRules).Append("\n");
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
