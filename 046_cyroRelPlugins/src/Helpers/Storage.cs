/*
 * Converts objects to and from XML strings, data-contract XML, binary-XML byte arrays and
 * BinaryFormatter byte arrays, including dictionaries and collections of CaseInsensitiveExpando.
 * XmlSerializer instances are cached in a shared concurrent dictionary keyed by target type plus
 * extra types, and Serialize and Deserialize reuse them; the DataContractSerializer paths build a
 * new serializer per call. The byte-array readers treat null or empty input as no data and return
 * null, and the NotNull variants substitute an empty dictionary. Binary deserialization hooks
 * assembly resolution for its duration, so payloads naming System.Private.CoreLib bind to the
 * running runtime's core library.
 */
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace cyroRel.Plugins.Helpers
{
    /// <summary>
    /// Storage and serialization related helper methods
    /// </summary>
    public static class Storage
    {
        static readonly ILogger _log = Log.ForContext(typeof(Storage));
        /// <summary>
        /// Shared across threads, and the ConcurrentDictionary lets concurrent callers look up or
        /// add serializers without locking. The XmlSerializer constructor that takes extra types
        /// builds a new serializer on each call, so reusing instances avoids repeating that work.
        /// </summary>
        static readonly ConcurrentDictionary<string, XmlSerializer> xmlSerializers = new ConcurrentDictionary<string, XmlSerializer>();
        /// <summary>
        /// Builds the cache key from T's full name plus the extra types' full names, sorted so that
        /// order does not matter: T = N.Foo with extraTypes [N.B, N.A] gives "N.Foo|N.A|N.B". A
        /// null array and an empty array both give the same key as plain T.
        /// </summary>
        static string GetXmlSerializerKey<T>(Type[] extraTypes)
        {
            if (extraTypes == null || extraTypes.Length == 0)
            {
                return typeof(T).FullName;
            }
            return typeof(T).FullName + "|" + string.Join("|", extraTypes.Select(t => t.FullName).OrderBy(s => s));
        }

        /// <summary>
        /// Gets cached XML Serializer for a specific type
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <returns>XML Serializer</returns>
        public static XmlSerializer GetXmlSerializer<T>(Type[] extraTypes = null)
        {
            var key = GetXmlSerializerKey<T>(extraTypes);
            // GetOrAdd may run the factory more than once under contention, but every caller gets
            // back the single serializer that ends up stored.
            return xmlSerializers.GetOrAdd(key, _ => new XmlSerializer(typeof(T), extraTypes));
        }

        /// <summary>
        /// Deserializes type from a string
        /// </summary>
        /// <typeparam name="T">Type returned</typeparam>
        /// <param name="input">String to deserialize</param>
        /// <param name="extraTypes"></param>
        /// <returns>Type desieralized</returns>
        public static T Deserialize<T>(string input, Type[] extraTypes = null, Action<XmlSerializer> beforeDeserialize = null)
        {
            using (StringReader sr = new StringReader(input))
            using (XmlTextReader reader = new XmlTextReader(sr))
            {
                var serializer = GetXmlSerializer<T>(extraTypes);
                // Runs before reading so the caller can configure the cached serializer, for
                // example by attaching event handlers. Whatever it attaches stays on that shared
                // instance for later calls as well.
                beforeDeserialize?.Invoke(serializer);
                return (T)serializer.Deserialize(reader);
            }
        }


        /// <summary>
        /// Serializes the specified input to a string.
        /// </summary>
        /// <typeparam name="T">Type of object to serialize</typeparam>
        /// <param name="input">Object to serialize</param>
        /// <param name="nice">Whether to beautify the output</param>
        /// <param name="extraTypes"></param>
        /// <returns>String of serialized object</returns>
        public static string Serialize<T>(T input, bool nice = false, Type[] extraTypes = null)
        {
            using (var sw = new StringWriter())
            {
                var settings = new XmlWriterSettings();
                if (nice)
                {
                    settings.Indent = true;
                }
                using (var writer = XmlWriter.Create(sw, settings))
                {
                    GetXmlSerializer<T>(extraTypes).Serialize(writer, input);
                    return sw.ToString();
                }
            }
        }

        public static string SerializeDCS<T>(T input, bool nice = false, Type[] extraTypes = null)
        {
            Encoding encoding = Encoding.UTF8;

            byte[] bytes;
            using (var stream = new MemoryStream())
            {
                // The overload below disposes its StreamWriter, which also closes this
                // MemoryStream; ToArray still returns the written bytes after the stream is
                // closed.
                SerializeDCS(input, stream, encoding, nice, extraTypes);
                stream.Flush();
                bytes = stream.ToArray();
            }
            return encoding.GetString(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Writes input as data-contract XML to output in the given encoding. Disposing the
        /// StreamWriter also closes output, so the caller cannot keep writing to that stream
        /// afterwards.
        /// </summary>
        public static void SerializeDCS<T>(T input, Stream output, Encoding encoding, bool nice = false, Type[] extraTypes = null)
        {
            var settings = new XmlWriterSettings();
            if (nice)
            {
                settings.Indent = true;
            }

            using (var sw = new StreamWriter(output, encoding))
            using (var writer = XmlWriter.Create(sw, settings))
            {
                var serializer = new DataContractSerializer(typeof(T), extraTypes);
                serializer.WriteObject(writer, input);
            }
        }

        /// <summary>
        /// Reads one data-contract object from input. As on the writing side, disposing the
        /// StreamReader closes input.
        /// </summary>
        public static T DeserializeDCS<T>(Stream input, Encoding encoding, Type[] extraTypes = null)
        {
            var settings = new XmlReaderSettings();

            using (var sr = new StreamReader(input, encoding))
            using (var reader = XmlReader.Create(sr, settings))
            {
                var serializer = new DataContractSerializer(typeof(T), extraTypes);
                return (T)serializer.ReadObject(reader);
            }
        }

        /// <summary>
        /// Serializes the specified dictionary to array of serialized bytes
        /// </summary>
        /// <param name="data">Dictionary to serialize</param>
        /// <returns>Byte array representing the serialized data dictionary</returns>
        public static byte[] ToByteArray(Dictionary<string, object> data)
        {
            // Null maps to null rather than to an empty array, and FromByteArray turns null back
            // into null.
            if (data == null)
            {
                return null;
            }

            var formatter = new BinaryFormatter();

            using (var ms = new MemoryStream())
            {
                formatter.Serialize(ms, data);

                return ms.ToArray();
            }
        }

        /// <summary>
        /// Creates a Dictionary from an array of serialized bytes
        /// </summary>
        /// <param name="data">Array of serialized bytes</param>
        /// <returns>Deserialized dictionary with key-value tuples that were represented in the array of bytes</returns>
        public static Dictionary<string, object> FromByteArrayNotNull(byte[] data)
        {
            // Gives callers an empty dictionary instead of null when the bytes are null or empty.
            return FromByteArray(data) ?? new Dictionary<string, object>();
        }
        public static Dictionary<string, object> FromByteArray(byte[] data)
        {
            if (data == null || data.Length < 1)
            {
                return null;
            }

            return DeserializeBinary<Dictionary<string, object>>(data);
        }
        public static Dictionary<string, object> FromByteListNotNull(List<byte> data)
        {
            return FromByteList(data) ?? new Dictionary<string, object>();
        }
        public static Dictionary<string, object> FromByteList(List<byte> data)
        {
            return FromByteArray(data?.ToArray());
        }

        /// <summary>
        /// Only CaseInsensitiveExpando items can be stored, because the dynamic conversion fails
        /// for anything else. Each item is copied into a plain Dictionary with an OrdinalIgnoreCase
        /// comparer, so two keys that differ only by case make ToDictionary throw. A null or empty
        /// collection gives null.
        /// </summary>
        public static byte[] ExpandoCollectionToByteArray(ObservableCollection<object> data)
        {
            if (data == null || data.Count == 0)
            {
                return null;
            }
            List<IDictionary<string, object>> dictionaries = new List<IDictionary<string, object>>(data.Count);
            foreach (dynamic item in data)
            {
                IDictionary<string, object> dict = (CaseInsensitiveExpando)item;
                dict = dict.ToDictionary(x => x.Key, x => x.Value, StringComparer.OrdinalIgnoreCase);
                dictionaries.Add(dict);
            }
            return SerializeBinary(dictionaries);
        }

        public static ObservableCollection<object> ExpandoCollectionFromByteArray(byte[] data)
        {
            if (data == null || data.Length < 1)
            {
                return null;
            }

            // Rebuilds each stored dictionary as a new CaseInsensitiveExpando, adding its pairs
            // one at a time in the order they were stored.
            List<IDictionary<string, object>> dictionaries = DeserializeBinary<List<IDictionary<string, object>>>(data);
            ObservableCollection<object> result = new ObservableCollection<object>();
            foreach (var dict in dictionaries)
            {
                IDictionary<string, object> expando = new CaseInsensitiveExpando();
                foreach (var item in dict)
                {
                    expando.Add(item);
                }
                result.Add(expando);
            }
            return result;
        }
        

        /// <summary>
        /// Shared BinaryFormatter path for the expando collection; it logs the byte count and the
        /// formatter's assembly at debug level.
        /// </summary>
        private static byte[] SerializeBinary<T>(T dataObject)
        {
            if (dataObject == null)
            {
                return null;
            }

            var formatter = new BinaryFormatter();

            using (var ms = new MemoryStream())
            {
                formatter.Serialize(ms, dataObject);
                var res = ms.ToArray();
                _log.Debug("Serialized {Length} bytes using ({Type})", res.Length, typeof(BinaryFormatter).Assembly);
                return res;
            }
        }

        private static byte[] SerializeJson(List<IDictionary<string, object>> procdata)
        {
            byte[] res;
            var t = JsonConvert.SerializeObject(procdata);
            res = new UTF8Encoding(true).GetBytes(t);
            _log.Debug("Serialized {Length} bytes using ({Type})", res.Length, typeof(JsonConvert).Assembly);
            return res;
        }

        /// <summary>
        /// The resolve handler is attached only for this call and is removed in finally, even when
        /// deserialization or the cast to T throws. Because the handler is process-wide, assembly
        /// loads on other threads during that window also pass through it.
        /// </summary>
        private static T DeserializeBinary<T>(byte[] dataBytes)
        {
            var bytes = dataBytes;
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += HandleAssemblyResolve;

                var formatter = new BinaryFormatter();

                using (var ms = new MemoryStream(bytes))
                {
                    var res = (T)formatter.Deserialize(ms);
                    _log.Debug("Deserialized {Length} bytes using ({Type})", dataBytes.Length, typeof(BinaryFormatter).Assembly);
                    return res;
                }
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= HandleAssemblyResolve;
            }
        }

        private static List<IDictionary<string, object>> DeserializeJson(byte[] data)
        {
            var asm = typeof(JsonConvert).Assembly;
            var result = JsonConvert.DeserializeObject<List<IDictionary<string, object>>>(new UTF8Encoding(true, true).GetString(data));
            _log.Debug("Deserialized {Length} bytes using ({Type})", data.Length, typeof(JsonConvert).Assembly);
            return result;
        }

        /// <summary>
        /// Answers only requests whose name starts with System.Private.CoreLib, returning the
        /// assembly that defines List&lt;string&gt; in the running runtime. Returning null leaves
        /// every other request to normal resolution.
        /// </summary>
        private static Assembly HandleAssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.StartsWith("System.Private.CoreLib"))
            {
                return typeof(List<string>).Assembly;
            }
            return null;
        }



        /// <summary>
        /// Writes data-contract binary XML. The writer is disposed before ToArray, so all buffered
        /// output is in the stream. Null input gives null.
        /// </summary>
        public static byte[] SerializeByte<T>(T obj)
        {
            if (obj == null)
            {
                return null;
            }
            var serializer = new DataContractSerializer(typeof(T));
            var ms = new MemoryStream();
            using (var w = XmlDictionaryWriter.CreateBinaryWriter(ms))
            {
                serializer.WriteObject(w, obj);
            }
            return ms.ToArray();
        }

        public static T DeserializeByte<T>(byte[] data)
        {
            if (data == null)
            {
                return default(T);
            }
            var serializer = new DataContractSerializer(typeof(T));
            using (var ms = new MemoryStream(data))
            using (var r = XmlDictionaryReader.CreateBinaryReader(ms, XmlDictionaryReaderQuotas.Max))
            using (var migratingReader = new XmlReaderWithNamespaceMigration(r))
            {
                return (T)serializer.ReadObject(migratingReader);
            }
        }
    }
}
