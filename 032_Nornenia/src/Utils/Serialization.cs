/*
 * Converts objects to and from JSON with DataContractJsonSerializer and to and from XML with
 * XmlSerializer, over strings, byte arrays and files. The XML read and write methods share one
 * cached serializer per type. That serializer is built on first use with a fixed set of extra
 * primitive and array types and is kept in a thread-safe dictionary keyed by full type name.
 * GetXmlSerializer keeps a separate cache for serializers built with caller-supplied extra types.
 * The file helpers go through the byte-array methods. Null or empty input returns null, an empty
 * string or default, or does nothing, before any serializer is used.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml.Serialization;

namespace Nornenia.Utils
{

    public class Serialization
    {

        /// <summary>
        /// The key combines the type name with the sorted extra type names, so the same extra types
        /// passed in any order share one serializer.
        /// </summary>
        static readonly ConcurrentDictionary<string, XmlSerializer> xmlSerializersExtra =
            new ConcurrentDictionary<string, XmlSerializer>();

        // key is full type name only
        static readonly ConcurrentDictionary<string, XmlSerializer> xmlSerializers =
            new ConcurrentDictionary<string, XmlSerializer>();


        private static XmlSerializer GetXmlSerializerDefault<T>()
        {
            // Under contention GetOrAdd may run the factory more than once, but only one
            // serializer is stored and returned.
            return xmlSerializers.GetOrAdd(typeof(T).FullName,
                key => new XmlSerializer(typeof(T), XmlSerializerExtraTypes()));
        }

        private static string GetXmlSerializerKey<T>(Type[] extraTypes)
        {
            if(extraTypes == null || extraTypes.Length == 0)
            {
                return typeof(T).FullName;
            }
            else
            {
                // For T named N.Foo with extras N.B and N.A, the key is "N.Foo#N.A#N.B".
                return typeof(T).FullName
                    + "#" + string.Join("#", extraTypes.Select(t => t.FullName).OrderBy(s => s));
            }
        }

        public static XmlSerializer GetXmlSerializer<T>(Type[] extraTypes)
        {
            // The factory captures extraTypes, so the serializer is built with the caller's array
            // exactly as passed, including null.
            return xmlSerializersExtra.GetOrAdd(
                GetXmlSerializerKey<T>(extraTypes),
                key => new XmlSerializer(typeof(T), extraTypes));
        }


        public static string ToJSON<T>(T obj) where T:class
        {
            if (obj == null)
                return "";
            // Unlike the XML serializers, a new JSON serializer is created on every call.
            DataContractJsonSerializer cereal = new DataContractJsonSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream())
            {
                cereal.WriteObject(ms, obj);
                // Decoded with Encoding.UTF8; FromJSON encodes with the same encoding.
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static T FromJSON<T>(string data)
            where T : class
        {
            if(string.IsNullOrEmpty(data))
                return default(T);
            DataContractJsonSerializer cereal = new DataContractJsonSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(data)))
            {
                // The "as" cast returns null when the deserialized object is not a T.
                return cereal.ReadObject(ms) as T;
            }
        }

        private static Type[] XmlSerializerExtraTypes()
        {
            return new List<Type>()
                { typeof(DateTime[]), typeof(string[]), typeof(long[]), typeof(int[]), typeof(decimal[]),
                typeof(DateTime), typeof(string), typeof(long), typeof(int), typeof(decimal)
            }.ToArray();
        }

        public static T ReadXmlData<T>(byte[] data)
            where T : class
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            XmlSerializer _serializer = GetXmlSerializerDefault<T>();

            // The stream wraps the caller's array without copying it, and is opened read-only.
            using (MemoryStream stream = new MemoryStream(data, false))
            {
                return _serializer.Deserialize(stream) as T;
            }
        }

        public static byte[] WriteXmlData<T>(T data) where T : class
        {
            if (data == null)
                return null;

            XmlSerializer _serializer = GetXmlSerializerDefault<T>();

            using (MemoryStream ms = new MemoryStream())
            {
                _serializer.Serialize(ms, data);
                return ms.ToArray();
            }

        }

        public static T ReadXmlDataFromFile<T>(string filePath)
            where T : class
        {
            if(string.IsNullOrEmpty(filePath))
            {
                return null;
            }

            // A missing file returns null, the same result as an empty file, rather than throwing.
            if(!File.Exists(filePath))
            {
                return null;
            }

            //read from file
            return ReadXmlData<T>(File.ReadAllBytes(filePath));
        }


        public static void WriteXmlDataToFile<T>(string fullPath, T data)
            where T : class
        {
            if (data == null)
                return;
            // A bare file name has no directory part, so nothing is created and the path is
            // resolved against the current directory.
            string dir = Path.GetDirectoryName(fullPath);
            if(!string.IsNullOrEmpty(dir))
            {
                if(!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            var xmlData = WriteXmlData<T>(data);
            File.WriteAllBytes(fullPath, xmlData);
        }


        public static string WriteXmlDataString<T>(T data) where T : class
        {
            if (data == null)
                return null;

            XmlSerializer _serializer = GetXmlSerializerDefault<T>();
            using (MemoryStream ms = new MemoryStream())
            {
                _serializer.Serialize(ms, data);
                // This uses the same cached serializer as WriteXmlData, so the result is those
                // bytes decoded as UTF-8.
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

    } // end Serialization

}
