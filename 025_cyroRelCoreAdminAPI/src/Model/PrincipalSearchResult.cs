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
    /// PrincipalSearchResult
    /// </summary>
    [DataContract(Name = "PrincipalSearchResult")]
    public class PrincipalSearchResult : IEquatable<PrincipalSearchResult>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrincipalSearchResult" /> class.
        /// </summary>
        /// <param name="users">users.</param>
        /// <param name="latestUser">latestUser.</param>
        /// <param name="groups">groups.</param>
        /// <param name="latestGroup">latestGroup.</param>
        /// <param name="userReferences">userReferences.</param>
        /// <param name="groupReferences">groupReferences.</param>
        public PrincipalSearchResult(List<UserDetails> users = default(List<UserDetails>), DateTime latestUser = default(DateTime), List<GroupDetails> groups = default(List<GroupDetails>), DateTime latestGroup = default(DateTime), List<UserGroupRef> userReferences = default(List<UserGroupRef>), List<GroupGroupRef> groupReferences = default(List<GroupGroupRef>))
        {
            // Lists are stored as passed, not copied; null is allowed for each.
            this.Users = users;
            this.LatestUser = latestUser;
            this.Groups = groups;
            this.LatestGroup = latestGroup;
            this.UserReferences = userReferences;
            this.GroupReferences = groupReferences;
        }
        
        /// <summary>
        /// Gets or Sets Users
        /// </summary>
        [DataMember(Name = "users", EmitDefaultValue = true)]
        public List<UserDetails> Users { get; set; }

        /// <summary>
        /// Gets or Sets LatestUser
        /// </summary>
        [DataMember(Name = "latestUser", EmitDefaultValue = false)]
        public DateTime LatestUser { get; set; }

        /// <summary>
        /// Gets or Sets Groups
        /// </summary>
        [DataMember(Name = "groups", EmitDefaultValue = true)]
        public List<GroupDetails> Groups { get; set; }

        /// <summary>
        /// Gets or Sets LatestGroup
        /// </summary>
        [DataMember(Name = "latestGroup", EmitDefaultValue = false)]
        public DateTime LatestGroup { get; set; }

        /// <summary>
        /// Gets or Sets UserReferences
        /// </summary>
        [DataMember(Name = "userReferences", EmitDefaultValue = true)]
        public List<UserGroupRef> UserReferences { get; set; }

        /// <summary>
        /// Gets or Sets GroupReferences
        /// </summary>
        [DataMember(Name = "groupReferences", EmitDefaultValue = true)]
        public List<GroupGroupRef> GroupReferences { get; set; }


        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class PrincipalSearchResult {\n");
            sb.Append("  Users: ").Append(Users).Append("\n");
            sb.Append("  LatestUser: ").Append(LatestUser).Append("\n");
            sb.Append("  Groups: ").Append(Groups).Append("\n");
            sb.Append("  LatestGroup: ").Append(LatestGroup).Append("\n");
            sb.Append("  UserReferences: ").Append(UserReferences).Append("\n");
            sb.Append("  GroupReferences: ").Append(GroupReferences).Append("\n");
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
            return this.Equals(input as PrincipalSearchResult);
        }

        /// <summary>
        /// Returns true if PrincipalSearchResult instances are equal
        /// </summary>
        /// <param name="input">Instance of PrincipalSearchResult to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PrincipalSearchResult input)
        {
            if (input == null)
                return false;

            // The lists compare item by item in order, so the item types' own Equals decides the
            // result; a null list equals only another null list.
            return 
                (
                    this.Users == input.Users ||
                    this.Users != null &&
                    input.Users != null &&
                    this.Users.SequenceEqual(input.Users)
                ) && 
                (
                    this.LatestUser == input.LatestUser ||
                    (this.LatestUser != null &&
                    this.LatestUser.Equals(input.LatestUser))
                ) && 
                (
                    this.Groups == input.Groups ||
                    this.Groups != null &&
                    input.Groups != null &&
                    this.Groups.SequenceEqual(input.Groups)
                ) && 
                (
                    this.LatestGroup == input.LatestGroup ||
                    (this.LatestGroup != null &&
                    this.LatestGroup.Equals(input.LatestGroup))
                ) && 
                (
                    this.UserReferences == input.UserReferences ||
                    this.UserReferences != null &&
                    input.UserReferences != null &&
                    this.UserReferences.SequenceEqual(input.UserReferences)
                ) && 
                (
                    this.GroupReferences == input.GroupReferences ||
                    this.GroupReferences != null &&
                    input.GroupReferences != null &&
                    this.GroupReferences.SequenceEqual(input.GroupReferences)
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
                // The lists are hashed by reference, unlike Equals, so equal results built from
                // separate lists can hash differently.
                if (this.Users != null)
                    hashCode = (hashCode * 59) + this.Users.GetHashCode();
                if (this.LatestUser != null)
                    hashCode = (hashCode * 59) + this.LatestUser.GetHashCode();
                if (this.Groups != null)
                    hashCode = (hashCode * 59) + this.Groups.GetHashCode();
                if (this.LatestGroup != null)
                    hashCode = (hashCode * 59) + this.LatestGroup.GetHashCode();
                if (this.UserReferences != null)
                    hashCode = (hashCode * 59) + this.UserReferences.GetHashCode();
                if (this.GroupReferences != null)
                    hashCode = (hashCode * 59) + this.GroupReferences.GetHashCode();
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
