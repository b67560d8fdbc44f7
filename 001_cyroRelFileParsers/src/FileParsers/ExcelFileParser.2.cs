/*
 * Reads the core package properties of an OpenXML spreadsheet into a result dictionary under
 * File.* keys, and rewrites placeholder text inside the workbook. ParseFile opens the file
 * read-only and hands any failure to errors. ReplacePlaceholders opens the file for editing and
 * lets exceptions propagate. Both rely on FileParserBase to store values and to replace text.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DocumentFormat.OpenXml.Packaging;
using cyroRel.Utils;
using log4net;


namespace cyroRel.FileParsers.FileParsers
{
	public class ExcelFileParser : FileParserBase, IFileParserWithPlaceholdersSupport
	{
		private static readonly ILog __log = LogManager.GetLogger("cyroRel.FileParser.FileParsers.ExcelFileParser");
		protected override ILog _log => __log;

		public override void ParseFile(string path, IDictionary<string, object> result, IList<Exception> errors)
		{
			if (result == null) throw new ArgumentNullException(nameof(result));
			if (errors == null) throw new ArgumentNullException(nameof(errors));

			try
			{
				// FileShare.ReadWrite lets the file be read while another process holds it open
				// for writing, and the package itself is opened with editing off.
				using (var fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (var xl = SpreadsheetDocument.Open(fileStream, false))
				{
					this.addValue(result, "File.Subject", xl.PackageProperties.Subject);
					this.addValue(result, "File.Title", xl.PackageProperties.Title);
					this.addValue(result, "File.Creator", xl.PackageProperties.Creator);
					this.addValue(result, "File.Description", xl.PackageProperties.Description);
					this.addValue(result, "File.Keywords", xl.PackageProperties.Keywords);
					this.addValue(result, "File.Version", xl.PackageProperties.Version);
				}
			}
			catch (Exception ex)
			{
				errors.AddError(() => throw new Exception($"Error loading OpenXml-Spreadsheet {path.FormatValue()}", ex));
			}
		}

		public void ReplacePlaceholders(string path, IDictionary<string, string> placeholders)
		{
			using (var doc = SpreadsheetDocument.Open(path, true))
			{
				// A workbook without shared strings has no SharedStringTablePart, so it is skipped
				// rather than passed on as null; worksheet parts are rewritten either way.
				if (doc.WorkbookPart.SharedStringTablePart != null)
				{
					this.replaceText(doc.WorkbookPart.SharedStringTablePart, placeholders);
				}

				foreach (var part in doc.WorkbookPart.WorksheetParts)
				{
					this.replaceText(part, placeholders);
				}
			}
		}
	}
}
