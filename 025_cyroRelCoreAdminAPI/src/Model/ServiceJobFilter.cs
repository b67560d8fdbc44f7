using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ServiceJobFilter
    /// </summary>
    [DataContract(Name = "ServiceJobFilter")]
    public partial class ServiceJobFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobFilter" /> class.
        /// </summary>
        [JsonConstructor]
        public ServiceJobFilter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobFilter" /> class.
        /// </summary>
        public ServiceJobFilter(DateTime? startDate = default(DateTime?), DateTime? endDate = default(DateTime?), List<string> logTypes = default(List<string>))
        {
            this.StartDate = startDate;
            this.EndDate = endDate;
            this.LogTypes = logTypes;
        }

        /// <summary>
        /// Gets or Sets StartDate
        /// </summary>
        [DataMember(Name = "startDate", EmitDefaultValue = true)]
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Gets or Sets EndDate
        /// </summary>
        [DataMember(Name = "endDate", EmitDefaultValue = true)]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Gets or Sets LogTypes
        /// </summary>
        [DataMember(Name = "logTypes", EmitDefaultValue = true)]
        public List<string> LogTypes { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ServiceJobFilter {\n");
            sb.Append("  StartDate: ").Append(StartDate).Append("\n");
            sb.Append("  EndDate: ").Append(EndDate).Append("\n");
            sb.Append("  LogTypes: ").Append(LogTypes).Append("\n");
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
