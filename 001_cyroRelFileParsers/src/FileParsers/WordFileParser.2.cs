/*
 * Reads the core properties of an OpenXML word-processing document into File.* keys and replaces
 * placeholder text in it. ParseFile records failures in errors. ReplacePlaceholders opens the file
 * for editing, so changes are written on dispose, and it lets exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using cyroRel.Utils;
using log4net;


namespace cyroRel.FileParsers.FileParsers
{
	public class WordFileParser : FileParserBase, IFileParserWithPlaceholdersSupport
	{
		private static readonly ILog __log = LogManager.GetLogger("cyroRel.FileParser.FileParsers.WordFileParser");
		protected override ILog _log => __log;

		public override void ParseFile(string path, IDictionary<string, object> result, IList<Exception> errors)
		{
			if (result == null) throw new ArgumentNullException(nameof(result));
			if (errors == null) throw new ArgumentNullException(nameof(errors));

			try
			{
				// FileShare.ReadWrite allows reading a document that another process still has
				// open for writing; the package is opened with editing off.
				using (var fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (var docx = WordprocessingDocument.Open(fileStream, false))
				{
					this.addValue(result, "File.Subject", docx.PackageProperties.Subject);
					this.addValue(result, "File.Title", docx.PackageProperties.Title);
					this.addValue(result, "File.Creator", docx.PackageProperties.Creator);
					this.addValue(result, "File.Description", docx.PackageProperties.Description);
					this.addValue(result, "File.Keywords", docx.PackageProperties.Keywords);
					this.addValue(result, "File.Version", docx.PackageProperties.Version);
				}
			}
			catch (Exception ex)
			{
				errors.AddError(() => throw new Exception($"Error loading OpenXml-Document {path.FormatValue()}", ex));
			}
		}

		public void ReplacePlaceholders(string path, IDictionary<string, string> placeholders)
		{
			// The main document part is rewritten first, then each header part and each footer
			// part. Other parts, such as footnotes, keep their text.
			using (var doc = WordprocessingDocument.Open(path, true))
			{
				this.replaceText(doc.MainDocumentPart, placeholders);

				foreach (var part in doc.MainDocumentPart.HeaderParts)
				{
					this.replaceText(part, placeholders);
				}

				foreach (var part in doc.MainDocumentPart.FooterParts)
				{
					this.replaceText(part, placeholders);
				}
			}
		}
	}
}
