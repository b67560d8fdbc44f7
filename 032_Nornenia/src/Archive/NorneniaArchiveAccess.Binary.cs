// Added for the build (issue 14): the names 062 (Nornenia.Archive, Web/ChunkingCookie.cs) uses for
// the binary DataContract form of a value; they point at the readable twins Serialize/Deserialize
// in src/Archive/NorneniaArchiveAccess.cs.
namespace Nornenia.Archive
{
    public abstract partial class NorneniaArchiveAccess
    {
        public static byte[] ObjectToByteArray<T>(T value) => Serialize(value);

        public static T ByteArrayToObject<T>(byte[] data) => Deserialize<T>(data);
    }
}
