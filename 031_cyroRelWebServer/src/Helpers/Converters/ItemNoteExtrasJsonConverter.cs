/*
 * Reads and writes note extras whose concrete class is picked from a "$type" property. ReadJson
 * buffers the token, maps "$type" case-insensitively to an ItemNoteType, creates the matching
 * class and fills it through the serializer. A missing or unknown type falls back to
 * ItemNoteExtrasDefault instead of failing. WriteJson writes extras that have no data or no shapes
 * as JSON null.
 */
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace cyroRel.Web.Server.Helpers.Converters
{
  /// <summary>
  /// Custom converter for <see cref="IItemNoteExtras"/>.
  /// </summary>
  public class ItemNoteExtrasJsonConverter : JsonConverter
  {
    /// <inheritdoc />
    public override bool CanConvert(Type objectType)
    {
      if (objectType == typeof(IItemNoteExtras))
      {
        return true;
      }

      // Also claims concrete implementations, so properties typed as ItemNoteExtrasPdfHighlight or
      // ItemNoteExtrasDefault go through this converter too.
      if (typeof(IItemNoteExtras).IsAssignableFrom(objectType))
      {
        return true;
      }

      return false;
    }

    /// <inheritdoc />
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      if (reader.TokenType == JsonToken.Null)
      {
        return null;
      }

      var token = JToken.Load(reader);

      var nodeTypeStr = token.SelectToken("$type")?.Value<string>();

      // Parsing ignores case, so "PDF_HIGHLIGHT" still selects pdf_highlight; a null or
      // unrecognised string leaves parsed false.
      var parsed = Enum.TryParse<ItemNoteType>(nodeTypeStr, true, out var nodeType);
      if (!parsed)
      {
        nodeType = ItemNoteType.none;
      }

      IItemNoteExtras target;
      switch (nodeType)
      {
        case ItemNoteType.pdf_highlight:
          target = new ItemNoteExtrasPdfHighlight();
          break;
        default:
          target = new ItemNoteExtrasDefault();
          break;
      }

      // JToken.Load has already consumed the original reader, so population reads from a fresh
      // reader over the buffered token.
      using (var subReader = token.CreateReader())
      {
        serializer.Populate(subReader, target);
      }

      return target;
    }

    /// <inheritdoc />
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      if (value is ItemNoteExtrasDefault itemNoteExtrasDefault && (itemNoteExtrasDefault.Data == null || itemNoteExtrasDefault.Data.Count < 1))
      {
        writer.WriteNull();
          return;
      }

      if (value is ItemNoteExtrasPdfHighlight itemNoteExtrasPdfHighlight && (itemNoteExtrasPdfHighlight.Shapes == null || itemNoteExtrasPdfHighlight.Shapes.Count < 1))
      {
        writer.WriteNull();
        return;
      }

      // Serializes with JsonConvert's default settings, not with the serializer passed in.
      var rawSerialized = JsonConvert.SerializeObject(value);
        
      writer.WriteRawValue(rawSerialized);
    }
  }
}
