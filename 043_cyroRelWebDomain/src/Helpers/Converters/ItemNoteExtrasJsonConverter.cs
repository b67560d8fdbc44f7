/*
 * Converts JSON to and from item note extras, picking the concrete class from the "$type"
 * property. ReadJson loads the whole token, matches "$type" to an ItemNoteType and fills an
 * ItemNoteExtrasPdfHighlight or an ItemNoteExtrasDictionary. WriteJson writes null for extras that
 * hold no data.
 */
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json.Linq;

namespace cyroRel.Web.Domain.Helpers.Converters;

public class ItemNoteExtrasJsonConverter : Newtonsoft.Json.JsonConverter {
    public override bool CanConvert(Type objectType) {
        if (objectType == typeof(IItemNoteExtras)) return true;
        // The converter is also offered concrete implementing types, not only the interface.
        if (typeof(IItemNoteExtras).IsAssignableFrom(objectType)) return true;
        return false;
    }

    public override object? ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object? existingValue, Newtonsoft.Json.JsonSerializer serializer) {
        ArgumentNullException.ThrowIfNull(reader);
        ArgumentNullException.ThrowIfNull(serializer);

        // A JSON null gives a null result, so no object is created.
        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) return null;
        var jo = JToken.Load(reader);
        var typeString = jo.SelectToken("$type")?.Value<string>();
        // The match ignores case, so "pdfhighlight" also works. A missing or unknown "$type"
        // becomes Default, which reads as a dictionary.
        if (!Enum.TryParse<ItemNoteType>(typeString, true, out var type)) type = ItemNoteType.Default;

        IItemNoteExtras result;
        if (type == ItemNoteType.PdfHighlight) result = new ItemNoteExtrasPdfHighlight();
        else result = new ItemNoteExtrasDictionary();

        using (var jReader = jo.CreateReader()) {
            serializer.Populate(jReader, result);
        }
        return result;
    }

    public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object? value, Newtonsoft.Json.JsonSerializer serializer) {
        ArgumentNullException.ThrowIfNull(writer);
        ArgumentNullException.ThrowIfNull(serializer);

        // An empty dictionary or highlight with no shapes is written as null, not as an empty
        // object.
        if (value is ItemNoteExtrasDictionary dict && (dict.Data == null || dict.Data.Count < 1)) {
            writer.WriteNull();
            return;
        } else if (value is ItemNoteExtrasPdfHighlight pdf && (pdf.Shapes == null || pdf.Shapes.Count < 1)) {
            writer.WriteNull();
            return;
        }

        // This serializes with JsonConvert's global defaults, not the passed serializer's
        // settings, and writes the text as a raw value.
        var json = Newtonsoft.Json.JsonConvert.SerializeObject(value);
        writer.WriteRawValue(json);
    }

}
