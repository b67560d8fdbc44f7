using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// CleanupCyroRelJobSetting
    /// </summary>
    [DataContract(Name = "CleanupCyroRelJobSetting")]
    public partial class CleanupCyroRelJobSetting
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CleanupCyroRelJobSetting" /> class.
        /// </summary>
        [JsonConstructor]
        public CleanupCyroRelJobSetting()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CleanupCyroRelJobSetting" /> class.
        /// </summary>
        public CleanupCyroRelJobSetting(string jobId = default(string), int deleteAgeDays = default(int), bool skip = default(bool))
        {
            this.JobId = jobId;
            this.DeleteAgeDays = deleteAgeDays;
            this.Skip = skip;
        }

        /// <summary>
        /// Gets or Sets JobId
        /// </summary>
        [DataMember(Name = "jobId", EmitDefaultValue = true)]
        public string JobId { get; set; }

        /// <summary>
        /// Gets or Sets DeleteAgeDays
        /// </summary>
        [DataMember(Name = "deleteAgeDays", EmitDefaultValue = true)]
        public int DeleteAgeDays { get; set; }

        /// <summary>
        /// Gets or Sets Skip
        /// </summary>
        [DataMember(Name = "skip", EmitDefaultValue = true)]
        public bool Skip { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class CleanupCyroRelJobSetting {\n");
            sb.Append("  JobId: ").Append(JobId).Append("\n");
            sb.Append("  DeleteAgeDays: ").Append(DeleteAgeDays).Append("\n");
            sb.Append("  Skip: ").Append(Skip).Append("\n");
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
