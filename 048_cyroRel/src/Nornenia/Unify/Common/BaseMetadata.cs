using System.Runtime.Serialization;
using System.Xml;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Base of the metadata files the shell and the Office add-ins keep next to a document or folder:
    /// ItemUri plus the (de)serialization helpers. Files and bytes are written with the
    /// DataContractSerializer (it honours [Serializable]/[NonSerialized]/[OptionalField]).
    /// </summary>
    [Serializable]
    public class BaseMetadata
    {
        private string _itemUri;

        public string ItemUri { get => _itemUri; set => _itemUri = value; }

        /// <summary>Name of the server environment the metadata was written under (049 compares it with the current one).</summary>
        public string EnvironmentName { get; set; }

        /// <summary>Items loaded for metadata (050/052 Document/Element), shared by every instance and keyed by ItemUri; entries live 15 minutes.</summary>
        protected static System.Runtime.Caching.ObjectCache cache = System.Runtime.Caching.MemoryCache.Default;

        /// <summary>Caches an item under this metadata's ItemUri; a null item or an empty ItemUri caches nothing.</summary>
        protected void addCache(object item)
        {
            if (item != null && !string.IsNullOrEmpty(ItemUri))
                cache.Set(ItemUri, item, DateTimeOffset.Now.AddMinutes(15));
        }

        /// <summary>Drops cached state so the next read reloads it: the base removes the item cached under ItemUri (050/052 subclasses override it).</summary>
        public virtual void refresh()
        {
            if (!string.IsNullOrEmpty(ItemUri))
                cache.Remove(ItemUri);
        }

        public static void SerializeObject<T>(T value, string fileName)
        {
            var directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
            using var stream = File.Create(fileName);
            FileSerializer(typeof(T)).WriteObject(stream, value);
        }

        /// <summary>Reads a file written by SerializeObject; a missing file gives default.</summary>
        public static T DeSerializeObject<T>(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return default;
            using var stream = File.OpenRead(fileName);
            return (T)FileSerializer(typeof(T)).ReadObject(stream);
        }

        /// <summary>
        /// The files share one root element, so a file the sync writes with its metadata type reads into the
        /// metadata type of an add-in (the members of the base come first; those of another subclass are skipped).
        /// </summary>
        private static DataContractSerializer FileSerializer(Type type) => new(type, "Metadata", "http://schemas.datacontract.org/2004/07/Nornenia.Unify.Common");

        public static byte[] SerializeByte<T>(T value)
        {
            if (value == null) return null;
            using var stream = new MemoryStream();
            using (var writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
            {
                new DataContractSerializer(typeof(T)).WriteObject(writer, value);
            }
            return stream.ToArray();
        }

        /// <summary>Reads bytes written by SerializeByte; null or empty gives default.</summary>
        public static T DeserializeByte<T>(byte[] data)
        {
            if (data == null || data.Length == 0) return default;
            using var reader = XmlDictionaryReader.CreateBinaryReader(data, XmlDictionaryReaderQuotas.Max);
            return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
        }
    }
}
