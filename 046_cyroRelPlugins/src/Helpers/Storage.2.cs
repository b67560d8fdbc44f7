using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using Newtonsoft.Json;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Helpers
{
    public static class Storage
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Storage));

        private static readonly ConcurrentDictionary<string, XmlSerializer> xmlSerializers = new ConcurrentDictionary<string, XmlSerializer>();

        private static string GetXmlSerializerKey<T>(Type[] extraTypes)
        {
            if (extraTypes == null || extraTypes.Length == 0)
            {
                return typeof(T).FullName;
            }
            return typeof(T).FullName + "|" + string.Join("|", extraTypes.Select(t => t.FullName).OrderBy(s => s));
        }

        public static XmlSerializer GetXmlSerializer<T>(Type[] extraTypes = null)
        {
            return xmlSerializers.GetOrAdd(GetXmlSerializerKey<T>(extraTypes), key => new XmlSerializer(typeof(T), extraTypes));
        }


        public static T Deserialize<T>(string input, Type[] extraTypes = null, Action<XmlSerializer> beforeDeserialize = null)
        {
            using (var sreader = new StringReader(input))
            {
                using (XmlTextReader reader = new XmlTextReader(sreader))
                {
                    reader.XmlResolver = null;
                    var serializer = GetXmlSerializer<T>(extraTypes);
                    if (beforeDeserialize != null)
                    {
                        beforeDeserialize(serializer);
                    }
                    T ret = (T)serializer.Deserialize(reader);
                    return ret;
                }
            }
        }

        public static string Serialize<T>(T input, bool nice = false, Type[] extraTypes = null)
        {
            var stringWriter = new StringWriter();
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            if (nice)
            {
                xmlWriterSettings.Indent = true;
            }
            var writer = XmlWriter.Create(stringWriter, xmlWriterSettings);
            GetXmlSerializer<T>(extraTypes).Serialize(writer, input);
            return stringWriter.ToString();
        }

        public static string SerializeDCS<T>(T input, bool nice = false, Type[] extraTypes = null)
        {
            var encoding = Encoding.UTF8;
            using (MemoryStream stream = new MemoryStream())
            {
                SerializeDCS<T>(input, stream, encoding, nice, extraTypes);
                stream.Flush();
                var buffer = stream.ToArray();
                var contents = encoding.GetString(buffer, 0, buffer.Length);

                return contents;
            }
        }

        public static void SerializeDCS<T>(T input, Stream output, Encoding encoding, bool nice = false, Type[] extraTypes = null)
        {
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            if (nice)
            {
                xmlWriterSettings.Indent = true;
            }
            using (StreamWriter streamWriter = new StreamWriter(output, encoding))
            {
                using (XmlWriter writer = XmlWriter.Create(streamWriter, xmlWriterSettings))
                {
                    new DataContractSerializer(typeof(T), extraTypes).WriteObject(writer, input);
                }
            }
        }


        public static T DeserializeDCS<T>(Stream input, Encoding encoding, Type[] extraTypes = null)
        {
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            using (StreamReader streamReader = new StreamReader(input, encoding))
            {
                using (XmlReader reader = XmlReader.Create(streamReader, xmlReaderSettings))
                {
                    return (T)new DataContractSerializer(typeof(T), extraTypes).ReadObject(reader);
                }
            }
        }

        /// <summary>
        /// Converts a Dictionary into a Byte array; will
        /// include all binary serializable values only.
        /// </summary>
        /// <param name="data">Dictionary of key values</param>
        /// <returns>Binary byte[] array or null</returns>
        public static byte[] ToByteArray(IDictionary<string, object> data)
        {
            if (data == null) return null;

            BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                bf.Serialize(ms, data);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Returns a dictionary from a serialized binary byte stream
        /// </summary>
        /// <param name="data">Byte array to parse into dictionary</param>
        /// <returns>Dictionary or empty dictionary</returns>
        public static Dictionary<string, object> FromByteArrayNotNull(byte[] data)
        {
            return FromByteArray(data) ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// Returns a dictionary from a serialized binary byte stream
        /// </summary>
        /// <param name="data">Byte array to parse into dictionary</param>
        /// <returns>Dictionary or null</returns>
        public static Dictionary<string, object> FromByteArray(byte[] data)
        {
            if (data == null || data.Length < 1) return null;

            var dict = DeserializeBinary<Dictionary<string, object>>(data);

            return dict;
        }

        /// <summary>
        /// Returns a dictionary from a serialized binary byte stream
        /// </summary>
        /// <param name="data">Byte array to parse into dictionary</param>
        /// <returns>Dictionary or empty dictionary</returns>
        public static Dictionary<string, object> FromByteListNotNull(List<byte> data)
        {
            return FromByteList(data) ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// Returns a dictionary from a serialized binary byte stream
        /// </summary>
        /// <param name="data">Byte array to parse into dictionary</param>
        /// <returns>Dictionary or null</returns>
        public static Dictionary<string, object> FromByteList(List<byte> data)
        {
            if (data == null || data.Count < 1) return null;

            var dict = DeserializeBinary<Dictionary<string, object>>(data);

            return dict;
        }

        /// <summary>
        /// Converts a collection of expando objects to a byte array.
        /// Reverse of ExpandoCollectionFromByteArray().
        /// </summary>
        /// <param name="data">A collections of dynamic (or any) objects to be serialized. Object must be serializable</param>
        /// <returns>byte array or exception</returns>
        public static byte[] ExpandoCollectionToByteArray(ObservableCollection<Object> data)
        {
            if (data == null || data.Count == 0)
                return null;

            var procData = new List<IDictionary<string, object>>(data.Count);
            foreach (dynamic item in data)
            {
                IDictionary<string, object> expandoClone = (CaseInsensitiveExpando)item;
                expandoClone = expandoClone.ToDictionary(x => x.Key, x => x.Value, StringComparer.OrdinalIgnoreCase);
                procData.Add(expandoClone);
            }
            var result = SerializeBinary(procData);
            return result;
        }

        /// <summary>
        /// Creates a collection of of CaseInsensitiveExpando objects that contain entries of the Bytearray
        /// Reverse of ExpandoCollectionToByteArray()
        /// <remarks>
        /// 
        /// IMPORTANT: Binary serialized objects are NOT cross-platform compatible and can only be 
        ///            deserialized on the same instance of a .NET COM object.
        ///            
        /// IMPORTANT: Do not use updateable COM dll's in Unify for DotNetCOM objects. Changes
        ///            in the COM dll on recompilation can lead to inconsistent serialization.           
        /// </remarks>
        /// 
        /// </summary>
        /// <param name="data">A serialized dynamic collection byte array</param>
        /// <returns>Collection of CaseInsensiveExpando objects or exception</returns>
        public static ObservableCollection<Object> ExpandoCollectionFromByteArray(byte[] data)
        {
            if (data == null || data.Length < 1)
                return null;

            var expandoList = (List<IDictionary<string, object>>)DeserializeBinary<List<IDictionary<string, object>>>(data);
            var expandoCollection = new ObservableCollection<Object>();
            foreach (var inputExpando in expandoList)
            {
                IDictionary<string, object> outputExpando = new CaseInsensitiveExpando();
                foreach (var item in inputExpando)
                {
                    outputExpando.Add(item);
                }
                expandoCollection.Add(outputExpando);
            }

            return expandoCollection;
        }

        /// <summary>
        /// Serializes a generic type T using binary serialization
        /// </summary>
        /// <typeparam name="T">Type of the object to serialize</typeparam>
        /// <param name="dataObject">Object to serialize - must be serializable</param>
        /// <returns>byte[] array or exception</returns>
        private static byte[] SerializeBinary<T>(T dataObject)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (var ms = new MemoryStream())
            {
                formatter.Serialize(ms, dataObject);
                var outputBytes = ms.ToArray();
                _log.Debug($"Serialized {outputBytes.Length} bytes using ({typeof(BinaryFormatter).Assembly})");
                return outputBytes;
            }
        }

        /// <summary>
        /// Serializes a expando list using Json
        /// </summary>
        /// <param name="procdata"></param>
        /// <returns></returns>
        private static byte[] SerializeJson(List<IDictionary<string, object>> procdata)
        {
            string buffer = JsonConvert.SerializeObject(procdata);
            var encoding = new UTF8Encoding(true);
            var outputBytes = encoding.GetBytes(buffer);
            _log.Debug($"Serialized {outputBytes.Length} bytes using ({typeof(JsonConvert).Assembly})");
            return outputBytes;
        }

        /// <summary>
        /// Deserializes an object using binary deserialization
        /// </summary>
        /// <typeparam name="T">Type of object to serialize into</typeparam>
        /// <param name="dataBytes">Byte array to serialize from</param>
        /// <returns>Instance of the deserialized object</returns>
        private static T DeserializeBinary<T>(byte[] dataBytes)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (var ms = new MemoryStream(dataBytes))
            {
                var result = (T)formatter.Deserialize(ms);
                _log.Debug($"Deserialized {dataBytes.Length} bytes using ({typeof(BinaryFormatter).Assembly})");
                return result;
            }
        }

        /// <summary>
        /// Deserializes an object using binary deserialization
        /// </summary>
        /// <typeparam name="T">Type of object to serialize into</typeparam>
        /// <param name="dataBytes">Byte array to serialize from</param>
        /// <returns>Instance of the deserialized object</returns>
        private static T DeserializeBinary<T>(List<byte> dataBytes)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (var ms = new MemoryStream(dataBytes.ToArray()))
            {
                var result = (T)formatter.Deserialize(ms);
                _log.Debug($"Deserialized {dataBytes.Count} bytes using ({typeof(BinaryFormatter).Assembly})");
                return result;
            }
        }

        /// <summary>
        /// Deserializes a Json bytearray back into a Expando objects
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static List<IDictionary<string, object>> DeserializeJson(byte[] data)
        {
            var buffer = new UTF8Encoding(true, true).GetString(data);
            List<IDictionary<string, object>> result = JsonConvert.DeserializeObject<List<IDictionary<string, object>>>(buffer);
            _log.Debug($"Deserialized {data.Length} bytes using ({typeof(JsonConvert).Assembly})");
            return result;
        }

        public static byte[] SerializeByte<T>(T obj)
        {
            var ser = new DataContractSerializer(typeof(T));
            var stream = new MemoryStream();
            using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
            {
                ser.WriteObject(writer, obj);
            }
            return stream.ToArray();
        }

        public static T DeserializeByte<T>(byte[] data)
        {
            var ser = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream(data))
            using (var reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
            using (var readerNS = new XmlReaderWithNamespaceMigration(reader)) // check ReaderNS for namespace usage which is obsolete
            {
                return (T)ser.ReadObject(readerNS);
            }
        }
    }
}
