/*
 * Carries a DateTime over protobuf as its UTC value plus a flag for whether it was local.
 * Converting back yields UTC, or local time in the receiving process's zone when the flag is set.
 */
using ProtoBuf;

namespace cyroRel.Common.GRPC;

[ProtoContract]
public class ProtoDateTime
{
    //--------
    [ProtoMember(1)]
    public DateTime UtcDateTime { get; set; }

    [ProtoMember(2)]
    public bool Local { get; set; }

    //--------
    public static implicit operator DateTime?(ProtoDateTime? protoDateTime) => protoDateTime == null ? null : (DateTime)protoDateTime;
    public static implicit operator DateTime(ProtoDateTime protoDateTime)
    {
        // Forces Utc kind on the stored value so that ToLocalTime treats it as UTC.
        var dateTime = DateTime.SpecifyKind(protoDateTime.UtcDateTime, DateTimeKind.Utc);
        if (protoDateTime.Local)
            dateTime = dateTime.ToLocalTime();

        return dateTime;
    }

    //--------
    public static implicit operator ProtoDateTime?(DateTime? dateTime) => dateTime == null ? null : (ProtoDateTime)dateTime.Value;
    /// <summary>
    /// The implicit conversion passes Unspecified, so an Unspecified-kind DateTime makes it throw;
    /// call FromDateTime to have such a value read as local.
    /// </summary>
    public static implicit operator ProtoDateTime(DateTime dateTime) => FromDateTime(dateTime, DateTimeKind.Unspecified);

    public static ProtoDateTime FromDateTime(DateTime dateTime, DateTimeKind kindForUnspecified = DateTimeKind.Local)
    {
        if (dateTime.Kind == DateTimeKind.Unspecified)
            dateTime = DateTime.SpecifyKind(dateTime, kindForUnspecified);

        if (dateTime.Kind == DateTimeKind.Unspecified)
            throw new ArgumentException($"DateTimeKind.Unspecified is not allowed", nameof(dateTime));

        return new ProtoDateTime
        {
            UtcDateTime = dateTime.ToUniversalTime(),
            Local = dateTime.Kind == DateTimeKind.Local
        };
    }
}
