using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ServiceJobProgress
    /// </summary>
    [DataContract(Name = "ServiceJobProgress")]
    public partial class ServiceJobProgress
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobProgress" /> class.
        /// </summary>
        [JsonConstructor]
        public ServiceJobProgress()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobProgress" /> class.
        /// </summary>
        public ServiceJobProgress(string jobId = default(string), ServiceJobStatus? status = default(ServiceJobStatus?), int percent = default(int), string message = default(string), LoadingStateValue? loadingState = default(LoadingStateValue?))
        {
            this.JobId = jobId;
            this.Status = status;
            this.Percent = percent;
            this.Message = message;
            this.LoadingState = loadingState;
        }

        /// <summary>
        /// Gets or Sets JobId
        /// </summary>
        [DataMember(Name = "jobId", EmitDefaultValue = true)]
        public string JobId { get; set; }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name = "status", EmitDefaultValue = true)]
        public ServiceJobStatus? Status { get; set; }

        /// <summary>
        /// Gets or Sets Percent
        /// </summary>
        [DataMember(Name = "percent", EmitDefaultValue = true)]
        public int Percent { get; set; }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [DataMember(Name = "message", EmitDefaultValue = true)]
        public string Message { get; set; }

        /// <summary>
        /// Gets or Sets LoadingState
        /// </summary>
        [DataMember(Name = "loadingState", EmitDefaultValue = true)]
        public LoadingStateValue? LoadingState { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ServiceJobProgress {\n");
            sb.Append("  JobId: ").Append(JobId).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  Percent: ").Append(Percent).Append("\n");
            sb.Append("  Message: ").Append(Message).Append("\n");
            sb.Append("  LoadingState: ").Append(LoadingState).Append("\n");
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
