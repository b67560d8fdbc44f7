using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// ImportGroupFromAdDTO
    /// </summary>
    [DataContract(Name = "ImportGroupFromAdDTO")]
    public partial class ImportGroupFromAdDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportGroupFromAdDTO" /> class.
        /// </summary>
        [JsonConstructor]
        public ImportGroupFromAdDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportGroupFromAdDTO" /> class.
        /// </summary>
        public ImportGroupFromAdDTO(string adGroupName = default(string), bool? recursive = default(bool?))
        {
            this.AdGroupName = adGroupName;
            this.Recursive = recursive;
        }

        /// <summary>
        /// Gets or Sets AdGroupName
        /// </summary>
        [DataMember(Name = "adGroupName", EmitDefaultValue = true)]
        public string AdGroupName { get; set; }

        /// <summary>
        /// Gets or Sets Recursive
        /// </summary>
        [DataMember(Name = "recursive", EmitDefaultValue = true)]
        public bool? Recursive { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ImportGroupFromAdDTO {\n");
            sb.Append("  AdGroupName: ").Append(AdGroupName).Append("\n");
            sb.Append("  Recursive: ").Append(Recursive).Append("\n");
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
