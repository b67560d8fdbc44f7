// Support types of the SAP ILM WebDAV handler (ILM/WebDavILM.cs, ILM/RepositoryWebDav.cs) that are not in the repo,
// written from their uses there.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Serialization;
using log4net;

namespace BriveVan.ContentServer.ILM
{
	/// <summary>State names of an ILM repository (its status is the ArchiveLink ServerStatus): only Open ones are served.</summary>
	public static class RepositoryStatus
	{
		public const ArchiveLink.ServerStatus Open = ArchiveLink.ServerStatus.running;
	}

	/// <summary>Calls of the ILM code in the shape of another generation of the API.</summary>
	internal static class IlmCompat
	{
		/// <summary>A connection context that joins the given one (or opens its own without a transaction).</summary>
		public static Nornenia.DB.DBAccess.DBContext GetConnection(this DbInfo dbInfo, Nornenia.DB.DBAccess.DBContext explicitDb)
			=> dbInfo.GetConnection(false, explicitDb);

		/// <summary>Links the ArchiveLink document outside a caller's database context.</summary>
		public static void ArchiveLinkSet(this RepositoryWebDav rep, Nornenia.Archive.INorneniaArchive paa, RepositoryWebDav.SapDocument sapDocument, string alDocId)
			=> rep.ArchiveLinkSet(paa, sapDocument, alDocId, null);

		public static IList<Nornenia.Archive.IDocument> SearchDocumentsAll(this Nornenia.Archive.INorneniaArchive paa, short archive, short archiveUnit, Nornenia.Archive.SearchParam[] docDesc, int maxItems, ref bool moreData)
			=> paa.SearchDocumentsAll(archive, archiveUnit, docDesc, maxItems, out moreData);
	}

	/// <summary>WebDAV status lines of propstat/response elements.</summary>
	public static class WebDavStatus
	{
		public const string Status200 = "HTTP/1.1 200 OK";
		public const string Status404 = "HTTP/1.1 404 Not Found";
		public const string Status409 = "HTTP/1.1 409 Conflict";
		public const string Status424 = "HTTP/1.1 424 Failed Dependency";
	}

	/// <summary>
	/// SAP ILM dates (expiration_date, start_of_retention, compulsory_destruction_date) in SAP's yyyyMMdd form.
	/// NotSetDate stands for a date that is not set (NULL in the database, empty text), UnknownDate for the
	/// unspecific "unknown" date SAP writes as 99991231.
	/// </summary>
	public static class SapDate
	{
		public static readonly DateTime NotSetDate = DateTime.MinValue;
		public static readonly DateTime UnknownDate = new DateTime(9999, 12, 31);
		private const string Format = "yyyyMMdd";

		public static bool IsUnspecifcDate(DateTime date) => date == NotSetDate || date == UnknownDate;

		public static string ToSapDate(DateTime? date)
		{
			if (date == null || date.Value == NotSetDate) return string.Empty;
			return date.Value.Date.ToString(Format, CultureInfo.InvariantCulture);
		}

		/// <summary>Empty text gives NotSetDate.</summary>
		public static DateTime DateTimeFromSapDate(string text)
		{
			return FromSapDate(text) ?? NotSetDate;
		}

		/// <summary>Empty text gives null; other text must be yyyyMMdd (FormatException otherwise).</summary>
		public static DateTime? FromSapDate(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			return DateTime.ParseExact(text.Trim(), Format, CultureInfo.InvariantCulture);
		}

		/// <summary>The database value of a date: NotSetDate is NULL.</summary>
		public static object SapDateToDb(DateTime date)
		{
			return date == NotSetDate ? (object)DBNull.Value : date;
		}
	}

	/// <summary>Legal hold cases, stored in one column separated by ';'.</summary>
	public static class SapLegalHold
	{
		public const char Separator = ';';

		public static List<string> FromDB(string value)
		{
			return string.IsNullOrEmpty(value)
				? new List<string>()
				: value.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries).ToList();
		}

		public static string ToDB(List<string> cases)
		{
			return cases == null || cases.Count == 0 ? null : string.Join(Separator.ToString(), cases);
		}
	}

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

namespace cyroRel.Archive.API
{
	/// <summary>Comparison names of the archive API generation the ILM code was written against (= SearchOperator).</summary>
	public static class CompareOperator
	{
		public const Nornenia.Archive.SearchOperator Equal = Nornenia.Archive.SearchOperator.Equal;
	}
}
