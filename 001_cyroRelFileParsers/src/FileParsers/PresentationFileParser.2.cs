/*
 * Reads the core properties of an OpenXML presentation into File.* keys and replaces placeholder
 * text in its slides. ParseFile works on a read-only stream and records failures in errors.
 * ReplacePlaceholders opens the file for editing, so changes are written when the document is
 * disposed, and it lets exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using cyroRel.Utils;
using log4net;

namespace cyroRel.FileParsers.FileParsers
{
	public class PresentationFileParser : FileParserBase, IFileParserWithPlaceholdersSupport
	{
		private static readonly ILog __log = LogManager.GetLogger("cyroRel.FileParser.FileParsers.PresentationFileParser");
		protected override ILog _log => __log;

		public override void ParseFile(string path, IDictionary<string, object> result, IList<Exception> errors)
		{
			if (result == null) throw new ArgumentNullException(nameof(result));
			if (errors == null) throw new ArgumentNullException(nameof(errors));

			try
			{
				using (var fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (var pptx = PresentationDocument.Open(fileStream, false))
				{
					this.addValue(result, "File.Subject", pptx.PackageProperties.Subject);
					this.addValue(result, "File.Title", pptx.PackageProperties.Title);
					this.addValue(result, "File.Creator", pptx.PackageProperties.Creator);
					this.addValue(result, "File.Description", pptx.PackageProperties.Description);
					this.addValue(result, "File.Keywords", pptx.PackageProperties.Keywords);
					this.addValue(result, "File.Version", pptx.PackageProperties.Version);
				}
			}
			catch (Exception ex)
			{
				errors.AddError(() => throw new Exception($"Error loading OpenXml-Presentation {path.FormatValue()}", ex));
			}
		}

		public void ReplacePlaceholders(string path, System.Collections.Generic.IDictionary<string, string> placeholders)
		{
			using (var doc = PresentationDocument.Open(path, true))
			{
				PresentationPart presentationPart = doc.PresentationPart;
				// The loop count comes from SlideParts but indexes SlideIdList, so slides are
				// visited in presentation order. Each id is resolved to its part through its
				// relationship id.
				int slidesCount = presentationPart.SlideParts.Count();

				for (int i = 0; i < slidesCount; i++)
				{
					string relationshipId = (string)(presentationPart.Presentation.SlideIdList.ChildElements[i] as SlideId).RelationshipId;
					SlidePart slidePart = (SlidePart)presentationPart.GetPartById(relationshipId);

					// Only slide parts are rewritten; layouts, masters and notes keep their text.
					this.replaceText(slidePart, placeholders);
				}
			}
		}
	}
}
