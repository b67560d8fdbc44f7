using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// WeekDay
    /// </summary>
    [DataContract(Name = "WeekDay")]
    public partial class WeekDay
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WeekDay" /> class.
        /// </summary>
        [JsonConstructor]
        public WeekDay()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WeekDay" /> class.
        /// </summary>
        public WeekDay(int offset = default(int), DayOfWeek dayOfWeek = default(DayOfWeek))
        {
            this.Offset = offset;
            this.DayOfWeek = dayOfWeek;
        }

        /// <summary>
        /// Gets or Sets Offset
        /// </summary>
        [DataMember(Name = "offset", EmitDefaultValue = true)]
        public int Offset { get; set; }

        /// <summary>
        /// Gets or Sets DayOfWeek
        /// </summary>
        [DataMember(Name = "dayOfWeek", EmitDefaultValue = true)]
        public DayOfWeek DayOfWeek { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class WeekDay {\n");
            sb.Append("  Offset: ").Append(Offset).Append("\n");
            sb.Append("  DayOfWeek: ").Append(DayOfWeek).Append("\n");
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
