/*
 * Turns a file path into a case-insensitive property map, or rewrites placeholders in Office
 * files. Both methods first collect common file-system properties, then pick one of the format
 * parsers by lower-cased extension. The parsers are created lazily, and each one appends to the
 * same dictionary and failure list. Parser failures are gathered and logged together at the end.
 * Only an exception that escapes a parser aborts the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Serilog;
using cyroRel.FileParsers.FileParsers;
using cyroRel.FileParsers.ImageMetadata;
using cyroRel.Utils;

namespace cyroRel.FileParsers
{
	public static class FileParser
	{
		private static readonly Serilog.ILogger Log = Serilog.Log.ForContext(typeof(FileParser));

		/// <summary>
		/// Each parser is built on first use and then shared by every later call; Lazy's default
		/// mode makes that creation thread-safe.
		/// </summary>
		private static readonly Lazy<ICommonFileParser> _commonFileParser = new Lazy<ICommonFileParser>(() => new CommonFileParser());
		private static readonly Lazy<IImageMetadataExtractorFactory> _imef = new Lazy<IImageMetadataExtractorFactory>(() => new ImageMetadataExtractorFactory());

		private static readonly Lazy<MsgFileParser> _msgFileParser = new Lazy<MsgFileParser>(() => new MsgFileParser());
		private static readonly Lazy<ExcelFileParser> _xlsFileParser = new Lazy<ExcelFileParser>(() => new ExcelFileParser());
		private static readonly Lazy<WordFileParser> _docFileParser = new Lazy<WordFileParser>(() => new WordFileParser());
		private static readonly Lazy<PresentationFileParser> _pptFileParser = new Lazy<PresentationFileParser>(() => new PresentationFileParser());
		private static readonly Lazy<PdfFileParser> _pdfFileParser = new Lazy<PdfFileParser>(() => new PdfFileParser());
		private static readonly Lazy<ImageFileParser> _imgFileParser = new Lazy<ImageFileParser>(() => new ImageFileParser(_imef.Value));
		private static readonly string _sep = Environment.NewLine + "\t";

		public static Dictionary<string, object> ParseDocument(string fullPath, string realExtension = null)
		{
			var lmethod = new Lazy<string>(() => $"ParseDocument({fullPath.FormatValue()}, {realExtension.FormatValue()})");
			Log.Debug(lmethod.Value);

			var properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			var fails = new List<Exception>();
			try
			{
				// A null path skips all reading and returns an empty map; the name is only the
				// last segment, e.g. "C:\in\Report.DOCX" gives "Report.DOCX".
				string name = fullPath == null ? null : _commonFileParser.Value.ReadCommonFileProperties(fullPath, properties, fails);
				if (fullPath != null && name != null)
				{
					// A caller-supplied extension overrides the file's own; both are lower-cased,
					// so ".DOCX" matches ".docx".
					if (realExtension == null)
						realExtension = Path.GetExtension(name).ToLowerInvariant();
					else
						realExtension = realExtension.ToLowerInvariant();

					// Unlisted extensions, including the empty one of a name without a dot, leave
					// only the common properties; ".tmp" goes to the .msg parser.
					switch (realExtension)
					{
						case ".msg":
						case ".tmp":
							_msgFileParser.Value.ParseFile(fullPath, properties, fails);
							break;
						case ".xlsx":
							_xlsFileParser.Value.ParseFile(fullPath, properties, fails);
							break;
						case ".docx":
							_docFileParser.Value.ParseFile(fullPath, properties, fails);
							break;
						case ".pptx":
							_pptFileParser.Value.ParseFile(fullPath, properties, fails);
							break;
						case ".pdf":
							_pdfFileParser.Value.ParseFile(fullPath, properties, fails);
							break;
						case ".jpg":
						case ".jpeg":
							_imgFileParser.Value.ParseFile(fullPath, properties, fails);
							break;
					}
				}

				// Collected failures do not stop the method; the partial map is still returned
				// after one combined error entry.
				if (fails.Any())
				{
					var flog = string.Format("{0} FAILED {1} TIMES", lmethod.Value, fails.Count);
					if (fails.Any())
						flog += ":" + _sep + fails.Select(c => $"{c}").JoinNotNull(_sep);
					else flog += ".";
					Log.Error(flog);
				}

				if (Log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
				{
					var flog = string.Format("{0} extracted {1} fields", lmethod.Value, properties.Count);
					if (properties.Any())
						flog += ":" + _sep + properties.Select(c => $"{c.Key}: {c.Value.FormatValue()}").JoinNotNull(_sep);
					else flog += ".";
					Log.Debug(flog);
				}

				return properties;
			}
			catch (Exception error)
			{
				// Only exceptions escaping the parsers land here; they are logged with the call
				// text and rethrown unchanged.
				Log.Error(error, lmethod.Value + " FAILED");
				throw;
			}
		}

		public static bool ReplacePlaceholders(string path, Dictionary<string, string> placeholders)
		{
			var lmethod = new Lazy<string>(() => $"ReplacePlaceholders({path.FormatValue()}, {path.FormatValue()})");
			Log.Debug(lmethod.Value);

			var fails = new List<Exception>();
			var properties = new Dictionary<string, object>();
			_commonFileParser.Value.ReadCommonFileProperties(path, properties, fails);
			// The caller's map is changed in place via Add, so a key already named like
			// "File.Name" throws before the file is touched; only .xlsx, .docx and .pptx return
			// true.
			properties.ForEach(c => placeholders.Add(c.Key, $"{c.Value}"));

			var result = false;
			var fileExt = Path.GetExtension(path).ToLowerInvariant();
			switch (fileExt)
			{
				case ".xlsx":
					_xlsFileParser.Value.ReplacePlaceholders(path, placeholders);
					result = true;
					break;
				case ".docx":
					_docFileParser.Value.ReplacePlaceholders(path, placeholders);
					result = true;
					break;
				case ".pptx":
					_pptFileParser.Value.ReplacePlaceholders(path, placeholders);
					result = true;
					break;
			}

			if (fails.Any())
			{
				var flog = string.Format("{0} FAILED {1} TIMES", lmethod.Value, fails.Count());
				if (fails.Any())
					flog += ":" + _sep + fails.Select(c => $"{c}").JoinNotNull(_sep);
				else flog += ".";
				Log.Error(flog);
			}

			return result;
		}
	}
}
