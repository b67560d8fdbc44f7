/*
 * Reads share principals from JSON, picking the concrete DTO for each entry from its "$type"
 * value. A single object yields one DTO and an array yields a List of them. Writing passes the
 * value straight back to the serializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace cyroRel.Web.Domain.Helpers.Converters;

public class SharePrincipalJsonConverter : JsonConverter
{
    /// <inheritdoc />
    public override bool CanConvert(Type objectType)
    {
        // Matches only the exact interface type, not the concrete DTO classes.
        if (objectType == typeof(ISharePrincipalDTO)) return true;

        return false;
    }

    /// <inheritdoc />
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        ArgumentNullException.ThrowIfNull(reader);
        ArgumentNullException.ThrowIfNull(serializer);

        if (reader.TokenType == JsonToken.Null) return null;

        var token = JToken.Load(reader);

        // An array always becomes a List<ISharePrincipalDTO>, converting each element the same way
        // as a single object.
        if (token is JArray jArray)
        {
            var outputList = new List<ISharePrincipalDTO>();
            foreach (var item in jArray)
            {
                outputList.Add(parseTokenToDto(item, serializer));
            }
            return outputList;
        }

        return parseTokenToDto(token, serializer);
    }

    private ISharePrincipalDTO parseTokenToDto(JToken token, JsonSerializer serializer)
    {
        // A missing "$type" property reads as null, which fails the parse below.
        var type = (string)token.SelectToken("$type");

        // The parse ignores case, so "user" and "User" both match. Enum.TryParse also accepts
        // numeric strings, which can give a value outside the switch cases.
        if (!Enum.TryParse(type, true, out SharePrincipalType shareType))
        {
            throw new ArgumentOutOfRangeException($"Cannot convert ISharePrincipalDTO with unknown SharePrincipalType={type}");
        }

        ISharePrincipalDTO output;

        switch (shareType)
        {
            case SharePrincipalType.User:
                output = new ShareUserPrincipalDTO();
                break;
            case SharePrincipalType.Group:
                output = new ShareGroupPrincipalDTO();
                break;
            case SharePrincipalType.Share:
                output = new SharePrincipalDTO();
                break;
            default:
                // Reached by parsed values that are not User, Group or Share, such as a number
                // that matches no member.
                throw new ArgumentOutOfRangeException($"Cannot convert ISharePrincipalDTO with unknown SharePrincipalType={shareType}");
        }
        
        // Head this warning https://docs.microsoft.com/en-us/dotnet/standard/serialization/system-text-json-migrate-from-newtonsoft-how-to?pivots=dotnet-6-0#serialize
        // JToken.CreateReader is needed here because of the error:
        // 'newReader.SupportMultipleContent'.
        // '{' is an invalid start of a property name. Expected a '"'.
        using (var toks = token.CreateReader())
            serializer.Populate(toks, output);        

        return output;
    }

    /// <inheritdoc />
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        ArgumentNullException.ThrowIfNull(writer);
        ArgumentNullException.ThrowIfNull(serializer);

        // The value is serialized with its runtime type, so the output has whatever shape the
        // concrete DTO gives it.
        serializer.Serialize(writer, value);
    }
}
