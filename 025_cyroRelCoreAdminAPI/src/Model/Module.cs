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
    /// Module
    /// </summary>
    [DataContract(Name = "Module")]
    public class Module : IEquatable<Module>, IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="Module" /> class.
        /// </summary>
        /// <param name="assembly">assembly.</param>
        /// <param name="moduleHandle">moduleHandle.</param>
        public Module(Assembly? assembly = default, ModuleHandle? moduleHandle = default)
        {
            // Both arguments are optional. The remaining members have private setters that nothing
            // in this class assigns, so they keep their defaults unless a deserializer fills them.
            Assembly = assembly;
            ModuleHandle = moduleHandle;
        }

        /// <summary>
        /// Gets or Sets Assembly
        /// </summary>
        [DataMember(Name = "assembly", EmitDefaultValue = false)]
        public Assembly? Assembly { get; set; }

        /// <summary>
        /// Gets FullyQualifiedName
        /// </summary>
        [DataMember(Name = "fullyQualifiedName", EmitDefaultValue = true)]
        public string FullyQualifiedName { get; private set; }

        /// <summary>
        /// Returns false as FullyQualifiedName should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeFullyQualifiedName()
        {
            // Returning false makes Newtonsoft.Json skip this member in ToJson. The value is still
            // shown by ToString and used in Equals and GetHashCode.
            return false;
        }

        /// <summary>
        /// Gets Name
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = true)]
        public string Name { get; private set; }

        /// <summary>
        /// Returns false as Name should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeName()
        {
            return false;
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
            // Nothing in this class assigns MdStreamVersion or ModuleVersionId, so both are 0 and
            // Guid.Empty unless read from input.
            return false;
        }

        /// <summary>
        /// Gets ModuleVersionId
        /// </summary>
        [DataMember(Name = "moduleVersionId", EmitDefaultValue = false)]
        public Guid ModuleVersionId { get; private set; }

        /// <summary>
        /// Returns false as ModuleVersionId should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeModuleVersionId()
        {
            return false;
        }

        /// <summary>
        /// Gets ScopeName
        /// </summary>
        [DataMember(Name = "scopeName", EmitDefaultValue = true)]
        public string ScopeName { get; private set; }

        /// <summary>
        /// Returns false as ScopeName should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeScopeName()
        {
            return false;
        }

        /// <summary>
        /// Gets or Sets ModuleHandle
        /// </summary>
        [DataMember(Name = "moduleHandle", EmitDefaultValue = false)]
        public ModuleHandle? ModuleHandle { get; set; }

        /// <summary>
        /// Gets CustomAttributes
        /// </summary>
        [DataMember(Name = "customAttributes", EmitDefaultValue = true)]
        public List<CustomAttributeData>? CustomAttributes { get; private set; }

        /// <summary>
        /// Returns false as CustomAttributes should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeCustomAttributes()
        {
            return false;
        }

        /// <summary>
        /// Gets MetadataToken
        /// </summary>
        [DataMember(Name = "metadataToken", EmitDefaultValue = false)]
        public int MetadataToken { get; private set; }

        /// <summary>
        /// Returns false as MetadataToken should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeMetadataToken()
        {
            return false;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null member prints as its label followed by nothing. Nested objects such as
            // Assembly and ModuleHandle print their own ToString text inline.
            var sb = new StringBuilder();
            sb.Append("class Module {\n");
            sb.Append("  Assembly: ").Append(Assembly).Append("\n");
            sb.Append("  FullyQualifiedName: ").Append(FullyQualifiedName).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  MdStreamVersion: ").Append(MdStreamVersion).Append("\n");
            sb.Append("  ModuleVersionId: ").Append(ModuleVersionId).Append("\n");
            sb.Append("  ScopeName: ").Append(ScopeName).Append("\n");
            sb.Append("  ModuleHandle: ").Append(ModuleHandle).Append("\n");
            sb.Append("  CustomAttributes: ").Append(CustomAttributes).Append("\n");
            sb.Append("  MetadataToken: ").Append(MetadataToken).Append("\n");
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
            // The `as` cast gives null for any object that is not a Module, and the typed overload
            // treats null as not equal.
            return this.Equals(input as Module);
        }

        /// <summary>
        /// Returns true if Module instances are equal
        /// </summary>
        /// <param name="input">Instance of Module to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(Module input)
        {
            // A null argument is never equal to this instance.
            if (input == null)
                return false;

            // Members are compared in order, and the first mismatch stops the check.
            // CustomAttributes is compared element by element with SequenceEqual, so two distinct
            // lists with equal items in the same order count as equal. A null list only matches
            // another null list.
            return 
                (
                    this.Assembly == input.Assembly ||
                    (this.Assembly != null &&
                    this.Assembly.Equals(input.Assembly))
                ) && 
                (
                    this.FullyQualifiedName == input.FullyQualifiedName ||
                    (this.FullyQualifiedName != null &&
                    this.FullyQualifiedName.Equals(input.FullyQualifiedName))
                ) && 
                (
                    this.Name == input.Name ||
                    (this.Name != null &&
                    this.Name.Equals(input.Name))
                ) && 
                (
                    this.MdStreamVersion == input.MdStreamVersion ||
                    (this.MdStreamVersion.Equals(input.MdStreamVersion))
                ) && 
                (
                    this.ModuleVersionId == input.ModuleVersionId ||
                    (this.ModuleVersionId.Equals(input.ModuleVersionId))
                ) && 
                (
                    this.ScopeName == input.ScopeName ||
                    (this.ScopeName != null &&
                    this.ScopeName.Equals(input.ScopeName))
                ) && 
                (
                    this.ModuleHandle == input.ModuleHandle ||
                    (this.ModuleHandle != null &&
                    this.ModuleHandle.Equals(input.ModuleHandle))
                ) && 
                (
                    this.CustomAttributes == input.CustomAttributes ||
                    this.CustomAttributes != null &&
                    input.CustomAttributes != null &&
                    this.CustomAttributes.SequenceEqual(input.CustomAttributes)
                ) && 
                (
                    this.MetadataToken == input.MetadataToken ||
                    (this.MetadataToken.Equals(input.MetadataToken))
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
                // Seed 41, then multiply by 59 and add each member's hash, skipping null
                // references. Value members such as MdStreamVersion are always included. For
                // example, with every reference null and MdStreamVersion 0, the first step is 41 *
                // 59 + 0 = 2419.
                int hashCode = 41;
                if (this.Assembly != null)
                    hashCode = (hashCode * 59) + this.Assembly.GetHashCode();
                if (this.FullyQualifiedName != null)
                    hashCode = (hashCode * 59) + this.FullyQualifiedName.GetHashCode();
                if (this.Name != null)
                    hashCode = (hashCode * 59) + this.Name.GetHashCode();
                hashCode = (hashCode * 59) + this.MdStreamVersion.GetHashCode();
                hashCode = (hashCode * 59) + this.ModuleVersionId.GetHashCode();
                if (this.ScopeName != null)
                    hashCode = (hashCode * 59) + this.ScopeName.GetHashCode();
                if (this.ModuleHandle != null)
                    hashCode = (hashCode * 59) + this.ModuleHandle.GetHashCode();
                if (this.CustomAttributes != null)
                    hashCode = (hashCode * 59) + this.CustomAttributes.GetHashCode();
                hashCode = (hashCode * 59) + this.MetadataToken.GetHashCode();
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
