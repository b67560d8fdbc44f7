/*
 * Reads the core package properties of an OpenXML presentation into a result map and rewrites
 * placeholder text on its slides. ParseFile opens the file read-only and records any failure in
 * errors. ReplacePlaceholders opens the file for editing and walks the slide list in presentation
 * order. It resolves each entry to its slide part through the relationship id and passes that part
 * to replaceText.
 */
namespace cyroRel.FileParsers.FileParsers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Presentation;
    using cyroRel.Utils;
    using Nornenia.Unify.Common;
    using Serilog;

    public class PresentationFileParser : FileParserBase, IFileParserWithPlaceholdersSupport
    {
        private static readonly ILogger __log = Log.ForContext<PresentationFileParser>();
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
                using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (PresentationDocument res = PresentationDocument.Open(stream, false))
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
                errors.AddError(() => { throw new Exception("Error loading OpenXml-Presentation " + path.FormatValue(), ex); });
            }
        }

        /// <inheritdoc />
        public void ReplacePlaceholders(string path, IDictionary<string, string> placeholders)
        {
            using (PresentationDocument doc = PresentationDocument.Open(path, true))
            {
                // Get the presentation part of the presentation document.
                PresentationPart part = doc.PresentationPart;
                // The loop bound is the count of slide parts, while the entries are read by index
                // from the slide id list.
                int slidesCount = part?.SlideParts.Count() ?? 0;
                // ChildElements is a value type here, so the null-conditional access yields a
                // nullable, and list.Value reads it below.
                var list = part.Presentation.SlideIdList?.ChildElements;
                if (list != null)
                {
                    for (int slideId = 0; slideId < slidesCount; slideId++)
                    {
                        // Entries that are not SlideId elements or that lack a relationship id are
                        // skipped; only slide parts are rewritten, not layouts, masters or notes.
                        if (list.Value[slideId] is SlideId slideIdElement &&
                            slideIdElement.RelationshipId?.Value is string rId)
                        {
                            SlidePart slidePart = (SlidePart)part.GetPartById(rId);
                            this.replaceText(slidePart, placeholders);
                        }
                    }
                }
            }
        }
    }
}
