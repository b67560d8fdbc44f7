/*
 * Converts DateTime to and from JSON strings. Reading defers to the reader's own parsing, while
 * writing normalizes to UTC and drops everything below whole seconds.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace cyroRel.DORMELIA.CMIS.Common;

/// <summary>
/// Custom JSON converter for DateTime values without fractional seconds.
/// Serializes DateTime to UTC and formats without milliseconds precision.
/// </summary>
public class JsonDateTimeNoFractionsConverter : JsonConverter<DateTime>
{
    private const string Format = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";

    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert,
        JsonSerializerOptions options)
    {
        return reader.GetDateTime();
    }

    public override void Write(Utf8JsonWriter writer, DateTime value,
        JsonSerializerOptions options)
    {
        // ToUniversalTime treats Unspecified values as local time.
        var dateTimeUniversal = value.Kind == DateTimeKind.Utc ? value : value.ToUniversalTime();
        // Rebuilding from the parts truncates the sub-second fraction, so 10:15:30.789 UTC is
        // written as 10:15:30.000Z.
        var dt = new DateTime(dateTimeUniversal.Year, dateTimeUniversal.Month, dateTimeUniversal.Day, 
            dateTimeUniversal.Hour, dateTimeUniversal.Minute, dateTimeUniversal.Second, DateTimeKind.Utc);
        writer.WriteStringValue(dt.ToString(Format, CultureInfo.InvariantCulture));
    }
}
