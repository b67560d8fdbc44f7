/*
 * Turns a protobuf-net contract object into a Base64 token and back. Null in gives null out, and a
 * null or empty token gives default.
 */
using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    public static class CursorSerializer
    {
        public static string? SerializeToBase64<T>(T value)
        {
            if (value == null)
            {
                return null;
            }
            using var stream = new MemoryStream();
            Serializer.Serialize(stream, value);
            // Encodes only the bytes written, since GetBuffer can be longer than the data.
            return Convert.ToBase64String(stream.GetBuffer().AsSpan(0, (int)stream.Position));
        }

        public static T? DeserializeFromBase64<T>(string? base64)
        {
            if (string.IsNullOrEmpty(base64))
            {
                return default;
            }

            using var stream = new MemoryStream(Convert.FromBase64String(base64));
            return Serializer.Deserialize<T>(stream);
        }
    }
}
