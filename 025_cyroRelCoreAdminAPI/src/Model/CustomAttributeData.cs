using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// CustomAttributeData
    /// </summary>
    [DataContract(Name = "CustomAttributeData")]
    public partial class CustomAttributeData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomAttributeData" /> class.
        /// </summary>
        [JsonConstructor]
        public CustomAttributeData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomAttributeData" /> class.
        /// </summary>
        public CustomAttributeData(string attributeType = default(string), List<Object> constructorArguments = default(List<Object>), List<Object> namedArguments = default(List<Object>))
        {
            this.AttributeType = attributeType;
            this.ConstructorArguments = constructorArguments;
            this.NamedArguments = namedArguments;
        }

        /// <summary>
        /// Gets or Sets AttributeType
        /// </summary>
        [DataMember(Name = "attributeType", EmitDefaultValue = true)]
        public string AttributeType { get; set; }

        /// <summary>
        /// Gets or Sets ConstructorArguments
        /// </summary>
        [DataMember(Name = "constructorArguments", EmitDefaultValue = true)]
        public List<Object> ConstructorArguments { get; set; }

        /// <summary>
        /// Gets or Sets NamedArguments
        /// </summary>
        [DataMember(Name = "namedArguments", EmitDefaultValue = true)]
        public List<Object> NamedArguments { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class CustomAttributeData {\n");
            sb.Append("  AttributeType: ").Append(AttributeType).Append("\n");
            sb.Append("  ConstructorArguments: ").Append(ConstructorArguments).Append("\n");
            sb.Append("  NamedArguments: ").Append(NamedArguments).Append("\n");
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
