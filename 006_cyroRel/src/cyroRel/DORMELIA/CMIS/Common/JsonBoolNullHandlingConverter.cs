using System.Text.Json;
using System.Text.Json.Serialization;

namespace cyroRel.DORMELIA.CMIS.Common;

/// <summary>
/// Custom JSON converter for handling boolean values with null handling.
/// Treats null JSON values as false instead of throwing an exception.
/// </summary>
public class JsonBoolNullHandlingConverter : JsonConverter<bool>
{
    public override bool Read(ref Utf8JsonReader reader, Type typeToConvert,
        JsonSerializerOptions options)
    {
        // Short-circuits on a JSON null, so GetBoolean is never called on it and the result is
        // false.
        return reader.TokenType != JsonTokenType.Null && reader.GetBoolean();
    }

    public override void Write(Utf8JsonWriter writer, bool boolValue, JsonSerializerOptions options)
    {
        writer?.WriteBooleanValue(boolValue);
    }
}
