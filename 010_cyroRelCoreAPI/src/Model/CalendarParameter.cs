using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// CalendarParameter
    /// </summary>
    [DataContract(Name = "CalendarParameter")]
    public partial class CalendarParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarParameter" /> class.
        /// </summary>
        [JsonConstructor]
        public CalendarParameter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarParameter" /> class.
        /// </summary>
        public CalendarParameter(string name = default(string), string @value = default(string), List<string> values = default(List<string>))
        {
            this.Name = name;
            this.Value = @value;
            this.Values = values;
        }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = true)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name = "value", EmitDefaultValue = true)]
        public string Value { get; set; }

        /// <summary>
        /// Gets or Sets Values
        /// </summary>
        [DataMember(Name = "values", EmitDefaultValue = true)]
        public List<string> Values { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class CalendarParameter {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Value: ").Append(Value).Append("\n");
            sb.Append("  Values: ").Append(Values).Append("\n");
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
