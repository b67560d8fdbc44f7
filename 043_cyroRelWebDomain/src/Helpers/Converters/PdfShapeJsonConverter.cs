/*
 * Reads PDF shapes whose concrete class comes from the "$type" property, for a single token or an
 * array. An array becomes a List<IPdfShape> with each element resolved one by one. Only the
 * Rectangle type can be read, and any other type stops deserialization with an exception. On
 * writing, an empty List<IPdfShape> becomes JSON null.
 */
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json.Linq;
using System;

namespace cyroRel.Web.Domain.Helpers.Converters;

public class PdfShapeJsonConverter : Newtonsoft.Json.JsonConverter {
    public override bool CanConvert(Type objectType) {
        return objectType == typeof(IPdfShape);
    }

    public override object? ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object? existingValue, Newtonsoft.Json.JsonSerializer serializer) {
        ArgumentNullException.ThrowIfNull(reader);
        ArgumentNullException.ThrowIfNull(serializer);

        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) return null;
        var jo = JToken.Load(reader);
        // For an array, one bad element throws and no list is returned.
        if (jo is not JArray arr) {
            return parseTokenToDto(jo, serializer);
        } else {
            var resultArr = new List<IPdfShape>();
            foreach (var item in arr) {
                resultArr.Add(parseTokenToDto(item, serializer));
            }
            return resultArr;
        }
    }

    private IPdfShape parseTokenToDto(JToken token, Newtonsoft.Json.JsonSerializer serializer) {
        var typeString = token.SelectToken("$type")?.Value<string>();
        // The match ignores case. A missing or unparseable "$type" becomes Unknown, which then
        // reaches the throwing branch.
        if (!Enum.TryParse<PdfShapeType>(typeString, true, out var type)) type = PdfShapeType.Unknown;
        IPdfShape dto;
        // Rectangle is the only type that gets an instance. Every other value, Unknown included,
        // throws ArgumentOutOfRangeException.
        if (type == PdfShapeType.Rectangle) dto = new PdfShapeRectangle();
        else throw new ArgumentOutOfRangeException($"Cannot convert ILookupValueDTO with unknown LookupType={type}");

        using (var jReader = token.CreateReader()) {
            serializer.Populate(jReader, dto);
        }
        return dto;
    }

    public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object? value, Newtonsoft.Json.JsonSerializer serializer) {
        ArgumentNullException.ThrowIfNull(writer);
        ArgumentNullException.ThrowIfNull(serializer);

        // Only an empty List<IPdfShape> is turned into null. A single empty shape or another
        // collection type is written as it is.
        if (value is List<IPdfShape> dtos && dtos.ToArray().Length < 1) {
            serializer.Serialize(writer, null);
        } else {
            serializer.Serialize(writer, value);
        }
    }

}
