using System;
using System.Globalization;

namespace BriveVan.ContentServer.ILM
{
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
}
