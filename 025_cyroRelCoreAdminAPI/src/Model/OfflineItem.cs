using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// OfflineItem
    /// </summary>
    [DataContract(Name = "OfflineItem")]
    public partial class OfflineItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OfflineItem" /> class.
        /// </summary>
        [JsonConstructor]
        public OfflineItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OfflineItem" /> class.
        /// </summary>
        public OfflineItem(string itemUri = default(string), string name = default(string), DateTime? lastSync = default(DateTime?))
        {
            this.ItemUri = itemUri;
            this.Name = name;
            this.LastSync = lastSync;
        }

        /// <summary>
        /// Gets or Sets ItemUri
        /// </summary>
        [DataMember(Name = "itemUri", EmitDefaultValue = true)]
        public string ItemUri { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets LastSync
        /// </summary>
        [DataMember(Name = "lastSync", EmitDefaultValue = true)]
        public DateTime? LastSync { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class OfflineItem {\n");
            sb.Append("  ItemUri: ").Append(ItemUri).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  LastSync: ").Append(LastSync).Append("\n");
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
