using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// ParameterInfo
    /// </summary>
    [DataContract(Name = "ParameterInfo")]
    public class ParameterInfo : IEquatable<ParameterInfo>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterInfo" /> class.
        /// </summary>
        /// <param name="attributes">attributes.</param>
        /// <param name="member">member.</param>
        public ParameterInfo(ParameterAttributes? attributes = default(ParameterAttributes?), MemberInfo member = default(MemberInfo))
        {
            // Both constructor arguments may be left null; nothing here checks them, and every
            // other property keeps its default until a deserializer fills it through its private
            // setter.
            this.Attributes = attributes;
            this.Member = member;
        }
        /// <summary>
        /// Gets or Sets Attributes
        /// </summary>
        [DataMember(Name = "attributes", EmitDefaultValue = false)]
        public ParameterAttributes? Attributes { get; set; }

        /// <summary>
        /// Gets or Sets Member
        /// </summary>
        [DataMember(Name = "member", EmitDefaultValue = false)]
        public MemberInfo Member { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = true)]
        public string Name { get; private set; }

        /// <summary>
        /// Returns false as Name should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeName()
        {
            // Name keeps its DataMember entry, yet Newtonsoft.Json calls this method first, so
            // ToJson never writes it; it can only arrive from JSON being read in.
            return false;
        }

        /// <summary>
        /// Gets or Sets ParameterType
        /// </summary>
        [DataMember(Name = "parameterType", EmitDefaultValue = true)]
        public string ParameterType { get; private set; }

        /// <summary>
        /// Returns false as ParameterType should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeParameterType()
        {
            // ParameterType is skipped on output in the same way, so a round trip through ToJson
            // and back leaves it null.
            return false;
        }
        /// <summary>
        /// Gets or Sets Position
        /// </summary>
        [DataMember(Name = "position", EmitDefaultValue = false)]
        public int Position { get; private set; }

        /// <summary>
        /// Returns false as Position should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializePosition()
        {
            // Position is left out of JSON output, so a parameter read back from ToJson has a
            // Position of 0.
            return false;
        }
        /// <summary>
        /// Gets or Sets IsIn
        /// </summary>
        [DataMember(Name = "isIn", EmitDefaultValue = true)]
        public bool IsIn { get; private set; }

        /// <summary>
        /// Returns false as IsIn should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsIn()
        {
            // IsIn is left out of JSON output, so after a round trip it reads false whatever it
            // was before.
            return false;
        }
        /// <summary>
        /// Gets or Sets IsLcid
        /// </summary>
        [DataMember(Name = "isLcid", EmitDefaultValue = true)]
        public bool IsLcid { get; private set; }

        /// <summary>
        /// Returns false as IsLcid should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsLcid()
        {
            // IsLcid is left out of JSON output, so after a round trip it reads false.
            return false;
        }
        /// <summary>
        /// Gets or Sets IsOptional
        /// </summary>
        [DataMember(Name = "isOptional", EmitDefaultValue = true)]
        public bool IsOptional { get; private set; }

        /// <summary>
        /// Returns false as IsOptional should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsOptional()
        {
            // IsOptional is left out of JSON output, so after a round trip it reads false.
            return false;
        }
        /// <summary>
        /// Gets or Sets IsOut
        /// </summary>
        [DataMember(Name = "isOut", EmitDefaultValue = true)]
        public bool IsOut { get; private set; }

        /// <summary>
        /// Returns false as IsOut should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsOut()
        {
            // IsOut is left out of JSON output, so after a round trip it reads false.
            return false;
        }
        /// <summary>
        /// Gets or Sets IsRetval
        /// </summary>
        [DataMember(Name = "isRetval", EmitDefaultValue = true)]
        public bool IsRetval { get; private set; }

        /// <summary>
        /// Returns false as IsRetval should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeIsRetval()
        {
            // IsRetval is left out of JSON output, so after a round trip it reads false.
            return false;
        }
        /// <summary>
        /// Gets or Sets DefaultValue
        /// </summary>
        [DataMember(Name = "defaultValue", EmitDefaultValue = true)]
        public object DefaultValue { get; private set; }

        /// <summary>
        /// Returns false as DefaultValue should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeDefaultValue()
        {
            // DefaultValue is left out of JSON output; being typed as object, whatever a reader
            // puts here is whatever Newtonsoft.Json chose for the incoming token.
            return false;
        }
        /// <summary>
        /// Gets or Sets RawDefaultValue
        /// </summary>
        [DataMember(Name = "rawDefaultValue", EmitDefaultValue = true)]
        public object RawDefaultValue { get; private set; }

        /// <summary>
        /// Returns false as RawDefaultValue should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeRawDefaultValue()
        {
            // RawDefaultValue is left out of JSON output in the same way as DefaultValue.
            return false;
        }
        /// <summary>
        /// Gets or Sets HasDefaultValue
        /// </summary>
        [DataMember(Name = "hasDefaultValue", EmitDefaultValue = true)]
        public bool HasDefaultValue { get; private set; }

        /// <summary>
        /// Returns false as HasDefaultValue should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeHasDefaultValue()
        {
            // HasDefaultValue is left out of JSON output, so after a round trip it reads false.
            return false;
        }
        /// <summary>
        /// Gets or Sets CustomAttributes
        /// </summary>
        [DataMember(Name = "customAttributes", EmitDefaultValue = true)]
        public List<CustomAttributeData> CustomAttributes { get; private set; }

        /// <summary>
        /// Returns false as CustomAttributes should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeCustomAttributes()
        {
            // CustomAttributes is left out of JSON output, so after a round trip the list is null.
            return false;
        }
        /// <summary>
        /// Gets or Sets MetadataToken
        /// </summary>
        [DataMember(Name = "metadataToken", EmitDefaultValue = false)]
        public int MetadataToken { get; private set; }

        /// <summary>
        /// Returns false as MetadataToken should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeMetadataToken()
        {
            // MetadataToken is left out of JSON output, so after a round trip it reads 0.
            return false;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ParameterInfo {\n");
            sb.Append("  Attributes: ").Append(Attributes).Append("\n");
            sb.Append("  Member: ").Append(Member).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  ParameterType: ").Append(ParameterType).Append("\n");
            sb.Append("  Position: ").Append(Position).Append("\n");
            sb.Append("  IsIn: ").Append(IsIn).Append("\n");
            sb.Append("  IsLcid: ").Append(IsLcid).Append("\n");
            sb.Append("  IsOptional: ").Append(IsOptional).Append("\n");
            sb.Append("  IsOut: ").Append(IsOut).Append("\n");
            sb.Append("  IsRetval: ").Append(IsRetval).Append("\n");
            sb.Append("  DefaultValue: ").Append(DefaultValue).Append("\n");
            sb.Append("  RawDefaultValue: ").Append(RawDefaultValue).Append("\n");
            sb.Append("  HasDefaultValue: ").Append(HasDefaultValue).Append("\n");
            // A list appends its type name here, not its items, so two instances with different
            // attributes print alike.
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
            // Only Attributes and Member reach this output; every property whose ShouldSerialize
            // method returns false is dropped.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Any object that is not a ParameterInfo becomes null here and so compares unequal.
            return this.Equals(input as ParameterInfo);
        }

        /// <summary>
        /// Returns true if ParameterInfo instances are equal
        /// </summary>
        /// <param name="input">Instance of ParameterInfo to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ParameterInfo input)
        {
            if (input == null)
                return false;

            // Every property takes part, including the ones ToJson leaves out, so an instance and
            // its JSON round trip can compare unequal.
            return
                (
                    this.Attributes == input.Attributes ||
                    (this.Attributes != null &&
                    this.Attributes.Equals(input.Attributes))
                ) &&
                (
                    this.Member == input.Member ||
                    (this.Member != null &&
                    this.Member.Equals(input.Member))
                ) &&
                (
                    this.Name == input.Name ||
                    (this.Name != null &&
                    this.Name.Equals(input.Name))
                ) &&
                (
                    this.ParameterType == input.ParameterType ||
                    (this.ParameterType != null &&
                    this.ParameterType.Equals(input.ParameterType))
                ) &&
                (
                    this.Position == input.Position ||
                    (this.Position.Equals(input.Position))
                ) &&
                (
                    this.IsIn == input.IsIn ||
                    (this.IsIn.Equals(input.IsIn))
                ) &&
                (
                    this.IsLcid == input.IsLcid ||
                    (this.IsLcid.Equals(input.IsLcid))
                ) &&
                (
                    this.IsOptional == input.IsOptional ||
                    (this.IsOptional.Equals(input.IsOptional))
                ) &&
                (
                    this.IsOut == input.IsOut ||
                    (this.IsOut.Equals(input.IsOut))
                ) &&
                (
                    this.IsRetval == input.IsRetval ||
                    (this.IsRetval.Equals(input.IsRetval))
                ) &&
                (
                    this.DefaultValue == input.DefaultValue ||
                    (this.DefaultValue != null &&
                    this.DefaultValue.Equals(input.DefaultValue))
                ) &&
                (
                    this.RawDefaultValue == input.RawDefaultValue ||
                    (this.RawDefaultValue != null &&
                    this.RawDefaultValue.Equals(input.RawDefaultValue))
                ) &&
                (
                    this.HasDefaultValue == input.HasDefaultValue ||
                    (this.HasDefaultValue.Equals(input.HasDefaultValue))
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
                // Each field folds in as hash * 59 + field hash; for example, a hash of 41
                // followed by a field hashing to 1 gives 41 * 59 + 1 = 2420.
                int hashCode = 41;
                // Attributes is folded in even when null, because a null nullable hashes to 0,
                // which still multiplies the running hash by 59.
                hashCode = (hashCode * 59) + this.Attributes.GetHashCode();
                if (this.Member != null)
                    hashCode = (hashCode * 59) + this.Member.GetHashCode();
                if (this.Name != null)
                    hashCode = (hashCode * 59) + this.Name.GetHashCode();
                if (this.ParameterType != null)
                    hashCode = (hashCode * 59) + this.ParameterType.GetHashCode();
                hashCode = (hashCode * 59) + this.Position.GetHashCode();
                hashCode = (hashCode * 59) + this.IsIn.GetHashCode();
                hashCode = (hashCode * 59) + this.IsLcid.GetHashCode();
                hashCode = (hashCode * 59) + this.IsOptional.GetHashCode();
                hashCode = (hashCode * 59) + this.IsOut.GetHashCode();
                hashCode = (hashCode * 59) + this.IsRetval.GetHashCode();
                if (this.DefaultValue != null)
                    hashCode = (hashCode * 59) + this.DefaultValue.GetHashCode();
                if (this.RawDefaultValue != null)
                    hashCode = (hashCode * 59) + this.RawDefaultValue.GetHashCode();
                hashCode = (hashCode * 59) + this.HasDefaultValue.GetHashCode();
                // The list is hashed by reference while Equals compares its items, so two equal
                // instances holding separate lists can hash differently.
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
        public IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validation always succeeds for any instance.
            yield break;
        }
    }
}
