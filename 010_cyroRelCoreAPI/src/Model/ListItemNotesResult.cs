using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// ListItemNotesResult
    /// </summary>
    [DataContract(Name = "ListItemNotesResult")]
    public partial class ListItemNotesResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListItemNotesResult" /> class.
        /// </summary>
        [JsonConstructor]
        public ListItemNotesResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListItemNotesResult" /> class.
        /// </summary>
        public ListItemNotesResult(List<UserNote> data = default(List<UserNote>), string continueId = default(string))
        {
            this.Data = data;
            this.ContinueId = continueId;
        }

        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name = "data", EmitDefaultValue = true)]
        public List<UserNote> Data { get; set; }

        /// <summary>
        /// Gets or Sets ContinueId
        /// </summary>
        [DataMember(Name = "continueId", EmitDefaultValue = true)]
        public string ContinueId { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ListItemNotesResult {\n");
            sb.Append("  Data: ").Append(Data).Append("\n");
            sb.Append("  ContinueId: ").Append(ContinueId).Append("\n");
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
