/*
 * Deserializes principals from one object or an array, picking UserPrincipalDTO or
 * GroupPrincipalDTO from each element's "$type" value and filling it through the serializer; an
 * array yields a List<IPrincipalDTO>. Unlike the note-extras converter there is no fallback type,
 * so a missing or unknown "$type" throws. Writing is plain serialization with no null
 * substitution.
 */
using System;
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace cyroRel.Web.Server.Helpers.Converters
{
  /// <summary>
  /// Custom converter for <see cref="IPrincipalDTO"/>.
  /// </summary>
  public class PrincipalJsonConverter : JsonConverter
  {
    /// <inheritdoc />
    public override bool CanConvert(Type objectType)
    {
      return objectType == typeof(IPrincipalDTO);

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

      // load JObject from stream or handle IEnumerable<IPrincipalDTO>
      if (token is not JArray jArray)
      {
        return parseTokenToDto(token, serializer);
      }

      var res = new List<IPrincipalDTO>();
      foreach (var principalToken in jArray)
      {
        res.Add(parseTokenToDto(principalToken, serializer));
      }
      
      return res;
    }

    private IPrincipalDTO parseTokenToDto(JToken token, JsonSerializer serializer)
    {
      var principalTypeStr = token.SelectToken("$type")?.Value<string>();
      // Matching ignores case, so "user" selects User. A missing "$type" gives null, which fails
      // here and throws with the raw string in the message.
      var parsed = Enum.TryParse<Domain.DTO.PrincipalType>(principalTypeStr, true, out var principalType);
      if (!parsed)
      {
        throw new ArgumentOutOfRangeException($"Cannot convert {nameof(IPrincipalDTO)} with unknown {nameof(Domain.DTO.PrincipalType)}={principalTypeStr}");
      }

      IPrincipalDTO target;
      switch (principalType)
      {
        case Domain.DTO.PrincipalType.User:
          target = new UserPrincipalDTO();
          break;
        case Domain.DTO.PrincipalType.Group:
          target = new GroupPrincipalDTO();
          break;
        // Reached by enum values that parse but have no class here, such as a numeric string
        // outside User and Group.
        default:
          throw new ArgumentOutOfRangeException($"Cannot convert {nameof(IPrincipalDTO)} with unknown {nameof(Domain.DTO.PrincipalType)}={principalType}");
      }

      //create a new *reader* for this token
      using (var subReader = token.CreateReader())
      {
        // Reads from a new reader over the buffered token, since JToken.Load already consumed the
        // original one.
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
