/*
 * Deserializes share principals from one object or an array, choosing the concrete class from each
 * element's "$type" value: User, Group or AllUsers. An array yields a List<ISharePrincipalDTO>. A
 * missing or unknown "$type" throws, so one bad element aborts the whole read. Writing passes the
 * value straight to the serializer.
 */
using System;
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace cyroRel.Web.Server.Helpers.Converters
{
  /// <summary>
  /// Custom converter for <see cref="ISharePrincipalDTO"/>.
  /// </summary>
  public class SharePrincipalJsonConverter : JsonConverter
  {
    /// <inheritdoc />
    public override bool CanConvert(Type objectType)
    {
      return objectType == typeof(ISharePrincipalDTO);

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

      // load JObject from stream or handle IEnumerable<ISharePrincipalDTO>
      if (token is not JArray jArray)
      {
        return parseTokenToDto(token, serializer);
      }

      var res = new List<ISharePrincipalDTO>();
      foreach (var principalToken in jArray)
      {
        res.Add(parseTokenToDto(principalToken, serializer));
      }
      
      return res;
    }

    private ISharePrincipalDTO parseTokenToDto(JToken token, JsonSerializer serializer)
    {
      var principalTypeStr = token.SelectToken("$type")?.Value<string>();
      // Parsing ignores case; a missing "$type" yields null, which fails to parse and throws below
      // with the raw string.
      var parsed = Enum.TryParse<SharePrincipalType>(principalTypeStr, true, out var principalType);
      if (!parsed)
      {
        throw new ArgumentOutOfRangeException($"Cannot convert {nameof(ISharePrincipalDTO)} with unknown {nameof(SharePrincipalType)}={principalTypeStr}");
      }

      ISharePrincipalDTO target;
      switch (principalType)
      {
        case SharePrincipalType.User:
          target = new ShareUserPrincipalDTO();
          break;
        case SharePrincipalType.Group:
          target = new ShareGroupPrincipalDTO();
          break;
        // AllUsers uses SharePrincipalDTO itself rather than a user or group class.
        case SharePrincipalType.AllUsers:
          target = new SharePrincipalDTO();
          break;
        default:
          // Reached by values that parse, such as numeric strings, but match none of the three
          // cases.
          throw new ArgumentOutOfRangeException($"Cannot convert {nameof(ISharePrincipalDTO)} with unknown {nameof(SharePrincipalType)}={principalType}");
      }

      //create a new *reader* for this token
      using (var subReader = token.CreateReader())
      {
        // Uses the passed serializer so its settings and any converters apply to nested members; a
        // fresh reader is needed because JToken.Load consumed the original one.
        serializer.Populate(subReader, target);
      }
      return target;
    }

    /// <inheritdoc />
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      serializer.Serialize(writer, value);
    }
  }
}
