using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace cyroRel.Web.Server.Helpers
{
    /// <summary>
    /// Turns JSON objects at every nesting level into Dictionary&lt;string, object&gt; and arrays
    /// into List&lt;object&gt;, so the result holds plain collections, not JObject or JArray.
    /// </summary>
    internal sealed class MyConverter : CustomCreationConverter<IDictionary<string, object>>
    {
        public override IDictionary<string, object> Create(Type objectType)
        {
            return new Dictionary<string, object>();
        }

        public override bool CanConvert(Type objectType)
        {
            // in addition to handling IDictionary<string, object>
            // we want to handle the deserialization of dict value
            // which is of type object
            return objectType == typeof(object) || base.CanConvert(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null token goes to the base class too, and StartObject becomes a fresh dictionary
            // filled from the object.
            if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.Null)
                return base.ReadJson(reader, objectType, existingValue, serializer);
            // if the next token is not an object
            // then fall back on standard deserializer (strings, numbers etc.)
            else if (reader.TokenType == JsonToken.StartArray)
                return serializer.Deserialize(reader, typeof(List<object>));
            // Scalars such as strings, numbers and booleans come back as whatever the serializer
            // produces for them.
            return serializer.Deserialize(reader);
        }
    }
}
