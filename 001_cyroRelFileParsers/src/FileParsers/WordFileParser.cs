/*
 * Reads the core package properties of an OpenXML word-processing document into a result map and
 * rewrites placeholder text in its body, headers and footers. ParseFile opens the file read-only,
 * with sharing for writers, and records any failure in errors, wrapped with the path.
 * ReplacePlaceholders opens the file by path for editing and passes the main document part, then
 * each header part and each footer part, to replaceText.
 */
namespace cyroRel.FileParsers.FileParsers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using DocumentFormat.OpenXml.Packaging;
    using cyroRel.Utils;
    using Nornenia.Unify.Common;
    using Serilog;

    public class WordFileParser : FileParserBase, IFileParserWithPlaceholdersSupport
    {
        private static readonly ILogger __log = Log.ForContext<WordFileParser>();
        /// <inheritdoc />
        protected override ILogger _log { get { return __log; } }

        public override void ParseFile(string path, IDictionary<string, object> result, IList<Exception> errors)
        {
            // A null result or errors throws ArgumentNullException before the file is touched;
            // only failures after this point go to errors.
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
                using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (WordprocessingDocument res = WordprocessingDocument.Open(stream, false))
                {
                    addValue(result, "File.Subject", res.PackageProperties.Subject);
                    addValue(result, "File.Title", res.PackageProperties.Title);
                    addValue(result, "File.Creator", res.PackageProperties.Creator);
                    addValue(result, "File.Description", res.PackageProperties.Description);
                    addValue(result, "File.Keywords", res.PackageProperties.Keywords);
                    addValue(result, "File.Version", res.PackageProperties.Version);
                }
            }
            catch (Exception ex)
            {
                errors.AddError(() => { throw new Exception("Error loading OpenXml-Document " + path.FormatValue(), ex); });
            }
        }

        /// <inheritdoc />
        public void ReplacePlaceholders(string path, IDictionary<string, string> placeholders)
        {
            using (WordprocessingDocument doc = WordprocessingDocument.Open(path, true))
            {
                var part = doc.MainDocumentPart;
                // A document without a main part is left unchanged; parts outside the body,
                // headers and footers, such as footnotes, are not rewritten.
                if (part != null)
                {
                    this.replaceText(doc.MainDocumentPart, placeholders);

                    foreach (var headerPart in part.HeaderParts)
                    {
                        this.replaceText(headerPart, placeholders);
                    }

                    foreach (var footerPart in part.FooterParts)
                    {
                        this.replaceText(footerPart, placeholders);
                    }
                }
            }
        }
    }
}
