/*
 * Reads a file's common file-system properties and then, based on its extension, hands it to one
 * format-specific parser, collecting every result in one dictionary. Each parser is built lazily
 * the first time it is used and then shared by all later calls. Parsers report problems by adding
 * exceptions to a shared list, which is logged at error level; an exception that escapes is logged
 * and rethrown. ReplacePlaceholders follows the same pattern: it adds the common properties to the
 * caller's placeholder map, then passes the file to the Excel, Word or PowerPoint parser.
 */
using cyroRel.FileParsers.FileParsers;
using cyroRel.FileParsers.ImageMetadata;
using cyroRel.Utils;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.FileParsers
{
    public static class FileParser
    {
        /// <summary>
        /// The logger is fetched on first use, so loading this class does not touch log4net
        /// configuration.
        /// </summary>
        private static readonly Lazy<ILog> _log = new Lazy<ILog>(() => LogManager.GetLogger("cyroRel.FileParser.FileParser"));

        private static readonly Lazy<ICommonFileParser> _commonFileParser = new Lazy<ICommonFileParser >(() => new CommonFileParser ());
        private static readonly Lazy<IImageMetadataExtractorFactory> _imef = new Lazy<IImageMetadataExtractorFactory>(() => new ImageMetadataExtractorFactory());
        private static readonly Lazy<MsgFileParser> _msgFileParser = new Lazy<MsgFileParser>(() => new MsgFileParser());
        private static readonly Lazy<ExcelFileParser> _xlsFileParser = new Lazy<ExcelFileParser>(() => new ExcelFileParser ());
        private static readonly Lazy<WordFileParser> _docFileParser = new Lazy<WordFileParser>(() => new WordFileParser ());
        private static readonly Lazy<PresentationFileParser> _pptFileParser = new Lazy<PresentationFileParser>(() => new PresentationFileParser ());
        private static readonly Lazy<PdfFileParser> _pdfFileParser = new Lazy<PdfFileParser>(() => new PdfFileParser ());
        /// <summary>
        /// The image parser needs the extractor factory, so the factory is created the first time
        /// an image parser is needed.
        /// </summary>
        private static readonly Lazy<ImageFileParser> _imgFileParser = new Lazy<ImageFileParser>(() => new ImageFileParser (_imef.Value));
        /// <summary>
        /// A newline followed by a tab starts each item of a multi-line log entry, so errors and
        /// fields appear indented under their header line.
        /// </summary>
        private static readonly string _sep = Environment.NewLine + "\t";

        public static Dictionary<string, object> ParseDocument(string fullPath, string realExtension = null)
        {
            // The call description is built only when something is logged, either a debug trace or
            // an error report, so normal runs never format it.
            Lazy<string> debugInfo = new Lazy<string>(() => $"{nameof(ParseDocument)}({fullPath.FormatValue()}, {realExtension.FormatValue()})");
            if (_log.Value.IsDebugEnabled)
            {
                // lazy debug string concatenation with logging check up front
                _log.Value.Debug(debugInfo.Value);
            }

            // Keys are compared ignoring case, so a parser adding "file.name" would hit the
            // existing "File.Name" entry.
            var parsedData = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            List<Exception> parsingFileErrors = new();
            try {

                // Common properties always go in first; a null file name means the path could not
                // be split, and then no format parser runs.
                string fileName = _commonFileParser.Value.ReadCommonFileProperties(fullPath, parsedData, parsingFileErrors);
                if (fileName != null)
                {
                    // still let's check file Format (if config is wrong)
                    if(realExtension == null)
                    {
                        // The extension comes from the file name and is lowercased so the switch
                        // matches, e.g. "Report.DOCX" becomes ".docx".
                        realExtension = System.IO.Path.GetExtension(fileName).ToLowerInvariant();
                    }else
                    {
                        // A caller-supplied extension replaces the file's own extension and must
                        // include the leading dot: ".PDF" becomes ".pdf", but "pdf" matches no
                        // case.
                        realExtension = realExtension.ToLowerInvariant();
                    }

                    // For an extension with no matching case, the result holds only the common
                    // file properties.
                    switch (realExtension)
                    {
                        case ".msg":
                        // ".tmp" files go to the MSG parser.
                        case ".tmp":
                            _msgFileParser.Value.ParseFile(fullPath, parsedData, parsingFileErrors);
                            break;
                        case ".xlsx":
                            _xlsFileParser.Value.ParseFile(fullPath, parsedData, parsingFileErrors);
                            break;
                        case ".docx":
                            _docFileParser.Value.ParseFile(fullPath, parsedData, parsingFileErrors);
                            break;
                        case ".pptx":
                            _pptFileParser.Value.ParseFile(fullPath, parsedData, parsingFileErrors);
                            break;
                        case ".pdf":
                            _pdfFileParser.Value.ParseFile(fullPath, parsedData, parsingFileErrors);
                            break;
                        case ".jpg":
                        case ".jpeg":
                            _imgFileParser.Value.ParseFile(fullPath, parsedData, parsingFileErrors);
                            break;
                    }
                }


                // Collected errors are logged, but the partly filled dictionary is still returned
                // to the caller.
                if (parsingFileErrors.Any())
                {
                    string logString = $"{debugInfo.Value} FAILED {parsingFileErrors.Count()} TIMES";
                    if (parsingFileErrors.Any()) logString +=
                        $":{_sep}{
                            parsingFileErrors.Select(c => $"{c}").JoinNotNull(_sep)
                        }";
                    else logString += ".";

                    _log.Value.Error(logString);
                }

                if (_log.Value.IsDebugEnabled)
                {
                    // In debug mode every extracted field is dumped, one "key: value" pair per
                    // indented line.
                    string logString = $"{debugInfo.Value} extracted {parsedData.Count} fields";
                    if (parsedData.Any()) logString +=
                        $":{_sep}{
                            parsedData.Select(c => c.Key + ": " + c.Value.FormatValue()).JoinNotNull(_sep)
                        }";
                    else logString += ".";

                    _log.Value.Debug(logString);
                }

                

                return parsedData;
            }
            catch(Exception ex)
            {
                // Anything that escapes, including exceptions thrown inside a parser, is logged
                // with the call description and rethrown unchanged.
                _log.Value.Error($"{debugInfo.Value} FAILED", ex);
                throw;
            }
        }


        public static bool ReplacePlaceholders(string path, Dictionary<string, string> placeholders)
        {
            Lazy<string> debugInfo = new Lazy<string>(() => $"{nameof(ReplacePlaceholders)}({path.FormatValue()}, {path.FormatValue()})");
            if (_log.Value.IsDebugEnabled)
            {
                // lazy debug string concatenation with logging check up front
                _log.Value.Debug(debugInfo.Value);
            }
            List<Exception> parsingFileErrors = new List<Exception>();
            // This dictionary uses the default, case-sensitive comparer, unlike the one in
            // ParseDocument.
            Dictionary<string, object> commonFileProperties = new();
            _commonFileParser.Value.ReadCommonFileProperties(path, commonFileProperties, parsingFileErrors);
            // Each property value is turned into a string through interpolation and added to the
            // caller's dictionary. Dictionary.Add throws if the map already holds a key such as
            // "File.Name", and the caller's map keeps the added entries afterwards.
            commonFileProperties.ForEach(c => placeholders.Add(c.Key, $"{c.Value}"));

            bool parsed = false;
            // The extension is always taken from the path; no override is accepted. PDF, MSG and
            // image files fall through, and the method returns false for them.
            switch (System.IO.Path.GetExtension(path).ToLowerInvariant())
            {
                case ".xlsx":
                    _xlsFileParser.Value.ReplacePlaceholders(path, placeholders);
                    parsed = true;
                    break;
                case ".docx":
                    _docFileParser.Value.ReplacePlaceholders(path, placeholders);
                    parsed = true;
                    break;
                case ".pptx":
                    _pptFileParser.Value.ReplacePlaceholders(path, placeholders);
                    parsed = true;
                    break;
            }

            // The only errors in this list come from reading the common properties; the Office
            // parsers are not given the list.
            if (parsingFileErrors.Any())
            {
                string logString = $"{debugInfo.Value} FAILED {parsingFileErrors.Count()} TIMES";
                if (parsingFileErrors.Any()) logString +=
                    $":{_sep}{
                            parsingFileErrors.Select(c => $"{c}").JoinNotNull(_sep)
                        }";
                else logString += ".";

                _log.Value.Error(logString);
            }

            // True means one of the three Office parsers was called, not that any placeholder was
            // found or replaced.
            return parsed;
        }
    }


}
