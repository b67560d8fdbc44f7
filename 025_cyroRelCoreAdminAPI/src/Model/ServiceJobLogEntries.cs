using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ServiceJobLogEntries
    /// </summary>
    [DataContract(Name = "ServiceJobLogEntries")]
    public partial class ServiceJobLogEntries
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobLogEntries" /> class.
        /// </summary>
        [JsonConstructor]
        public ServiceJobLogEntries()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobLogEntries" /> class.
        /// </summary>
        public ServiceJobLogEntries(int totalCount = default(int), List<ServiceJobLogEntry> items = default(List<ServiceJobLogEntry>))
        {
            this.TotalCount = totalCount;
            this.Items = items;
        }

        /// <summary>
        /// Gets or Sets TotalCount
        /// </summary>
        [DataMember(Name = "totalCount", EmitDefaultValue = true)]
        public int TotalCount { get; set; }

        /// <summary>
        /// Gets or Sets Items
        /// </summary>
        [DataMember(Name = "items", EmitDefaultValue = true)]
        public List<ServiceJobLogEntry> Items { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ServiceJobLogEntries {\n");
            sb.Append("  TotalCount: ").Append(TotalCount).Append("\n");
            sb.Append("  Items: ").Append(Items).Append("\n");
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
