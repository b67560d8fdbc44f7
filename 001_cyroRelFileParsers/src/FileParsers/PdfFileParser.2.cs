/*
 * Reads the document information of a PDF with PdfPig into the same File.* keys the OpenXML
 * parsers use, recording any failure in errors.
 */
using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml.Packaging;
using cyroRel.Utils;
using log4net;
using UglyToad.PdfPig;

namespace cyroRel.FileParsers.FileParsers
{
	public class PdfFileParser : FileParserBase
	{
		private static readonly ILog __log = LogManager.GetLogger(typeof(PdfFileParser));
		protected override ILog _log => __log;

		public override void ParseFile(string path, IDictionary<string, object> result, IList<Exception> errors)
		{
			if (result == null) throw new ArgumentNullException(nameof(result));
			if (errors == null) throw new ArgumentNullException(nameof(errors));

			try
			{
				using (var document = PdfDocument.Open(path))
                {
                    // Only subject, title, author and keywords are read. Author goes under
                    // File.Creator to match the OpenXML key, and no File.Description or
                    // File.Version is set; a null Information adds nothing.
                    if (document != null && document.Information != null)
                    {
                        this.addValue(result, "File.Subject", document.Information.Subject);
                        this.addValue(result, "File.Title", document.Information.Title);
                        this.addValue(result, "File.Creator", document.Information.Author);
                        this.addValue(result, "File.Keywords", document.Information.Keywords);
                    }
				}
			}
			catch (Exception ex)
			{
				errors.AddError(() => throw new Exception($"Error loading PDF-Document {path.FormatValue()}", ex));
			}
		}
	}
}
