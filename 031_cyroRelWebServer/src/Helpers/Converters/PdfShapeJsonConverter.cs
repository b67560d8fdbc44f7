/*
 * Deserializes PDF shapes from one object or an array, choosing the concrete class for each
 * element from its "$type" property; an array yields a List<IPdfShape>. Only the rectangle type is
 * mapped, and any other or missing "$type" throws, so one bad element fails the whole array. An
 * empty List<IPdfShape> is written as null.
 */
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Web.Server.Helpers.Converters
{
  /// <summary>
  /// Custom converter for <see cref="IPdfShape"/>.
  /// </summary>
  public class PdfShapeJsonConverter : JsonConverter
  {
    /// <inheritdoc />
    public override bool CanConvert(Type objectType)
    {
      return objectType == typeof(IPdfShape);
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

      // load JObject from stream or handle IEnumerable<IPdfShape>
      if (token is not JArray jArray)
      {
        return parseTokenToDto(token, serializer);
      }

      var res = new List<IPdfShape>();
      foreach (var principalToken in jArray)
      {
        res.Add(parseTokenToDto(principalToken, serializer));
      }

      return res;
    }

    private IPdfShape parseTokenToDto(JToken token, JsonSerializer serializer)
    {
      var principalTypeStr = token.SelectToken("$type")?.Value<string>();
      // A missing "$type" gives a null string, which fails to parse, becomes none and so reaches
      // the throwing default branch.
      var parsed = Enum.TryParse<PdfShapeType>(principalTypeStr, true, out var shapeType);
      if (!parsed)
      {
        shapeType = PdfShapeType.none;
      }

      IPdfShape target;
      switch (shapeType)
      {
        case PdfShapeType.rectangle:
          target = new PdfShapeRectangle();
          break;
        default:
          throw new ArgumentOutOfRangeException($"Cannot convert ILookupValueDTO with unknown LookupType={shapeType}");
      }
      
      //create a new *reader* for this token
      using (var subReader = token.CreateReader())
      {
        // Fills the instance chosen above from a fresh reader over the buffered token, because the
        // original reader has already been consumed.
        serializer.Populate(subReader, target);
      }
      return target;
    }

    /// <inheritdoc />
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      // Only the exact List<IPdfShape> type is matched; other empty collections are serialized
      // normally.
      if (value is List<IPdfShape> hasResults && hasResults.ToArray().Length < 1)
      {
        serializer.Serialize(writer, null);
        return;
      }

      //standard serialization
      serializer.Serialize(writer, value);
    }
  }
}
