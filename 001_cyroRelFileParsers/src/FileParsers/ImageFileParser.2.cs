/*
 * Extracts image metadata into a result dictionary through an extractor built by the injected
 * factory. ParseFile creates the extractor for the path. extractTags then pulls orientation and
 * several GPS values under fixed keys before adding every tag from Remaining under generated
 * custom keys. Values arrive as raw and formatted pairs, which addValues stores under two keys.
 * Failures to create or read the extractor are recorded in errors, and GetCommonTags runs the same
 * extraction on a default extractor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;
using MetadataExtractor.Formats.Xmp;
using cyroRel.Common;
using cyroRel.FileParsers.ImageMetadata;
using cyroRel.Utils;
using log4net;
using MetadataExtractor;
using Nornenia.Unify.Common;


namespace cyroRel.FileParsers.FileParsers
{
	public class ImageFileParser : FileParserBase
	{
        private static readonly ILog __log = LogManager.GetLogger("cyroRel.FileParser.FileParsers.ImageFileParser");
        protected override ILog _log => __log;

        private readonly IImageMetadataExtractorFactory _imageMetadataExtractorFactory;
        
        
        public ImageFileParser(IImageMetadataExtractorFactory imageMetadataExtractorFactory)
        {
            _imageMetadataExtractorFactory = imageMetadataExtractorFactory ?? throw new ArgumentNullException(nameof(imageMetadataExtractorFactory));
        }

        public override void ParseFile(string path, IDictionary<string, object> result, IList<Exception> errors)
        {
            this.ParseFileInternal(path, result, errors);
        }
		
        internal void ParseFileInternal(string path, IDictionary<string, object> result, IList<Exception> errors)
		{
			if (result == null) throw new ArgumentNullException(nameof(result));
			if (errors == null) throw new ArgumentNullException(nameof(errors));

			try
			{
				// A failed creation is already recorded by createReader, which returns null so
				// parsing stops here without a second error.
				var im = this.createReader(path, errors);
				if(im == null) 
                    return;
                
				this.extractTags(im, result, errors);
			}
			catch (Exception ex)
			{
				errors.AddError(() => throw new Exception($"Error loading Image {path.FormatValue()}", ex));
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
				errors.AddError(() => throw new Exception($"Error loading image from: {path.ToStringEx()}", ex));
				return null;
			}
		}

		/// <summary>
		/// Uses the factory's default extractor and returns all keys of result, including any that
		/// were present before the call; exceptions are not caught here.
		/// </summary>
		public IEnumerable<string> GetCommonTags(IDictionary<string, object> result, IList<Exception> errors)
		{
			var im = _imageMetadataExtractorFactory.CreateDefault();
			this.extractTags(im, result, errors);
			return result.Keys;
		}

		private void extractTags(IImageMetadataExtractor im, IDictionary<string, object> result, IList<Exception> errors)
		{
			// The thread cultures are saved and switched to invariant, so extracted values are
			// formatted the same on every machine. The finally block restores them even when
			// extraction throws.
			var culture = Thread.CurrentThread.CurrentCulture;
			var uiCulture = Thread.CurrentThread.CurrentUICulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
				Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;

				var dirZERO = im.GetDirectory<ExifIfd0Directory>();
				var dirEXIF = im.GetDirectory<ExifImageDirectory>();
				var dirINT = im.GetDirectory<ExifInteropDirectory>();
				var dirSUB = im.GetDirectory<ExifSubIfdDirectory>();

				// The specific extractors run before the Remaining loop. Because addValue keeps
				// the first value for a key, their entries win over any later conflicting one.
				im.ExtractOrientation(CommonSourceProperties._Image.Orientation, result, this.addValues, dirZERO,
					dirEXIF, dirINT, dirSUB);

				var dirGPS = im.GetDirectory<GpsDirectory>();

				im.ExtractDOP(result, this.addValue, dirGPS);

                im.ExtractDirection(result, this.addValue, dirGPS);

				im.ExtractGeoLocation(result, this.addValues, dirGPS);

				im.ExtractAltitude(result, this.addValue, dirGPS);

				im.ExtractGpsDateInLocalTime(result, this.addValues, dirGPS);

				foreach (var it in im.Remaining())
                {
                    // GPS tags get a key built from the tag name only; other tags get one built
                    // from both the directory name and the tag name.
                    if (it.Dir is GpsDirectory)
                    {
                        this.addValues(result, CommonSourceProperties._GPS.Custom(it.Tag.Name), it.Values);
                    }
                    else
                    {
                        this.addValues(result, CommonSourceProperties._Image.Custom(it.Dir.Name, it.Tag.Name),
                            it.Values);
                    }
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = uiCulture;
			}
		}

		/// <summary>
		/// Stores the formatted value under key and the raw value under key + "_raw", so key K
		/// gives K and K_raw. Each goes through addValue, so a null part is dropped on its own.
		/// </summary>
		private void addValues(IDictionary<string, object> result, string key, (object raw, object val) v)
		{
			this.addValue(result, key, v.val);
			this.addValue(result, key + "_raw", v.raw);
		}
	}
}
