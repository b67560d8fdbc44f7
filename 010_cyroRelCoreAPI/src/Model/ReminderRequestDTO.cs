using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model;
/// <summary>
/// Defines ReminderRequestDTO
/// </summary>
[DataContract(Name = "ReminderRequestDTO")]
public class ReminderRequestDTO : IEquatable<ReminderRequestDTO>, IValidatableObject
{
    /// <summary>
    /// Gets or Sets Priority
    /// </summary>
    [DataMember(Name = "priority", IsRequired = true, EmitDefaultValue = false)]
    public ReminderPriority Priority { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ReminderRequestDTO" /> class for deserialization.
    /// </summary>
    [JsonConstructorAttribute]
    protected ReminderRequestDTO() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ReminderRequestDTO" /> class.
    /// </summary>
    /// <param name="reminderDate">reminderDate (required).</param>
    /// <param name="reason">reason (required).</param>
    /// <param name="priority">priority (required).</param>
    /// <param name="itemUri">itemUri (required).</param>
    /// <param name="recipientUserId">recipientUserId.</param>
    /// <param name="recipientGroupId">recipientGroupId.</param>
    /// <param name="isMail">isMail.</param>
    /// <param name="actionId">actionId.</param>
    public ReminderRequestDTO(DateTime reminderDate = default(DateTime), string reason = default(string), ReminderPriority priority = default(ReminderPriority), string itemUri = default(string), int? recipientUserId = default(int?), int? recipientGroupId = default(int?), bool? isMail = default(bool?), string actionId = default(string))
    {
        this.ReminderDate = reminderDate;
        // Reason and ItemUri are checked for null only on this path. The protected parameterless
        // constructor marked for Newtonsoft.Json skips these checks, so deserialized instances can
        // still carry null here. That is why Equals, GetHashCode and Validate all guard against
        // null.
        this.Reason = reason ?? throw new ArgumentNullException("reason is a required property for ReminderRequestDTO and cannot be null");
        // Priority and ReminderDate are value types, so a caller who leaves them out gets the
        // enum's zero value and DateTime.MinValue, not an error. With EmitDefaultValue = false,
        // those defaults are then left out of ToJson output.
        this.Priority = priority;
        this.ItemUri = itemUri ?? throw new ArgumentNullException("itemUri is a required property for ReminderRequestDTO and cannot be null");
        // The recipient ids, IsMail and ActionId are all optional. Null is kept, and with
        // EmitDefaultValue = true it is written to JSON as an explicit null.
        this.RecipientUserId = recipientUserId;
        this.RecipientGroupId = recipientGroupId;
        this.IsMail = isMail;
        this.ActionId = actionId;
    }

    /// <summary>
    /// Gets or Sets ReminderDate
    /// </summary>
    [DataMember(Name = "reminderDate", IsRequired = true, EmitDefaultValue = false)]
    public DateTime ReminderDate { get; set; }

    /// <summary>
    /// Gets or Sets Reason
    /// </summary>
    [DataMember(Name = "reason", IsRequired = true, EmitDefaultValue = false)]
    public string Reason { get; set; }

    /// <summary>
    /// Gets or Sets ItemUri
    /// </summary>
    [DataMember(Name = "itemUri", IsRequired = true, EmitDefaultValue = false)]
    public string ItemUri { get; set; }

    /// <summary>
    /// Gets or Sets RecipientUserId
    /// </summary>
    [DataMember(Name = "recipientUserId", EmitDefaultValue = true)]
    public int? RecipientUserId { get; set; }

    /// <summary>
    /// Gets or Sets RecipientGroupId
    /// </summary>
    [DataMember(Name = "recipientGroupId", EmitDefaultValue = true)]
    public int? RecipientGroupId { get; set; }

    /// <summary>
    /// Gets or Sets IsMail
    /// </summary>
    [DataMember(Name = "isMail", EmitDefaultValue = true)]
    public bool? IsMail { get; set; }

    /// <summary>
    /// Gets or Sets ActionId
    /// </summary>
    [DataMember(Name = "actionId", EmitDefaultValue = true)]
    public string ActionId { get; set; }
    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        // Nullable members that are null append nothing, so their lines end right after the label.
        var sb = new StringBuilder();
        sb.Append("class ReminderRequestDTO {\n");
        sb.Append("  ReminderDate: ").Append(ReminderDate).Append("\n");
        sb.Append("  Reason: ").Append(Reason).Append("\n");
        sb.Append("  Priority: ").Append(Priority).Append("\n");
        sb.Append("  ItemUri: ").Append(ItemUri).Append("\n");
        sb.Append("  RecipientUserId: ").Append(RecipientUserId).Append("\n");
        sb.Append("  RecipientGroupId: ").Append(RecipientGroupId).Append("\n");
        sb.Append("  IsMail: ").Append(IsMail).Append("\n");
        sb.Append("  ActionId: ").Append(ActionId).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
        // Uses Newtonsoft.Json with the DataMember names, so keys come out in camelCase as
        // declared, not as the property names.
        return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="input">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object? input)
    {
        // Casting with as turns inputs of any other type, and null, into null. The typed overload
        // returns false for null.
        return this.Equals(input as ReminderRequestDTO);
    }

