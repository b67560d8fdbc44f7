using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// BuildTokenRequest
    /// </summary>
    [DataContract(Name = "BuildTokenRequest")]
    public partial class BuildTokenRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BuildTokenRequest" /> class.
        /// </summary>
        [JsonConstructor]
        public BuildTokenRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildTokenRequest" /> class.
        /// </summary>
        public BuildTokenRequest(Dictionary<string, Object> searchFields = default(Dictionary<string, Object>))
        {
            this.SearchFields = searchFields;
        }

        /// <summary>
        /// Gets or Sets SearchFields
        /// </summary>
        [DataMember(Name = "searchFields", EmitDefaultValue = true)]
        public Dictionary<string, Object> SearchFields { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class BuildTokenRequest {\n");
            sb.Append("  SearchFields: ").Append(SearchFields).Append("\n");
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
