/*
 * Reads the core package properties of an OpenXML spreadsheet into a result map and rewrites
 * placeholder text inside its XML. ParseFile rejects a null result or errors first, then opens the
 * file read-only and copies six properties under fixed "File." keys through the addValue rules of
 * FileParserBase. Any load failure goes to the errors list instead of being thrown.
 * ReplacePlaceholders opens the file by path for editing and runs the base text replacement over
 * the shared string table, then over each worksheet part.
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

    public class ExcelFileParser : FileParserBase, IFileParserWithPlaceholdersSupport
    {
        private static readonly ILogger __log = Log.ForContext<ExcelFileParser>();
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
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (SpreadsheetDocument res = SpreadsheetDocument.Open(stream, false))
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
                // Any failure, including a missing file, is wrapped with the path and handed to
                // errors.AddError, so keys added before the failure remain in result.
                errors.AddError(() => { throw new Exception("Error loading OpenXml-Spreadsheet " + path.FormatValue(), ex); });
            }
        }

        /// <inheritdoc />
        public void ReplacePlaceholders(string path, IDictionary<string, string> placeholders)
        {
            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(path, true))
            {
                WorkbookPart part = doc.WorkbookPart;
                if (part != null)
                {
                    // A workbook without a shared string table is skipped here, because
                    // replaceText returns on a null part.
                    this.replaceText(part.SharedStringTablePart, placeholders);

                    foreach (var worksheetPart in part.WorksheetParts)
                    {
                        this.replaceText(worksheetPart, placeholders);
                    }
                }
            }
        }
    }
}
