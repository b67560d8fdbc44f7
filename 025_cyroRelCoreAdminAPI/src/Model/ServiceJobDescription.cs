using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ServiceJobDescription
    /// </summary>
    [DataContract(Name = "ServiceJobDescription")]
    public partial class ServiceJobDescription
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobDescription" /> class.
        /// </summary>
        [JsonConstructor]
        public ServiceJobDescription()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobDescription" /> class.
        /// </summary>
        public ServiceJobDescription(ServiceJobStatus? status = default(ServiceJobStatus?), int? elapsedTimeSeconds = default(int?), DateTime? lastRun = default(DateTime?), DateTime? nextRun = default(DateTime?), string text = default(string))
        {
            this.Status = status;
            this.ElapsedTimeSeconds = elapsedTimeSeconds;
            this.LastRun = lastRun;
            this.NextRun = nextRun;
            this.Text = text;
        }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name = "status", EmitDefaultValue = true)]
        public ServiceJobStatus? Status { get; set; }

        /// <summary>
        /// Gets or Sets ElapsedTimeSeconds
        /// </summary>
        [DataMember(Name = "elapsedTimeSeconds", EmitDefaultValue = true)]
        public int? ElapsedTimeSeconds { get; set; }

        /// <summary>
        /// Gets or Sets LastRun
        /// </summary>
        [DataMember(Name = "lastRun", EmitDefaultValue = true)]
        public DateTime? LastRun { get; set; }

        /// <summary>
        /// Gets or Sets NextRun
        /// </summary>
        [DataMember(Name = "nextRun", EmitDefaultValue = true)]
        public DateTime? NextRun { get; set; }

        /// <summary>
        /// Gets or Sets Text
        /// </summary>
        [DataMember(Name = "text", EmitDefaultValue = true)]
        public string Text { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ServiceJobDescription {\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  ElapsedTimeSeconds: ").Append(ElapsedTimeSeconds).Append("\n");
            sb.Append("  LastRun: ").Append(LastRun).Append("\n");
            sb.Append("  NextRun: ").Append(NextRun).Append("\n");
            sb.Append("  Text: ").Append(Text).Append("\n");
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
