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
    /// ModuleHandle
    /// </summary>
    [DataContract(Name = "ModuleHandle")]
    public class ModuleHandle : IEquatable<ModuleHandle>, IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleHandle" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        public ModuleHandle()
        {
        }

        /// <summary>
        /// Gets MdStreamVersion
        /// </summary>
        [DataMember(Name = "mdStreamVersion", EmitDefaultValue = false)]
        public int MdStreamVersion { get; private set; }

        /// <summary>
        /// Returns false as MdStreamVersion should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeMdStreamVersion()
        {
            // Returning false keeps MdStreamVersion out of ToJson, so this type always serializes
            // to an empty JSON object.
            return false;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ModuleHandle {\n");
            sb.Append("  MdStreamVersion: ").Append(MdStreamVersion).Append("\n");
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
            // Any object that is not a ModuleHandle becomes null through the cast and compares as
            // not equal.
            return this.Equals(input as ModuleHandle);
        }

        /// <summary>
        /// Returns true if ModuleHandle instances are equal
        /// </summary>
        /// <param name="input">Instance of ModuleHandle to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ModuleHandle input)
        {
            // The only compared member is MdStreamVersion, so any two non-null instances with the
            // same value are equal.
            if (input == null)
                return false;

            return 
                (
                    this.MdStreamVersion == input.MdStreamVersion ||
                    (this.MdStreamVersion.Equals(input.MdStreamVersion))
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
                // Worked example: with MdStreamVersion 5, int.GetHashCode returns 5, so the hash
                // is 41 * 59 + 5 = 2424. With 0 it is 2419.
                int hashCode = 41;
                hashCode = (hashCode * 59) + this.MdStreamVersion.GetHashCode();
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
            // No rule is checked, so validation always succeeds.
            yield break;
        }
    }

}
#pragma warning restore CS1591
