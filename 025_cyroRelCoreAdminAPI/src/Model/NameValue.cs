#pragma warning disable CS1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;
using Newtonsoft.Json;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// NameValue
    /// </summary>
    [DataContract(Name = "NameValue")]
    public class NameValue : IEquatable<NameValue>, IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="NameValue" /> class.
        /// </summary>
        /// <param name="name">name.</param>
        /// <param name="value">value.</param>
        public NameValue(string name = default, Object value = default)
        {
            // Both arguments are optional, so Name and Value may be null. Value may hold any
            // object, including a boxed number or a nested JSON token after deserialization.
            Name = name;
            Value = value;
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
        public Object Value { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class NameValue {\n");
            // A null Name or Value prints as the label followed by nothing.
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Value: ").Append(Value).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as NameValue);
        }

        /// <summary>
        /// Returns true if NameValue instances are equal
        /// </summary>
        /// <param name="input">Instance of NameValue to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(NameValue input)
        {
            // A null argument, or a non-NameValue passed through Equals(object), is never equal.
            if (input == null)
                return false;

            // For boxed values, == compares references, so two separately boxed equal numbers fall
            // through to Object.Equals. That comparison is type-sensitive: boxed int 1 and boxed
            // long 1 are not equal.
            return 
                (
                    this.Name == input.Name ||
                    (this.Name != null &&
                    this.Name.Equals(input.Name))
                ) && 
                (
                    this.Value == input.Value ||
                    (this.Value != null &&
                    this.Value.Equals(input.Value))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // Null members are skipped. With both null the hash is the seed 41. A pair with
                // only Name "a" hashes the same as one with only Value "a", while Equals still
                // tells them apart.
                int hashCode = 41;
                if (this.Name != null)
                    hashCode = (hashCode * 59) + this.Name.GetHashCode();
                if (this.Value != null)
                    hashCode = (hashCode * 59) + this.Value.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // No rule is checked, so every instance validates.
            yield break;
        }
    }

}
#pragma warning restore CS1591
