/*
 * Reads title, subject, author and keywords from a PDF's document information into the same
 * "File." keys the OpenXML parsers use, with the author stored as File.Creator. Open and read
 * failures are wrapped with the path and recorded in errors.
 */
namespace cyroRel.FileParsers.FileParsers
{
    using System;
    using System.Collections.Generic;
    using UglyToad.PdfPig;
    using cyroRel.Utils;
    using Nornenia.Unify.Common;
    using Serilog;

    public class PdfFileParser : FileParserBase
    {
        private static readonly ILogger __log = Log.ForContext<PdfFileParser>();
        /// <inheritdoc />
        protected override ILogger _log { get { return __log; } }

        public override void ParseFile(string path, IDictionary<string, object> result, IList<Exception> errors)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            if (errors == null)
            {
                throw new ArgumentNullException(nameof(errors));
            }

            try
            {
                // If the document or its Information is null, nothing is added and no error is
                // recorded.
                using (PdfDocument document = PdfDocument.Open(path, null))
                {
                    if (document != null && document.Information != null)
                    {
                        addValue(result, "File.Subject", document.Information.Subject);
                        addValue(result, "File.Title", document.Information.Title);
                        addValue(result, "File.Creator", document.Information.Author);
                        addValue(result, "File.Keywords", document.Information.Keywords);
                    }
                }
            }
            catch (Exception ex)
            {
                errors.AddError(() => { throw new Exception("Error loading PDF-Document " + path.FormatValue(), ex); });
            }
        }
    }
}
