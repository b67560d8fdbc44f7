using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ServiceJobSort
    /// </summary>
    [DataContract(Name = "ServiceJobSort")]
    public partial class ServiceJobSort
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobSort" /> class.
        /// </summary>
        [JsonConstructor]
        public ServiceJobSort()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobSort" /> class.
        /// </summary>
        public ServiceJobSort(string propertyName = default(string), ListSortDirection? direction = default(ListSortDirection?))
        {
            this.PropertyName = propertyName;
            this.Direction = direction;
        }

        /// <summary>
        /// Gets or Sets PropertyName
        /// </summary>
        [DataMember(Name = "propertyName", EmitDefaultValue = true)]
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or Sets Direction
        /// </summary>
        [DataMember(Name = "direction", EmitDefaultValue = true)]
        public ListSortDirection? Direction { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ServiceJobSort {\n");
            sb.Append("  PropertyName: ").Append(PropertyName).Append("\n");
            sb.Append("  Direction: ").Append(Direction).Append("\n");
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
