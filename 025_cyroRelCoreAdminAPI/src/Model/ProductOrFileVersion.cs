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
    /// ProductOrFileVersion
    /// </summary>
    [DataContract(Name = "ProductOrFileVersion")]
    public class ProductOrFileVersion : IEquatable<ProductOrFileVersion>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductOrFileVersion" /> class.
        /// </summary>
        /// <param name="assembly">assembly.</param>
        public ProductOrFileVersion(Assembly assembly = default(Assembly))
        {
            // Only Assembly can be set from outside; the version strings are filled only when JSON
            // is read in.
            this.Assembly = assembly;
        }
        
        /// <summary>
        /// Gets or Sets Assembly
        /// </summary>
        [DataMember(Name = "assembly", EmitDefaultValue = false)]
        public Assembly Assembly { get; set; }

        /// <summary>
        /// Gets or Sets FileVersionString
        /// </summary>
        [DataMember(Name = "fileVersionString", EmitDefaultValue = true)]
        public string FileVersionString { get; private set; }

        /// <summary>
        /// Returns false as FileVersionString should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeFileVersionString()
        {
            // Every version string below is skipped by ToJson, so the JSON holds at most the
            // assembly.
            return false;
        }

        /// <summary>
        /// Gets or Sets ProductVersionString
        /// </summary>
        [DataMember(Name = "productVersionString", EmitDefaultValue = true)]
        public string ProductVersionString { get; private set; }

        /// <summary>
        /// Returns false as ProductVersionString should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeProductVersionString()
        {
            return false;
        }

        /// <summary>
        /// Gets or Sets VersionString
        /// </summary>
        [DataMember(Name = "versionString", EmitDefaultValue = true)]
        public string VersionString { get; private set; }

        /// <summary>
        /// Returns false as VersionString should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeVersionString()
        {
            return false;
        }

        /// <summary>
        /// Gets or Sets FileVersion
        /// </summary>
        [DataMember(Name = "fileVersion", EmitDefaultValue = true)]
        public string FileVersion { get; private set; }

        /// <summary>
        /// Returns false as FileVersion should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeFileVersion()
        {
            return false;
        }

        /// <summary>
        /// Gets or Sets ProductVersion
        /// </summary>
        [DataMember(Name = "productVersion", EmitDefaultValue = true)]
        public string ProductVersion { get; private set; }

        /// <summary>
        /// Returns false as ProductVersion should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerializeProductVersion()
        {
            return false;
        }

        /// <summary>
        /// Gets or Sets _Version
        /// </summary>
        [DataMember(Name = "version", EmitDefaultValue = true)]
        public string _Version { get; private set; }

        /// <summary>
        /// Returns false as _Version should not be serialized given that it's read-only.
        /// </summary>
        /// <returns>false (boolean)</returns>
        public bool ShouldSerialize_Version()
        {
            // The JSON name "version" maps to _Version; renaming the property changes nothing in
            // the wire format.
            return false;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ProductOrFileVersion {\n");
            sb.Append("  Assembly: ").Append(Assembly).Append("\n");
            sb.Append("  FileVersionString: ").Append(FileVersionString).Append("\n");
            sb.Append("  ProductVersionString: ").Append(ProductVersionString).Append("\n");
            sb.Append("  VersionString: ").Append(VersionString).Append("\n");
            sb.Append("  FileVersion: ").Append(FileVersion).Append("\n");
            sb.Append("  ProductVersion: ").Append(ProductVersion).Append("\n");
            sb.Append("  _Version: ").Append(_Version).Append("\n");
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
            return this.Equals(input as ProductOrFileVersion);
        }

        /// <summary>
        /// Returns true if ProductOrFileVersion instances are equal
        /// </summary>
        /// <param name="input">Instance of ProductOrFileVersion to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ProductOrFileVersion input)
        {
            if (input == null)
                return false;

            // Properties that ToJson leaves out still take part here, so an instance and its JSON
            // round trip can compare unequal.
            return 
                (
                    this.Assembly == input.Assembly ||
                    (this.Assembly != null &&
                    this.Assembly.Equals(input.Assembly))
                ) && 
                (
                    this.FileVersionString == input.FileVersionString ||
                    (this.FileVersionString != null &&
                    this.FileVersionString.Equals(input.FileVersionString))
                ) && 
                (
                    this.ProductVersionString == input.ProductVersionString ||
                    (this.ProductVersionString != null &&
                    this.ProductVersionString.Equals(input.ProductVersionString))
                ) && 
                (
                    this.VersionString == input.VersionString ||
                    (this.VersionString != null &&
                    this.VersionString.Equals(input.VersionString))
                ) && 
                (
                    this.FileVersion == input.FileVersion ||
                    (this.FileVersion != null &&
                    this.FileVersion.Equals(input.FileVersion))
                ) && 
                (
                    this.ProductVersion == input.ProductVersion ||
                    (this.ProductVersion != null &&
                    this.ProductVersion.Equals(input.ProductVersion))
                ) && 
                (
                    this._Version == input._Version ||
                    (this._Version != null &&
                    this._Version.Equals(input._Version))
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
                int hashCode = 41;
                // Assembly is hashed with its own GetHashCode, which has to agree with its Equals
                // for this hash to agree with the Equals above.
                if (this.Assembly != null)
                    hashCode = (hashCode * 59) + this.Assembly.GetHashCode();
                if (this.FileVersionString != null)
                    hashCode = (hashCode * 59) + this.FileVersionString.GetHashCode();
                if (this.ProductVersionString != null)
                    hashCode = (hashCode * 59) + this.ProductVersionString.GetHashCode();
                if (this.VersionString != null)
                    hashCode = (hashCode * 59) + this.VersionString.GetHashCode();
                if (this.FileVersion != null)
                    hashCode = (hashCode * 59) + this.FileVersion.GetHashCode();
                if (this.ProductVersion != null)
                    hashCode = (hashCode * 59) + this.ProductVersion.GetHashCode();
                if (this._Version != null)
                    hashCode = (hashCode * 59) + this._Version.GetHashCode();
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
            // No rules are checked, so validation always succeeds.
            yield break;
        }
    }
}
