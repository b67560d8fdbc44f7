using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// BuildTokenResult
    /// </summary>
    [DataContract(Name = "BuildTokenResult")]
    public partial class BuildTokenResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BuildTokenResult" /> class.
        /// </summary>
        [JsonConstructor]
        public BuildTokenResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildTokenResult" /> class.
        /// </summary>
        public BuildTokenResult(string token = default(string), string getCalendar = default(string))
        {
            this.Token = token;
            this.GetCalendar = getCalendar;
        }

        /// <summary>
        /// Gets or Sets Token
        /// </summary>
        [DataMember(Name = "token", EmitDefaultValue = true)]
        public string Token { get; set; }

        /// <summary>
        /// Gets or Sets GetCalendar
        /// </summary>
        [DataMember(Name = "getCalendar", EmitDefaultValue = true)]
        public string GetCalendar { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class BuildTokenResult {\n");
            sb.Append("  Token: ").Append(Token).Append("\n");
            sb.Append("  GetCalendar: ").Append(GetCalendar).Append("\n");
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
