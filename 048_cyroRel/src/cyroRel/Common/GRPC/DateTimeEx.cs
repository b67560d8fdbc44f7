/*
 * Stores a date-time for protobuf as separate date, time and kind members, and builds a DateTime
 * from them only when one is read. Setting a part clears the cached DateTime. Setting DateTime
 * clears the parts, so their getters derive them from it.
 */
using System.Diagnostics;
using ProtoBuf;

namespace cyroRel.Common.GRPC;

[DebuggerDisplay("{Text}")]
[ProtoContract]
public class DateTimeEx
{
    DateOnly? _date;
    TimeOnly? _time;
    DateTimeKind _kind;
    DateTime? _dateTime;
    DateTimeOffset? _dateTimeOffset;

    [ProtoMember(1)]
    public DateOnly? Date
    {
        get => _date ?? (_dateTime.HasValue ? DateOnly.FromDateTime(_dateTime.Value) : null);
        set { _date = value; _dateTime = null; _dateTimeOffset = null; }
    }

    [ProtoMember(2)]
    public TimeOnly? Time
    {
        get => _time ?? (_dateTime.HasValue ? TimeOnly.FromDateTime(_dateTime.Value) : null);
        set { _time = value; _dateTime = null; _dateTimeOffset = null; }
    }

    [ProtoMember(3)]
    public DateTimeKind Kind
    {
        get => _kind;
        // Copy Date and Time into fields first, so parts taken from an assigned DateTime survive
        // when the cache is cleared.
        set { _date = Date; _time = Time; _kind = value; _dateTime = null; _dateTimeOffset = null; }
    }

    public DateTime DateTime
    {
        // A missing part defaults to MinValue, so a time-only value lands on 0001-01-01. The
        // result stays cached until a setter clears it.
        get => _dateTime ?? (_dateTime = new DateTime(_date ?? DateOnly.MinValue, _time ?? TimeOnly.MinValue, _kind)).Value;
        set { _dateTime = value; _kind = value.Kind; _date = null; _time = null; }
    }

    /// <summary>
    /// Debugger text lists only the parts set as fields, so a value assigned through DateTime shows
    /// just its kind letter.
    /// </summary>
    public string? Text
    {
        get
        {
            var text = new List<string>();
            if (_date != null)
                text.Add($"{_date:m}");
            if (_time != null)
                text.Add($"{_time:HH:mm:ss.fff}");
            if (_kind == DateTimeKind.Utc)
                text.Add("Z");
            if (_kind == DateTimeKind.Local)
                text.Add("L");
            if (_kind == DateTimeKind.Unspecified)
                text.Add("U");
            if (text.Count > 0)
                return string.Join(' ', text);
            return null;
        }
    }
}
