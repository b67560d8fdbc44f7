using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Web;
using System.Xml.Serialization;
using log4net;

namespace BriveVan.ContentServer.ILM
{
	/// <summary>XML (de)serialisation of WebDAV bodies and header reading.</summary>
	public static class WebDavSerialization
	{
		public static T GetHeader<T>(HttpRequest request, string name, T defaultValue)
		{
			return GetHeader(request.Headers, name, defaultValue);
		}

		public static string GetHeader(HttpRequest request, string name, string defaultValue)
		{
			return GetHeader<string>(request.Headers, name, defaultValue);
		}

		public static string GetHeader(NameValueCollection headers, string name, string defaultValue)
		{
			return GetHeader<string>(headers, name, defaultValue);
		}

		public static T GetHeader<T>(NameValueCollection headers, string name, T defaultValue)
		{
			string value = headers?[name];
			if (string.IsNullOrEmpty(value)) return defaultValue;
			if (typeof(T) == typeof(int) && string.Equals(value, "infinity", StringComparison.OrdinalIgnoreCase))
				return (T)(object)int.MaxValue;
			return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
		}

		/// <summary>The request body as T; an empty body gives null.</summary>
		public static T ReadObject<T>(HttpRequest request, ILog log) where T : class
		{
			if (request.InputStream == null || request.ContentLength == 0) return null;
			try
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(request.InputStream);
			}
			catch (InvalidOperationException ex)
			{
				log?.Error("The WebDAV request body is not a valid " + typeof(T).Name, ex);
				throw new HttpException(400, "The request body is not a valid " + typeof(T).Name + ": " + ex.Message);
			}
		}

		public static MemoryStream SerializeObject(object value)
		{
			var ms = new MemoryStream();
			SerializeObject(value, ms);
			return ms;
		}

		public static void SerializeObject<T>(T value, Stream output)
		{
			SerializeObject((object)value, output);
		}

		public static void SerializeObject(object value, Stream output)
		{
			var ns = new XmlSerializerNamespaces();
			ns.Add("D", "DAV:");
			new XmlSerializer(value.GetType()).Serialize(new StreamWriter(output, new UTF8Encoding(false)) { AutoFlush = true }, value, ns);
		}

		public static byte[] StringAsUtf8(string text) => Encoding.UTF8.GetBytes(text ?? string.Empty);
	}
}
