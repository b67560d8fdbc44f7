namespace Nornenia.Archive
{
    public abstract partial class NorneniaArchiveAccess
    {
        /// <summary>Binary DataContract form (Serialize) of a value, with the registered known types.</summary>
        public static byte[] SerializeToBinary<T>(T value) => Serialize(value);

        public static T DeserializeFromBinary<T>(byte[] data) => Deserialize<T>(data);

        public static byte[] ObjectToByteArray<T>(T value) => Serialize(value);

        public static T ByteArrayToObject<T>(byte[] data) => Deserialize<T>(data);
    }
}
