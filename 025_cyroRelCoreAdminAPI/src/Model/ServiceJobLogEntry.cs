using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ServiceJobLogEntry
    /// </summary>
    [DataContract(Name = "ServiceJobLogEntry")]
    public partial class ServiceJobLogEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobLogEntry" /> class.
        /// </summary>
        [JsonConstructor]
        public ServiceJobLogEntry()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobLogEntry" /> class.
        /// </summary>
        public ServiceJobLogEntry(int id = default(int), DateTime time = default(DateTime), string document = default(string), string logType = default(string), string errorType = default(string), string errorText = default(string))
        {
            this.Id = id;
            this.Time = time;
            this.Document = document;
            this.LogType = logType;
            this.ErrorType = errorType;
            this.ErrorText = errorText;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = true)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets Time
        /// </summary>
        [DataMember(Name = "time", EmitDefaultValue = true)]
        public DateTime Time { get; set; }

        /// <summary>
        /// Gets or Sets Document
        /// </summary>
        [DataMember(Name = "document", EmitDefaultValue = true)]
        public string Document { get; set; }

        /// <summary>
        /// Gets or Sets LogType
        /// </summary>
        [DataMember(Name = "logType", EmitDefaultValue = true)]
        public string LogType { get; set; }

        /// <summary>
        /// Gets or Sets ErrorType
        /// </summary>
        [DataMember(Name = "errorType", EmitDefaultValue = true)]
        public string ErrorType { get; set; }

        /// <summary>
        /// Gets or Sets ErrorText
        /// </summary>
        [DataMember(Name = "errorText", EmitDefaultValue = true)]
        public string ErrorText { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ServiceJobLogEntry {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Time: ").Append(Time).Append("\n");
            sb.Append("  Document: ").Append(Document).Append("\n");
            sb.Append("  LogType: ").Append(LogType).Append("\n");
            sb.Append("  ErrorType: ").Append(ErrorType).Append("\n");
            sb.Append("  ErrorText: ").Append(ErrorText).Append("\n");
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
