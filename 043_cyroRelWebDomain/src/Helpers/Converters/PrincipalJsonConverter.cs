/*
 * Deserializes principals into user or group DTOs from the "$type" property of a single JSON
 * object or an array. An array gives a List<IPrincipalDTO>. A "$type" that is missing, unparseable
 * or not User or Group throws. Writing hands the value unchanged to the serializer.
 */
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json.Linq;

namespace cyroRel.Web.Domain.Helpers.Converters;

public class PrincipalJsonConverter : Newtonsoft.Json.JsonConverter {

    public override bool CanConvert(Type objectType) => objectType == typeof(IPrincipalDTO);

    public override object? ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object? existingValue, Newtonsoft.Json.JsonSerializer serializer) {
        ArgumentNullException.ThrowIfNull(reader);
        ArgumentNullException.ThrowIfNull(serializer);

        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) return null;
        var jo = JToken.Load(reader);
        // In the array case, one element with a bad type throws for the whole array.
        if (jo is not JArray arr) {
            return parseTokenToDto(jo, serializer);
        } else {
            var resultArr = new List<IPrincipalDTO>();
            foreach (var item in arr) {
                resultArr.Add(parseTokenToDto(item, serializer));
            }
            return resultArr;
        }
    }

    IPrincipalDTO parseTokenToDto(JToken token, Newtonsoft.Json.JsonSerializer serializer) {
        var typeString = token.SelectToken("$type")?.Value<string>();
        // Enum.TryParse ignores case here and also accepts numeric text. A missing "$type" fails
        // and throws with the raw string in the message.
        if (!Enum.TryParse<PrincipalType>(typeString, true, out var type)) {
            throw new ArgumentOutOfRangeException("Cannot convert IPrincipalDTO with unknown PrincipalType=" + typeString);
        }
        IPrincipalDTO dto;
        // A number that parses but is neither User nor Group, for example one not defined in the
        // enum, ends in the final else and throws.
        if (type == PrincipalType.User) dto = new UserPrincipalDTO();
        else if (type == PrincipalType.Group) dto = new GroupPrincipalDTO();
        else throw new ArgumentOutOfRangeException($"Cannot convert IPrincipalDTO with unknown PrincipalType={type}");

        using (var jReader = token.CreateReader()) {
            serializer.Populate(jReader, dto);
        }
        return dto;
    }

    public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object? value, Newtonsoft.Json.JsonSerializer serializer) {
        ArgumentNullException.ThrowIfNull(writer);
        ArgumentNullException.ThrowIfNull(serializer);

        // No type marker is added on writing, so "$type" only appears if the DTOs or the
        // serializer settings emit it.
        serializer.Serialize(writer, value);
    }

}
