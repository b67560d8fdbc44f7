/*
 * Converts search text to and from JSON in two shapes. A JSON string becomes a simple
 * SearchTextDTO, and a JSON object fills the Words, Phrase, AnyWords and NonWords fields. When
 * writing, an empty search becomes null, a search with none of the four advanced fields becomes
 * its plain string form, and anything else becomes an object with all four fields. It relies on
 * the IsEmpty and IsAdvanced extensions to choose the shape.
 */
using System;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace cyroRel.Web.Domain.Helpers.Converters;

public class SearchTextJsonConverter : JsonConverter
{
    /// <inheritdoc />
    public override bool CanConvert(Type objectType)
    {
        if (objectType == typeof(ISearchText)) return true;
        // Accepts the interface itself and every type assignable to it, such as SearchTextDTO.
        if (typeof(ISearchText).IsAssignableFrom(objectType)) return true;

        return false;
    }

    /// <inheritdoc />
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        ArgumentNullException.ThrowIfNull(reader);
        ArgumentNullException.ThrowIfNull(serializer);

        // A JSON null reads back as a null object.
        if (reader.TokenType == JsonToken.Null) return null;

        var token = JToken.Load(reader);

        // A bare string such as "report 2020" becomes a SearchTextDTO built from that string.
        if (token.Type == JTokenType.String)
            return new SearchTextDTO((string)token);

        // Any non-string token is populated onto a fresh SearchTextDTO, so the result is always
        // that concrete type whatever the declared type was.
        ISearchText output = new SearchTextDTO();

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

        if (value is SearchTextDTO searchText)
        {
            // The checks run in this order so a search with no content writes null before the
            // simple-versus-advanced choice is made.
            if (searchText.IsEmpty())
            {
                writer.WriteNull();
            }            
            else if (!searchText.IsAdvanced())
            {
                // This branch is reached only when the search has no advanced fields, so it writes
                // the single string form.
                writer.WriteValue(searchText.ToString());
            }
            else
            {
                // The four fields are always written, even when some are null, so the object shape
                // is fixed.
                writer.WriteStartObject();
                writer.WritePropertyName(nameof(SearchTextDTO.Words));
                writer.WriteValue(searchText.Words);
                writer.WritePropertyName(nameof(SearchTextDTO.Phrase));
                writer.WriteValue(searchText.Phrase);
                writer.WritePropertyName(nameof(SearchTextDTO.AnyWords));
                writer.WriteValue(searchText.AnyWords);
                writer.WritePropertyName(nameof(SearchTextDTO.NonWords));
                writer.WriteValue(searchText.NonWords);
                writer.WriteEndObject();
            }
            return;
        }            
    }
}
