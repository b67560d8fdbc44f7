using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ServiceJobDefaults
    /// </summary>
    [DataContract(Name = "ServiceJobDefaults")]
    public partial class ServiceJobDefaults
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobDefaults" /> class.
        /// </summary>
        [JsonConstructor]
        public ServiceJobDefaults()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobDefaults" /> class.
        /// </summary>
        public ServiceJobDefaults(string jobId = default(string), ServiceJobClassType? classType = default(ServiceJobClassType?), Dictionary<string, Object> settings = default(Dictionary<string, Object>))
        {
            this.JobId = jobId;
            this.ClassType = classType;
            this.Settings = settings;
        }

        /// <summary>
        /// Gets or Sets JobId
        /// </summary>
        [DataMember(Name = "jobId", EmitDefaultValue = true)]
        public string JobId { get; set; }

        /// <summary>
        /// Gets or Sets ClassType
        /// </summary>
        [DataMember(Name = "classType", EmitDefaultValue = true)]
        public ServiceJobClassType? ClassType { get; set; }

        /// <summary>
        /// Gets or Sets Settings
        /// </summary>
        [DataMember(Name = "settings", EmitDefaultValue = true)]
        public Dictionary<string, Object> Settings { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ServiceJobDefaults {\n");
            sb.Append("  JobId: ").Append(JobId).Append("\n");
            sb.Append("  ClassType: ").Append(ClassType).Append("\n");
            sb.Append("  Settings: ").Append(Settings).Append("\n");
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
