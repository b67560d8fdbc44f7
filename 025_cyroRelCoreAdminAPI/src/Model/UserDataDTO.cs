using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// UserDataDTO
    /// </summary>
    [DataContract(Name = "UserDataDTO")]
    public partial class UserDataDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserDataDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public UserDataDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserDataDTO" /> class.
        /// </summary>
        public UserDataDTO(string key = default(string), byte[] data = default(byte[]))
        {
            this.Key = key;
            this.Data = data;
        }

        /// <summary>
        /// Gets or Sets Key
        /// </summary>
        [DataMember(Name = "key", EmitDefaultValue = true)]
        public string Key { get; set; }

        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name = "data", EmitDefaultValue = true)]
        public byte[] Data { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UserDataDTO {\n");
            sb.Append("  Key: ").Append(Key).Append("\n");
            sb.Append("  Data: ").Append(Data).Append("\n");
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
