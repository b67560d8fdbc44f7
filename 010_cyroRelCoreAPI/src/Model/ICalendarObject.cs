using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// ICalendarObject
    /// </summary>
    [DataContract(Name = "ICalendarObject")]
    public partial class ICalendarObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ICalendarObject" /> class.
        /// </summary>
        [JsonConstructor]
        public ICalendarObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ICalendarObject" /> class.
        /// </summary>
        public ICalendarObject(string name = default(string))
        {
            this.Name = name;
        }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ICalendarObject {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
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
