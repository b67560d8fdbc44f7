/*
 * Deserializes lookup values that may arrive as a single object or as an array. A single object
 * becomes one LookupValueDTO, and an array becomes a LookupValueDTOs collection with each element
 * populated the same way. An empty LookupValueDTOs is written as null.
 */
using System;
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace cyroRel.Web.Server.Helpers.Converters
{
  /// <summary>
  /// Custom converter for <see cref="ILookupValue"/>.
  /// </summary>
  public class LookupValueJsonConverter : JsonConverter
  {
    /// <inheritdoc />
    public override bool CanConvert(Type objectType)
    {
      return objectType == typeof(ILookupValue);
    }

    /// <inheritdoc />
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      if (reader.TokenType == JsonToken.Null)
      {
        return null;
      }

      //Beggining of extended reading logic
      var token = JToken.Load(reader);

      // load JObject from stream or handle IEnumerable<LookupValueDTO>
      if (token is not JArray jArray)
      {
        return parseTokenToDto(token, serializer);
      }

      // Elements are not checked for a type discriminator; each is populated into a plain
      // LookupValueDTO.
      var res = new LookupValueDTOs();
      foreach (var principalToken in jArray)
      {
        res.Add(parseTokenToDto(principalToken, serializer));
      }

      return res;
    }

    private LookupValueDTO parseTokenToDto(JToken token, JsonSerializer serializer)
    {
      var res = new LookupValueDTO();
      //create a new reader for this token
      using (var subReader = token.CreateReader())
      {
        // Populating through the serializer keeps its settings and converters for nested
        // properties; the sub-reader is needed because JToken.Load consumed the original reader.
        serializer.Populate(subReader, res);
      }
      return res;
    }

    /// <inheritdoc />
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      // Any other value, including a non-empty collection, falls through to standard
      // serialization.
      if (value is LookupValueDTOs lookupValuesDTO && lookupValuesDTO.ToArray().Length < 1)
      {
        serializer.Serialize(writer, null);
        return;
      }

      //standard serialization
      serializer.Serialize(writer, value);
    }
  }
}
