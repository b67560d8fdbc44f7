/*
 * Holds a recurrence rule as a serializable data object: a frequency, an end date, a count, an
 * interval, lists of by-second through by-set-position values, the week start, restriction and
 * evaluation modes, and encoding, associated object, calendar and language values. The constructor
 * copies each argument into a property without checks, and the DataMember names give the camelCase
 * keys that Json.NET writes when ToJson serializes the object. Equals compares the members one
 * after another, lists element by element, and GetHashCode folds the same members into one
 * integer. Validate reports no errors, and ShouldSerializeParameters keeps Parameters out of JSON
 * output.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Core.API.Model;
/// <summary>
/// Describes recurrence information to return in an email message.
/// </summary>
[DataContract(Name = "RecurrencePattern")]
public class RecurrencePattern : IEquatable<RecurrencePattern>, IValidatableObject
{
    /// <summary>
    /// Gets or Sets Frequency
    /// </summary>
    [DataMember(Name = "frequency", EmitDefaultValue = false)]
    public FrequencyType? Frequency { get; set; }

    /// <summary>
    /// Gets or Sets FirstDayOfWeek
    /// </summary>
    [DataMember(Name = "firstDayOfWeek", EmitDefaultValue = false)]
    public DayOfWeek? FirstDayOfWeek { get; set; }

    /// <summary>
    /// Gets or Sets RestrictionType
    /// </summary>
    [DataMember(Name = "restrictionType", EmitDefaultValue = false)]
    public RecurrenceRestrictionType? RestrictionType { get; set; }

    /// <summary>
    /// Gets or Sets EvaluationMode
    /// </summary>
    [DataMember(Name = "evaluationMode", EmitDefaultValue = false)]
    public RecurrenceEvaluationModeType? EvaluationMode { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="RecurrencePattern" /> class.
    /// </summary>
    /// <param name="frequency">frequency.</param>
    /// <param name="until">until (required).</param>
    /// <param name="count">count.</param>
    /// <param name="interval">interval.</param>
    /// <param name="bySecond">bySecond.</param>
    /// <param name="byMinute">byMinute.</param>
    /// <param name="byHour">byHour.</param>
    /// <param name="byDay">byDay.</param>
    /// <param name="byMonthDay">byMonthDay.</param>
    /// <param name="byYearDay">byYearDay.</param>
    /// <param name="byWeekNo">byWeekNo.</param>
    /// <param name="byMonth">byMonth.</param>
    /// <param name="bySetPosition">bySetPosition.</param>
    /// <param name="firstDayOfWeek">firstDayOfWeek.</param>
    /// <param name="restrictionType">restrictionType.</param>
    /// <param name="evaluationMode">evaluationMode.</param>
    /// <param name="encoding">encoding.</param>
    /// <param name="associatedObject">associatedObject.</param>
    /// <param name="calendar">calendar.</param>
    /// <param name="language">language.</param>
    public RecurrencePattern(FrequencyType? frequency = default(FrequencyType?), DateTime until = default(DateTime), int count = default(int), int interval = default(int), List<int> bySecond = default(List<int>), List<int> byMinute = default(List<int>), List<int> byHour = default(List<int>), List<WeekDay> byDay = default(List<WeekDay>), List<int> byMonthDay = default(List<int>), List<int> byYearDay = default(List<int>), List<int> byWeekNo = default(List<int>), List<int> byMonth = default(List<int>), List<int> bySetPosition = default(List<int>), DayOfWeek? firstDayOfWeek = default(DayOfWeek?), RecurrenceRestrictionType? restrictionType = default(RecurrenceRestrictionType?), RecurrenceEvaluationModeType? evaluationMode = default(RecurrenceEvaluationModeType?), string encoding = default(string), ICalendarObject associatedObject = default(ICalendarObject), Calendar calendar = default(Calendar), string language = default(string))
    {
        // Every argument is stored as given, with no null or range checks. An instance built with
        // no arguments therefore has null lists and strings, zero numbers and DateTime.MinValue
        // for Until.
        this.Frequency = frequency;
        // With no until argument this is default(DateTime), that is DateTime.MinValue. Because the
        // Until DataMember sets EmitDefaultValue to false, Json.NET leaves that default value out
        // of the JSON instead of writing the minimum date.
        this.Until = until;
        // Count and Interval default to 0, and like Until their DataMembers set EmitDefaultValue
        // to false. A zero count or interval is therefore omitted from serialized output rather
        // than written as 0.
        this.Count = count;
        this.Interval = interval;
        // The list reference is stored, not a copy. If the caller later adds to or changes the
        // list, this object sees the change, and so do Equals, GetHashCode and ToJson.
        this.BySecond = bySecond;
        this.ByMinute = byMinute;
        this.ByHour = byHour;
        this.ByDay = byDay;
        this.ByMonthDay = byMonthDay;
        this.ByYearDay = byYearDay;
        this.ByWeekNo = byWeekNo;
        this.ByMonth = byMonth;
        this.BySetPosition = bySetPosition;
        // These three enum members are nullable and their DataMembers set EmitDefaultValue to
        // false, so a null value is simply absent from the JSON.
        this.FirstDayOfWeek = firstDayOfWeek;
        this.RestrictionType = restrictionType;
        this.EvaluationMode = evaluationMode;
        // The parameter defaults to null and is stored as is. Encoding sets EmitDefaultValue to
        // true, so a null value is still written to JSON as an explicit null.
        this.Encoding = encoding;
        // AssociatedObject and Calendar set EmitDefaultValue to false, so when either is null it
        // is left out of the JSON.
        this.AssociatedObject = associatedObject;
        this.Calendar = calendar;
        this.Language = language;
    }

    /// <summary>
    /// Gets or Sets Until
    /// </summary>
    [DataMember(Name = "until", EmitDefaultValue = false)]
    public DateTime Until { get; set; }

    /// <summary>
    /// Gets or Sets Count
    /// </summary>
    [DataMember(Name = "count", EmitDefaultValue = false)]
    public int Count { get; set; }

    /// <summary>
    /// Gets or Sets Interval
    /// </summary>
    [DataMember(Name = "interval", EmitDefaultValue = false)]
    public int Interval { get; set; }

    /// <summary>
    /// Gets or Sets BySecond
    /// </summary>
    [DataMember(Name = "bySecond", EmitDefaultValue = true)]
    public List<int>? BySecond { get; set; }

    /// <summary>
    /// Gets or Sets ByMinute
    /// </summary>
    [DataMember(Name = "byMinute", EmitDefaultValue = true)]
    public List<int>? ByMinute { get; set; }

    /// <summary>
    /// Gets or Sets ByHour
    /// </summary>
    [DataMember(Name = "byHour", EmitDefaultValue = true)]
    public List<int>? ByHour { get; set; }

    /// <summary>
    /// Gets or Sets ByDay
    /// </summary>
    [DataMember(Name = "byDay", EmitDefaultValue = true)]
    public List<WeekDay>? ByDay { get; set; }

    /// <summary>
    /// Gets or Sets ByMonthDay
    /// </summary>
    [DataMember(Name = "byMonthDay", EmitDefaultValue = true)]
    public List<int>? ByMonthDay { get; set; }

    /// <summary>
    /// Gets or Sets ByYearDay
    /// </summary>
    [DataMember(Name = "byYearDay", EmitDefaultValue = true)]
    public List<int>? ByYearDay { get; set; }

    /// <summary>
    /// Gets or Sets ByWeekNo
    /// </summary>
    [DataMember(Name = "byWeekNo", EmitDefaultValue = true)]
    public List<int>? ByWeekNo { get; set; }

    /// <summary>
    /// Gets or Sets ByMonth
    /// </summary>
    [DataMember(Name = "byMonth", EmitDefaultValue = true)]
    public List<int>? ByMonth { get; set; }

    /// <summary>
    /// Gets or Sets BySetPosition
    /// </summary>
    [DataMember(Name = "bySetPosition", EmitDefaultValue = true)]
    public List<int>? BySetPosition { get; set; }

    /// <summary>
    /// Gets or Sets Encoding
    /// </summary>
    [DataMember(Name = "encoding", EmitDefaultValue = true)]
    public string Encoding { get; set; }

    /// <summary>
    /// Gets or Sets AssociatedObject
    /// </summary>
    [DataMember(Name = "associatedObject", EmitDefaultValue = false)]
    public ICalendarObject? AssociatedObject { get; set; }

    /// <summary>
    /// Gets or Sets Calendar
    /// </summary>
    [DataMember(Name = "calendar", EmitDefaultValue = false)]
    public Calendar? Calendar { get; set; }

    /// <summary>
    /// Gets or sets the language.
    /// </summary>
    [DataMember(Name = "language", EmitDefaultValue = true)]
    public string? Language { get; set; }

    /// <summary>
    /// Gets the parameters.
    /// </summary>
    [DataMember(Name = "parameters", EmitDefaultValue = true)]
    public List<CalendarParameter> Parameters { get; private set; }

    /// <summary>
    /// Json.NET looks for a public method named ShouldSerialize followed by a property name and
    /// calls it before writing that property. This method is picked up for Parameters by that
    /// naming pattern.
    /// </summary>
    public bool ShouldSerializeParameters()
    {
        // Returning false means Json.NET never writes Parameters, whatever its value, so ToJson
        // output has no parameters key.
        return false;
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        // Builds a readable multi-line dump, one "Name: value" line per member, for logging and
        // debugging rather than for parsing.
        var sb = new StringBuilder();
        sb.Append("class RecurrencePattern {\n");
        sb.Append("  Frequency: ").Append(Frequency).Append("\n");
        sb.Append("  Until: ").Append(Until).Append("\n");
        sb.Append("  Count: ").Append(Count).Append("\n");
        sb.Append("  Interval: ").Append(Interval).Append("\n");
        // StringBuilder.Append(object) uses the list's own ToString, which for List<T> gives the
        // type name and not the elements. A null list appends nothing, leaving just "  BySecond: "
        // on the line.
        sb.Append("  BySecond: ").Append(BySecond).Append("\n");
        sb.Append("  ByMinute: ").Append(ByMinute).Append("\n");
        sb.Append("  ByHour: ").Append(ByHour).Append("\n");
        sb.Append("  ByDay: ").Append(ByDay).Append("\n");
        sb.Append("  ByMonthDay: ").Append(ByMonthDay).Append("\n");
        sb.Append("  ByYearDay: ").Append(ByYearDay).Append("\n");
        sb.Append("  ByWeekNo: ").Append(ByWeekNo).Append("\n");
        sb.Append("  ByMonth: ").Append(ByMonth).Append("\n");
        sb.Append("  BySetPosition: ").Append(BySetPosition).Append("\n");
        sb.Append("  FirstDayOfWeek: ").Append(FirstDayOfWeek).Append("\n");
        sb.Append("  RestrictionType: ").Append(RestrictionType).Append("\n");
        sb.Append("  EvaluationMode: ").Append(EvaluationMode).Append("\n");
        sb.Append("  Encoding: ").Append(Encoding).Append("\n");
        sb.Append("  AssociatedObject: ").Append(AssociatedObject).Append("\n");
        sb.Append("  Calendar: ").Append(Calendar).Append("\n");
        sb.Append("  Language: ").Append(Language).Append("\n");
        // Parameters appears here even though JSON output skips it.
        sb.Append("  Parameters: ").Append(Parameters).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
        // Because the class carries [DataContract], Json.NET serializes only the [DataMember]
        // members under their given names, applies the EmitDefaultValue settings and consults
        // ShouldSerializeParameters. Formatting.Indented spreads the JSON over several lines.
        return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="input">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object? input)
    {
        // The as cast gives null for any object that is not a RecurrencePattern, and the typed
        // overload then returns false. An instance of a derived class is cast and compared member
        // by member.
        return this.Equals(input as RecurrencePattern);
    }

    /// <summary>
    /// Returns true if RecurrencePattern instances are equal
    /// </summary>
    /// <param name="input">Instance of RecurrencePattern to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(RecurrencePattern? input)
    {
        // A null argument is never equal to an existing instance.
        if (input == null)
        {
            return false;
        }
        // All members must match, and evaluation stops at the first mismatch. Nullable enums match
        // when both are null or both hold the same value. Each list matches when both refer to the
        // same list, or when both are non-null with the same elements in the same order, so [1, 2]
        // does not equal [2, 1], and a null list does not equal an empty one. Strings use ordinal
        // string equality.
        return
            (
                this.Frequency == input.Frequency ||
                (this.Frequency.Equals(input.Frequency))
            ) &&
            (
                this.Until == input.Until ||
                (this.Until.Equals(input.Until))
            ) &&
            (
                this.Count == input.Count ||
                this.Count.Equals(input.Count)
            ) &&
            (
                this.Interval == input.Interval ||
                this.Interval.Equals(input.Interval)
            ) &&
            (
                this.BySecond == input.BySecond ||
                this.BySecond != null &&
                input.BySecond != null &&
                this.BySecond.SequenceEqual(input.BySecond)
            ) &&
            (
                this.ByMinute == input.ByMinute ||
                this.ByMinute != null &&
                input.ByMinute != null &&
                this.ByMinute.SequenceEqual(input.ByMinute)
            ) &&
            (
                this.ByHour == input.ByHour ||
                this.ByHour != null &&
                input.ByHour != null &&
                this.ByHour.SequenceEqual(input.ByHour)
            ) &&
            (
                this.ByDay == input.ByDay ||
                this.ByDay != null &&
                input.ByDay != null &&
                this.ByDay.SequenceEqual(input.ByDay)
            ) &&
            (
                this.ByMonthDay == input.ByMonthDay ||
                this.ByMonthDay != null &&
                input.ByMonthDay != null &&
                this.ByMonthDay.SequenceEqual(input.ByMonthDay)
            ) &&
            (
                this.ByYearDay == input.ByYearDay ||
                this.ByYearDay != null &&
                input.ByYearDay != null &&
                this.ByYearDay.SequenceEqual(input.ByYearDay)
            ) &&
            (
                this.ByWeekNo == input.ByWeekNo ||
                this.ByWeekNo != null &&
                input.ByWeekNo != null &&
                this.ByWeekNo.SequenceEqual(input.ByWeekNo)
            ) &&
            (
                this.ByMonth == input.ByMonth ||
                this.ByMonth != null &&
                input.ByMonth != null &&
                this.ByMonth.SequenceEqual(input.ByMonth)
            ) &&
            (
                this.BySetPosition == input.BySetPosition ||
                this.BySetPosition != null &&
                input.BySetPosition != null &&
                this.BySetPosition.SequenceEqual(input.BySetPosition)
            ) &&
            (
                this.FirstDayOfWeek == input.FirstDayOfWeek ||
                (this.FirstDayOfWeek.Equals(input.FirstDayOfWeek))
            ) &&
            (
                this.RestrictionType == input.RestrictionType ||
                (this.RestrictionType.Equals(input.RestrictionType))
            ) &&
            (
                this.EvaluationMode == input.EvaluationMode ||
                (this.EvaluationMode.Equals(input.EvaluationMode))
            ) &&
            (
                this.Encoding == input.Encoding ||
                (this.Encoding != null &&
                this.Encoding.Equals(input.Encoding))
            ) &&
            (
                this.AssociatedObject == input.AssociatedObject ||
                (this.AssociatedObject != null &&
                this.AssociatedObject.Equals(input.AssociatedObject))
            ) &&
            (
                this.Calendar == input.Calendar ||
                (this.Calendar != null &&
                this.Calendar.Equals(input.Calendar))
            ) &&
            (
                this.Language == input.Language ||
                (this.Language != null &&
                this.Language.Equals(input.Language))
            ) &&
            (
                this.Parameters == input.Parameters ||
                this.Parameters != null &&
                input.Parameters != null &&
                this.Parameters.SequenceEqual(input.Parameters)
            );
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
        // unchecked lets the repeated multiply-and-add wrap past int.MaxValue instead of throwing,
        // even when the project enables overflow checking.
        unchecked // Overflow is fine, just wrap
        {
            // Starts from 41 and, for each member, multiplies the running value by 59 and adds
            // that member's hash, so the order of members affects the result. With Frequency null
            // its hash is 0, giving 41 * 59 + 0 = 2419 after the first step.
            int hashCode = 41;
            // A Nullable<T> with no value returns 0 from GetHashCode, so the nullable enums need
            // no null check before they are hashed.
            hashCode = (hashCode * 59) + this.Frequency.GetHashCode();
            hashCode = (hashCode * 59) + this.Until.GetHashCode();
            // For an int the hash is the value itself. A Count of 3 adds 3 to the running value
            // after it is multiplied by 59.
            hashCode = (hashCode * 59) + this.Count.GetHashCode();
            hashCode = (hashCode * 59) + this.Interval.GetHashCode();
            // A null list is skipped rather than counted as 0, so it adds no multiply step at all.
            // The members after it are then combined one step fewer times.
            if (this.BySecond != null)
            {
                // This uses the List's own GetHashCode, the same call that is made for every list
                // member below.
                hashCode = (hashCode * 59) + this.BySecond.GetHashCode();
            }
            if (this.ByMinute != null)
            {
                hashCode = (hashCode * 59) + this.ByMinute.GetHashCode();
            }
            if (this.ByHour != null)
            {
                hashCode = (hashCode * 59) + this.ByHour.GetHashCode();
            }
            if (this.ByDay != null)
            {
                hashCode = (hashCode * 59) + this.ByDay.GetHashCode();
            }
            if (this.ByMonthDay != null)
            {
                hashCode = (hashCode * 59) + this.ByMonthDay.GetHashCode();
            }
            if (this.ByYearDay != null)
            {
                hashCode = (hashCode * 59) + this.ByYearDay.GetHashCode();
            }
            if (this.ByWeekNo != null)
            {
                hashCode = (hashCode * 59) + this.ByWeekNo.GetHashCode();
            }
            if (this.ByMonth != null)
            {
                hashCode = (hashCode * 59) + this.ByMonth.GetHashCode();
            }
            if (this.BySetPosition != null)
            {
                hashCode = (hashCode * 59) + this.BySetPosition.GetHashCode();
            }
            // These nullable enums are hashed directly like Frequency, and an absent value adds 0
            // after the multiply.
            hashCode = (hashCode * 59) + this.FirstDayOfWeek.GetHashCode();
            hashCode = (hashCode * 59) + this.RestrictionType.GetHashCode();
            hashCode = (hashCode * 59) + this.EvaluationMode.GetHashCode();
            // Reference-typed members are null-checked before hashing, and a null member is
            // skipped the same way as a null list.
            if (this.Encoding != null)
            {
                hashCode = (hashCode * 59) + this.Encoding.GetHashCode();
            }
            if (this.AssociatedObject != null)
            {
                hashCode = (hashCode * 59) + this.AssociatedObject.GetHashCode();
            }
            if (this.Calendar != null)
            {
                hashCode = (hashCode * 59) + this.Calendar.GetHashCode();
            }
            if (this.Language != null)
            {
                hashCode = (hashCode * 59) + this.Language.GetHashCode();
            }
            if (this.Parameters != null)
            {
                hashCode = (hashCode * 59) + this.Parameters.GetHashCode();
            }
            // The result may be any int, including a negative one after wrapping.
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
        // Yields no results, so validation through IValidatableObject always passes for this type
        // whatever its member values are.
        yield break;
    }
}
