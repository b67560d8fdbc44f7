/*
 * Turns image metadata into flat key/value entries, using an extractor made by an injected
 * factory. ParseFile creates an extractor for the path; extractTags then pulls orientation and GPS
 * values through dedicated calls before listing each remaining tag under generated keys. Values
 * reach result through addValue, or through addValues, which stores a description and a raw value
 * side by side. Failures in creating the extractor or reading tags are recorded in errors instead
 * of being thrown.
 */
namespace cyroRel.FileParsers.FileParsers
{
    using System;
    using System.Collections.Generic;
    using cyroRel.Utils;
    using MetadataExtractor.Formats.Exif;
    using Nornenia.Unify.Common;
    using Serilog;
    using cyroRel.Common;
    using cyroRel.FileParsers.ImageMetadata;

    public class ImageFileParser : FileParserBase
    {
        internal void ParseFileInternal(string path, IDictionary<string, object> result, IList<Exception> errors)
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
                // createReader records its own failure in errors and returns null, so an
                // unreadable file adds one error and no keys.
                var extractor = createReader(path, errors);
                if (extractor == null)
                {
                    return;
                }

                extractTags(extractor, result, errors);
            }
            catch (Exception ex)
            {
                errors.AddError(() => { throw new Exception("Error loading Image " + path.FormatValue(), ex); });
            }
        }

        private IImageMetadataExtractor createReader(string path, IList<Exception> errors)
        {
            try
            {
                return _imageMetadataExtractorFactory.Create(path);
            }
            catch (Exception ex)
            {
                errors.AddError(() => { throw new Exception("Error loading image from: " + path.ToStringEx(), ex); });
                return null;
            }
        }

        /// <summary>
        /// Runs the same extraction against the factory's default extractor and returns the keys of
        /// result, including any that were in it before the call. Unlike ParseFile, it checks no
        /// arguments and catches nothing.
        /// </summary>
        public IEnumerable<string> GetCommonTags(IDictionary<string, object> result, IList<Exception> errors)
        {
            ImageMetadataExtractor extractor = _imageMetadataExtractorFactory.CreateDefault();
            extractTags(extractor, result, errors);

            return result.Keys;
        }

        private static readonly ILogger __log = Log.ForContext<ImageFileParser>();
        private readonly IImageMetadataExtractorFactory _imageMetadataExtractorFactory;

        public ImageFileParser(IImageMetadataExtractorFactory imageMetadataExtractorFactory)
        {
            _imageMetadataExtractorFactory = imageMetadataExtractorFactory ?? throw new ArgumentNullException(nameof(imageMetadataExtractorFactory));
        }

        /// <inheritdoc />
        protected override ILogger _log { get { return __log; } }

        public override void ParseFile(string path, IDictionary<string, object> result, IList<Exception> errors)
        {
            ParseFileInternal(path, result, errors);
        }

        private void extractTags(IImageMetadataExtractor im, IDictionary<string, object> result, IList<Exception> errors)
        {
            // Both cultures are set to invariant while tags are read and formatted, and are
            // restored in finally even when extraction throws. This way text such as decimal
            // separators does not depend on the caller's thread settings.
            var oldCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var oldUiCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;

                var ifd0 = im.GetDirectory<ExifIfd0Directory>();
                var imageDir = im.GetDirectory<ExifImageDirectory>();
                var interopDir = im.GetDirectory<ExifInteropDirectory>();
                var subIfdDir = im.GetDirectory<ExifSubIfdDirectory>();

                // addValue and addValues are passed as delegates, so the extractor writes through
                // this parser's rules on null, binary and duplicate values.
                im.ExtractOrientation(CommonSourceProperties._Image.Orientation, result, addValues, ifd0, imageDir, interopDir, subIfdDir);

                var gps = im.GetDirectory<GpsDirectory>();

                im.ExtractDOP(result, addValue, gps);
                im.ExtractDirection(result, addValue, gps);

                im.ExtractGeoLocation(result, addValues, gps);
                im.ExtractAltitude(result, addValue, gps);
                im.ExtractGpsDateInLocalTime(result, addValues, gps);

                // Remaining is read only after the dedicated extractions above. GPS tags get a key
                // from the tag name alone; all others get one from the directory name and tag
                // name.
                var remaining = im.Remaining();

                foreach (var remainingItem in remaining)
                {
                    var dir = remainingItem.Item1;
                    var tag = remainingItem.Item2;
                    // The tag's value becomes the raw entry and its read text becomes the main
                    // entry; if two items map to the same key, the first value stays and a
                    // differing one is logged.
                    var (rawValue, description) = remainingItem.Item3;

                    if (dir is GpsDirectory)
                    {
#pragma warning disable S4201 // Null checks are not necessary for "is" checks
                        addValues(result, CommonSourceProperties._GPS.Custom(tag.Name), (rawValue, description));
#pragma warning restore S4201 // Null checks are not necessary for "is" checks
                    }
                    else
                    {
#pragma warning disable S4201 // Null checks are not necessary for "is" checks
                        addValues(result, CommonSourceProperties._Image.Custom(dir.Name, tag.Name), (rawValue, description));
#pragma warning restore S4201 // Null checks are not necessary for "is" checks
                    }
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = oldCulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = oldUiCulture;
            }
        }

        /// <summary>
        /// Stores v.value under key and v.raw under key + "_raw", each through addValue. For a tag
        /// whose raw value is an int[] and whose description is text, only the description entry is
        /// kept.
        /// </summary>
        private void addValues(IDictionary<string, object> result, string key, (object raw, object value) v)
        {
            addValue(result, key, v.value);
            addValue(result, key + "_raw", v.raw);
        }
    }
}