    /// <summary>
    /// Returns true if ReminderRequestDTO instances are equal
    /// </summary>
    /// <param name="input">Instance of ReminderRequestDTO to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(ReminderRequestDTO? input)
    {
        if (input == null)
        {
            return false;
        }
        // Strings compare ordinally and case-sensitively through string.Equals. Nullable ints and
        // bools compare by value. For every member, two nulls count as equal, while null against a
        // value does not.
        return
            (
                this.ReminderDate == input.ReminderDate ||
                (this.ReminderDate.Equals(input.ReminderDate))
            ) &&
            (
                this.Reason == input.Reason ||
                (this.Reason != null &&
                this.Reason.Equals(input.Reason))
            ) &&
            (
                this.Priority == input.Priority ||
                (this.Priority.Equals(input.Priority))
            ) &&
            (
                this.ItemUri == input.ItemUri ||
                (this.ItemUri != null &&
                this.ItemUri.Equals(input.ItemUri))
            ) &&
            (
                this.RecipientUserId == input.RecipientUserId ||
                (this.RecipientUserId != null &&
                this.RecipientUserId.Equals(input.RecipientUserId))
            ) &&
            (
                this.RecipientGroupId == input.RecipientGroupId ||
                (this.RecipientGroupId != null &&
                this.RecipientGroupId.Equals(input.RecipientGroupId))
            ) &&
            (
                this.IsMail == input.IsMail ||
                (this.IsMail != null &&
                this.IsMail.Equals(input.IsMail))
            ) &&
            (
                this.ActionId == input.ActionId ||
                (this.ActionId != null &&
                this.ActionId.Equals(input.ActionId))
            );
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
        // Overflow wraps silently in this block instead of throwing.
        unchecked // Overflow is fine, just wrap
        {
            // Same seed (41) and multiplier (59) scheme as RecurrencePattern. Null optional
            // members add nothing, so two requests that differ only by one null member hash the
            // same up to that step.
            int hashCode = 41;
            hashCode = (hashCode * 59) + this.ReminderDate.GetHashCode();
            // String hashes are randomized per process in .NET, so this value must not be stored
            // or compared across runs.
            if (this.Reason != null)
            {
                hashCode = (hashCode * 59) + this.Reason.GetHashCode();
            }
            // Priority is an enum and is always mixed in, even at its zero value.
            hashCode = (hashCode * 59) + this.Priority.GetHashCode();
            if (this.ItemUri != null)
            {
                hashCode = (hashCode * 59) + this.ItemUri.GetHashCode();
            }
            if (this.RecipientUserId != null)
            {
                hashCode = (hashCode * 59) + this.RecipientUserId.GetHashCode();
            }
            if (this.RecipientGroupId != null)
            {
                hashCode = (hashCode * 59) + this.RecipientGroupId.GetHashCode();
            }
            if (this.IsMail != null)
            {
                hashCode = (hashCode * 59) + this.IsMail.GetHashCode();
            }
            if (this.ActionId != null)
            {
                hashCode = (hashCode * 59) + this.ActionId.GetHashCode();
            }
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
        // Reason (string) minLength
        if (this.Reason != null && this.Reason.Length < 1)
        {
            // Only empty strings are rejected, since the check is Length < 1. A single-character
            // value passes. Null is skipped here, so a null Reason from deserialization yields no
            // result.
            yield return new ValidationResult("Invalid value for Reason, length must be greater than 1.", new[] { "Reason" });
        }

        // ItemUri (string) minLength
        if (this.ItemUri != null && this.ItemUri.Length < 1)
        {
            // ItemUri follows the same rule: empty is rejected, null is not reported, and any
            // non-empty value passes.
            yield return new ValidationResult("Invalid value for ItemUri, length must be greater than 1.", new[] { "ItemUri" });
        }
    }
}
