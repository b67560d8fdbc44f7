/*
 * Holds the options of a principal search as a data contract: free-text criteria, five include
 * flags, list filters for deletion states, search scopes and integer IDs, an optional cutoff time
 * and an external-info flag. Values come in through the optional constructor arguments or the
 * public setters and leave through the DataMember names when serialized, through ToString as a
 * readable dump, or through ToJson as indented JSON. Equals compares member by member, with the
 * three lists compared element by element in order, and GetHashCode folds the same members into
 * one integer. Validate reports nothing, so the class puts no constraints on its values.
 */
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
    /// PrincipalSearchOptions
    /// </summary>
    [DataContract(Name = "PrincipalSearchOptions")]
    public class PrincipalSearchOptions : IEquatable<PrincipalSearchOptions>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrincipalSearchOptions" /> class.
        /// </summary>
        /// <param name="searchCriteria">searchCriteria.</param>
        /// <param name="includeReferences">includeReferences.</param>
        /// <param name="includeUsers">includeUsers.</param>
        /// <param name="includeGroups">includeGroups.</param>
        /// <param name="includeCustomFields">includeCustomFields.</param>
        /// <param name="includeSystemTenant">includeSystemTenant.</param>
        /// <param name="deletedStates">deletedStates.</param>
        /// <param name="searchScope">searchScope.</param>
        /// <param name="iDs">iDs.</param>
        /// <param name="includeAfter">includeAfter.</param>
        /// <param name="includeExternalInfo">includeExternalInfo.</param>
        public PrincipalSearchOptions(string searchCriteria = default(string), bool includeReferences = default(bool), bool includeUsers = default(bool), bool includeGroups = default(bool), bool includeCustomFields = default(bool), bool includeSystemTenant = default(bool), List<UserDeletionState> deletedStates = default(List<UserDeletionState>), List<PrincipalSearchScope> searchScope = default(List<PrincipalSearchScope>), List<int> iDs = default(List<int>), DateTime? includeAfter = default(DateTime?), bool includeExternalInfo = default(bool))
        {
            // Every argument is optional and copied as given, so new PrincipalSearchOptions()
            // leaves SearchCriteria, the three lists and IncludeAfter null and all five flags
            // false.
            this.SearchCriteria = searchCriteria;
            this.IncludeReferences = includeReferences;
            this.IncludeUsers = includeUsers;
            this.IncludeGroups = includeGroups;
            this.IncludeCustomFields = includeCustomFields;
            this.IncludeSystemTenant = includeSystemTenant;
            // Lists are stored by reference, not copied, so items the caller adds to the same list
            // after construction also appear here and in later serialization.
            this.DeletedStates = deletedStates;
            this.SearchScope = searchScope;
            this.IDs = iDs;
            this.IncludeAfter = includeAfter;
            this.IncludeExternalInfo = includeExternalInfo;
        }
        
        /// <summary>
        /// Gets or Sets SearchCriteria
        /// </summary>
        [DataMember(Name = "searchCriteria", EmitDefaultValue = true)]
        public string SearchCriteria { get; set; }

        /// <summary>
        /// Gets or Sets IncludeReferences
        /// </summary>
        [DataMember(Name = "includeReferences", EmitDefaultValue = true)]
        public bool IncludeReferences { get; set; }

        /// <summary>
        /// Gets or Sets IncludeUsers
        /// </summary>
        [DataMember(Name = "includeUsers", EmitDefaultValue = true)]
        public bool IncludeUsers { get; set; }

        /// <summary>
        /// Gets or Sets IncludeGroups
        /// </summary>
        [DataMember(Name = "includeGroups", EmitDefaultValue = true)]
        public bool IncludeGroups { get; set; }

        /// <summary>
        /// Gets or Sets IncludeCustomFields
        /// </summary>
        [DataMember(Name = "includeCustomFields", EmitDefaultValue = true)]
        public bool IncludeCustomFields { get; set; }

        /// <summary>
        /// Gets or Sets IncludeSystemTenant
        /// </summary>
        [DataMember(Name = "includeSystemTenant", EmitDefaultValue = true)]
        public bool IncludeSystemTenant { get; set; }

        /// <summary>
        /// Gets or Sets DeletedStates
        /// </summary>
        [DataMember(Name = "deletedStates", EmitDefaultValue = true)]
        public List<UserDeletionState> DeletedStates { get; set; }

        /// <summary>
        /// Gets or Sets SearchScope
        /// </summary>
        [DataMember(Name = "searchScope", EmitDefaultValue = true)]
        public List<PrincipalSearchScope> SearchScope { get; set; }

        /// <summary>
        /// Gets or Sets IDs
        /// </summary>
        [DataMember(Name = "iDs", EmitDefaultValue = true)]
        public List<int> IDs { get; set; }

        /// <summary>
        /// Gets or Sets IncludeAfter
        /// </summary>
        [DataMember(Name = "includeAfter", EmitDefaultValue = true)]
        public DateTime? IncludeAfter { get; set; }

        /// <summary>
        /// Gets or Sets IncludeExternalInfo
        /// </summary>
        [DataMember(Name = "includeExternalInfo", EmitDefaultValue = true)]
        public bool IncludeExternalInfo { get; set; }


        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds one line per property, indented by two spaces, between a "class
            // PrincipalSearchOptions {" header and a closing brace, each line ending in "\n".
            StringBuilder sb = new StringBuilder();
            sb.Append("class PrincipalSearchOptions {\n");
            sb.Append("  SearchCriteria: ").Append(SearchCriteria).Append("\n");
            sb.Append("  IncludeReferences: ").Append(IncludeReferences).Append("\n");
            sb.Append("  IncludeUsers: ").Append(IncludeUsers).Append("\n");
            sb.Append("  IncludeGroups: ").Append(IncludeGroups).Append("\n");
            sb.Append("  IncludeCustomFields: ").Append(IncludeCustomFields).Append("\n");
            sb.Append("  IncludeSystemTenant: ").Append(IncludeSystemTenant).Append("\n");
            // StringBuilder.Append(object) writes nothing for a null list and otherwise calls the
            // list's own ToString, which for List<T> gives its type name rather than its elements.
            sb.Append("  DeletedStates: ").Append(DeletedStates).Append("\n");
            sb.Append("  SearchScope: ").Append(SearchScope).Append("\n");
            sb.Append("  IDs: ").Append(IDs).Append("\n");
            // A null IncludeAfter boxes to null and appends nothing; a set value is formatted with
            // the current culture's date and time format.
            sb.Append("  IncludeAfter: ").Append(IncludeAfter).Append("\n");
            sb.Append("  IncludeExternalInfo: ").Append(IncludeExternalInfo).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Newtonsoft.Json honours the DataContract and DataMember attributes, so the keys are
            // the camelCase member names such as "searchCriteria" and "iDs", not the C# property
            // names.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The "as" cast yields null for a null argument or any unrelated type, and the typed
            // overload turns that null into false instead of throwing.
            return this.Equals(input as PrincipalSearchOptions);
        }

        /// <summary>
        /// Returns true if PrincipalSearchOptions instances are equal
        /// </summary>
        /// <param name="input">Instance of PrincipalSearchOptions to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PrincipalSearchOptions input)
        {
            // Guards the member access below, so x.Equals(null) is false even when every member of
            // x is null or default.
            if (input == null)
                return false;

            // Lists count as equal when they are the same reference, including both null, or when
            // both are non-null and SequenceEqual finds the same elements in the same order: IDs
            // [1, 2] and [2, 1] differ, and a null list never equals an empty one. For
            // IncludeAfter the nullable == is true when both are null or both hold the same
            // DateTime.
            return 
                (
                    this.SearchCriteria == input.SearchCriteria ||
                    (this.SearchCriteria != null &&
                    this.SearchCriteria.Equals(input.SearchCriteria))
                ) && 
                (
                    this.IncludeReferences == input.IncludeReferences ||
                    (this.IncludeReferences.Equals(input.IncludeReferences))
                ) && 
                (
                    this.IncludeUsers == input.IncludeUsers ||
                    (this.IncludeUsers.Equals(input.IncludeUsers))
                ) && 
                (
                    this.IncludeGroups == input.IncludeGroups ||
                    (this.IncludeGroups.Equals(input.IncludeGroups))
                ) && 
                (
                    this.IncludeCustomFields == input.IncludeCustomFields ||
                    (this.IncludeCustomFields.Equals(input.IncludeCustomFields))
                ) && 
                (
                    this.IncludeSystemTenant == input.IncludeSystemTenant ||
                    (this.IncludeSystemTenant.Equals(input.IncludeSystemTenant))
                ) && 
                (
                    this.DeletedStates == input.DeletedStates ||
                    this.DeletedStates != null &&
                    input.DeletedStates != null &&
                    this.DeletedStates.SequenceEqual(input.DeletedStates)
                ) && 
                (
                    this.SearchScope == input.SearchScope ||
                    this.SearchScope != null &&
                    input.SearchScope != null &&
                    this.SearchScope.SequenceEqual(input.SearchScope)
                ) && 
                (
                    this.IDs == input.IDs ||
                    this.IDs != null &&
                    input.IDs != null &&
                    this.IDs.SequenceEqual(input.IDs)
                ) && 
                (
                    this.IncludeAfter == input.IncludeAfter ||
                    (this.IncludeAfter != null &&
                    this.IncludeAfter.Equals(input.IncludeAfter))
                ) && 
                (
                    this.IncludeExternalInfo == input.IncludeExternalInfo ||
                    (this.IncludeExternalInfo.Equals(input.IncludeExternalInfo))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // unchecked makes the repeated multiplication wrap around on overflow instead of
            // throwing, even if the project turns on checked arithmetic.
            unchecked // Overflow is fine, just wrap
            {
                // Starts at 41 and folds each member in as hashCode * 59 + memberHash, in
                // declaration order. With SearchCriteria null it stays 41; a true
                // IncludeReferences (bool hash 1) gives 41 * 59 + 1 = 2420, and a false
                // IncludeUsers (hash 0) then gives 2420 * 59 = 142780.
                int hashCode = 41;
                // A null string is skipped rather than folded in as zero, so it leaves the running
                // value untouched instead of multiplying it by 59.
                if (this.SearchCriteria != null)
                    hashCode = (hashCode * 59) + this.SearchCriteria.GetHashCode();
                // The flags are always folded in, because a bool cannot be null; false still
                // multiplies the running value by 59.
                hashCode = (hashCode * 59) + this.IncludeReferences.GetHashCode();
                hashCode = (hashCode * 59) + this.IncludeUsers.GetHashCode();
                hashCode = (hashCode * 59) + this.IncludeGroups.GetHashCode();
                hashCode = (hashCode * 59) + this.IncludeCustomFields.GetHashCode();
                hashCode = (hashCode * 59) + this.IncludeSystemTenant.GetHashCode();
                // Each list is folded in only when non-null, using the list object's own
                // GetHashCode rather than a hash of its elements.
                if (this.DeletedStates != null)
                    hashCode = (hashCode * 59) + this.DeletedStates.GetHashCode();
                if (this.SearchScope != null)
                    hashCode = (hashCode * 59) + this.SearchScope.GetHashCode();
                if (this.IDs != null)
                    hashCode = (hashCode * 59) + this.IDs.GetHashCode();
                // For the nullable DateTime, != null tests HasValue, and GetHashCode then hashes
                // the contained value.
                if (this.IncludeAfter != null)
                    hashCode = (hashCode * 59) + this.IncludeAfter.GetHashCode();
                hashCode = (hashCode * 59) + this.IncludeExternalInfo.GetHashCode();
                // The result is an ordinary int and may be negative after wrap-around.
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
            // yield break turns the method into an iterator that returns an empty sequence, so
            // validation over this object reports no errors.
            yield break;
        }
    }
}
