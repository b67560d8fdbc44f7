/*
 * Reads lookup values from either a single JSON object or an array. A single object becomes a
 * LookupValueDTO, and an array becomes a LookupValueDTOs in which every element is filled as a
 * LookupValueDTO. On writing, an empty LookupValueDTOs becomes JSON null.
 */
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json.Linq;

namespace cyroRel.Web.Domain.Helpers.Converters;

/// <summary>
/// Only the exact ILookupValue interface is handled, so concrete DTO types pass through the
/// serializer's normal path.
/// </summary>
public class LookupValueJsonConverter : Newtonsoft.Json.JsonConverter {
    public override bool CanConvert(Type objectType) {
        return objectType == typeof(ILookupValue);
    }

    public override object? ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object? existingValue, Newtonsoft.Json.JsonSerializer serializer) {
        ArgumentNullException.ThrowIfNull(reader);
        ArgumentNullException.ThrowIfNull(serializer);

        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) return null;
        var jo = JToken.Load(reader);
        // No "$type" is read here, so every element becomes a plain LookupValueDTO.
        if (jo is not JArray arr) {
            return parseTokenToDto(jo, serializer);
        } else {
            var resultArr = new LookupValueDTOs();
            foreach (var item in arr) {
                resultArr.Add(parseTokenToDto(item, serializer));
            }
            return resultArr;
        }
    }

    /// <summary>
    /// Filling through a reader over the buffered token applies the serializer's settings and its
    /// other converters to the new DTO.
    /// </summary>
    LookupValueDTO parseTokenToDto(JToken token, Newtonsoft.Json.JsonSerializer serializer) {

        var lookupDto = new LookupValueDTO();
        using (var jReader = token.CreateReader()) {
            serializer.Populate(jReader, lookupDto);
        }
        return lookupDto;
    }

    public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object? value, Newtonsoft.Json.JsonSerializer serializer) {
        ArgumentNullException.ThrowIfNull(writer);
        ArgumentNullException.ThrowIfNull(serializer);

        // ToArray copies the collection just to count it, so an empty LookupValueDTOs is written
        // as null instead of [].
        if (value is LookupValueDTOs dtos && dtos.ToArray().Length < 1) {
            serializer.Serialize(writer, null);
        } else {
            serializer.Serialize(writer, value);
        }
    }

}
