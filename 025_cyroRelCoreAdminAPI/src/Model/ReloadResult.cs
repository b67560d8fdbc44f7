using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ReloadResult
    /// </summary>
    [DataContract(Name = "ReloadResult")]
    public partial class ReloadResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReloadResult" /> class.
        /// </summary>
        [JsonConstructor]
        public ReloadResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReloadResult" /> class.
        /// </summary>
        public ReloadResult(Guid? id = default(Guid?), bool reloaded = default(bool), string message = default(string))
        {
            this.Id = id;
            this.Reloaded = reloaded;
            this.Message = message;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = true)]
        public Guid? Id { get; set; }

        /// <summary>
        /// Gets or Sets Reloaded
        /// </summary>
        [DataMember(Name = "reloaded", EmitDefaultValue = true)]
        public bool Reloaded { get; set; }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [DataMember(Name = "message", EmitDefaultValue = true)]
        public string Message { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ReloadResult {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Reloaded: ").Append(Reloaded).Append("\n");
            sb.Append("  Message: ").Append(Message).Append("\n");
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
