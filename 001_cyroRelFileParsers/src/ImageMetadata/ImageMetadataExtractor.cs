/*
 * Wraps a tracking reader over MetadataExtractor directories and turns selected orientation, GPS
 * and tag values into result-map entries through caller-supplied add handlers. Reads here consume
 * their tags, so Remaining lists only what no extractor touched. An extractor comes from an image
 * file, from a given reader, or as a default whose directories hold every tag constant set to its
 * own number as text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using cyroRel.Common;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.FileSystem;
using MetadataExtractor.Formats.Iptc;
using MetadataExtractor.Formats.Jfif;
using MetadataExtractor.Formats.Jfxx;
using MetadataExtractor.Formats.Jpeg;

namespace cyroRel.FileParsers.ImageMetadata
{
	public class ImageMetadataExtractor
		: IImageMetadataExtractor
	{
		public string File { get; }
		public ITrackingValueReader TrackingReader { get; }

		internal ImageMetadataExtractor(string imageFile)
		{
			File = imageFile;
			TrackingReader = new TrackingValueReader(MetadataExtractor.ImageMetadataReader.ReadMetadata(imageFile));
		}

		internal ImageMetadataExtractor(ITrackingValueReader trackingReader)
		{
			TrackingReader = trackingReader ?? throw new System.ArgumentNullException(nameof(trackingReader));
		}

		internal ImageMetadataExtractor()
		{
			// Every listed directory type gets all its tag slots filled, so any tag reads as
			// present on this instance; File stays null.
			TrackingReader = new TrackingValueReader(new Directory[] {
				build(new ExifIfd0Directory()),
				build(new ExifImageDirectory()),
				build(new ExifInteropDirectory()),
				build(new ExifSubIfdDirectory()),
				build(new ExifThumbnailDirectory()),
				build(new GpsDirectory()),
				build(new PanasonicRawDistortionDirectory()),
				build(new PanasonicRawIfd0Directory()),
				build(new PanasonicRawWbInfo2Directory()),
				build(new PanasonicRawWbInfoDirectory()),
				build(new PrintIMDirectory()),
				build(new FileMetadataDirectory()),
				build(new IptcDirectory()),
				build(new JfifDirectory()),
				build(new JfxxDirectory()),
				build(new JpegCommentDirectory(default(StringValue))),
				build(new JpegDirectory())
			});
		}

		private T build<T>(T directory) where T : Directory
		{
			// FlattenHierarchy adds constants inherited from base directory classes, and every
			// public static int field counts as a tag type, e.g. a constant 5 sets tag 5 to "5".
			foreach (var tagKind in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
			{
				if (tagKind.GetValue(null) is int tagType)
					directory.Set(tagType, $"{tagType}");
			}
			return directory;
		}

		public T GetDirectory<T>() where T : Directory
		{
			return TrackingReader.Directories.OfType<T>().FirstOrDefault();
		}

		public void ExtractValues(string resultKey, IDictionary<string, object> resultMap, addValuesHandler addValues, int tagType, Directory dir)
		{
			// addValues is called even when the tag is absent, with both parts null.
			var info = TrackingReader.GetValues<Directory>(dir, tagType);
			addValues(resultMap, resultKey, (info.value, info.valueRead));
		}

		public void ExtractOrientation(string resultKey, IDictionary<string, object> resultMap, addValuesHandler addValues, params ExifDirectoryBase[] directories)
		{
			// Directories are tried in the given order and the first non-null orientation wins;
			// orientation tags in later directories stay unconsumed and still show in Remaining.
			if (directories != null)
				foreach (var directory in directories)
				{
					var info = TrackingReader.GetValues(directory, ExifDirectoryBase.TagOrientation);
					if (info.value != null)
					{
						addValues(resultMap, resultKey, (info.value, info.valueRead));
						break;
					}
				}
		}

		public void ExtractGeoLocation(IDictionary<string, object> resultMap, addValuesHandler addValues, GpsDirectory directory)
		{
			// With no location, return happens before any GPS tag is read, so none is consumed.
			var location = directory?.GetGeoLocation();
			if (location == null)
				return;
			var latLngRaw = new Nornenia.Unify.Common.Search.Geo.GeoPointValue
			{
				Latitude = location.Latitude,
				Longitude = location.Longitude,
			}.ToInvariantString();

			var latRef = TrackingReader.GetValues(directory, GpsDirectory.TagLatitudeRef);
			var lat = TrackingReader.GetValues(directory, GpsDirectory.TagLatitude);
			var lngRef = TrackingReader.GetValues(directory, GpsDirectory.TagLongitudeRef);
			var lng = TrackingReader.GetValues(directory, GpsDirectory.TagLongitude);

			// Readable form is "<latRef> <lat>, <lngRef> <lng>" from tag descriptions, stored
			// beside the invariant raw coordinate pair.
			var latLngWithRef = latRef.valueRead + " " + lat.valueRead + ", " + lngRef.valueRead + " " + lng.valueRead;

			addValues(resultMap, CommonSourceProperties._GPS.Location, (latLngWithRef, latLngRaw));
		}

		public void ExtractAltitude(IDictionary<string, object> resultMap, addValueHandler addValue, GpsDirectory directory)
		{
			var altitudeRef = TrackingReader.GetValues(directory, GpsDirectory.TagAltitudeRef);
			var altitude = TrackingReader.GetValues(directory, GpsDirectory.TagAltitude);
			
			// Both tags must be present to add anything, yet the reads above have consumed them
			// either way.
			if (altitude.value == null || altitudeRef.value == null)
				return;

			var altitudeWithRef = altitude.value == null || altitudeRef.value == null ? altitude.valueRead + altitudeRef.valueRead : altitude.valueRead + ", " + altitudeRef.valueRead;

			addValue(resultMap, CommonSourceProperties._GPS.Altitude, altitudeWithRef);
			addValue(resultMap, CommonSourceProperties._GPS.Altitude + "_raw", altitude.value);
			addValue(resultMap, CommonSourceProperties._GPS.Altitude + "_refRaw", altitudeRef.value);
		}

		public void ExtractDOP(IDictionary<string, object> resultMap, addValueHandler addValue, GpsDirectory gps)
		{
			var rawDOP = TrackingReader.GetValues(gps, GpsDirectory.TagDop);
			var measureModeRaw = TrackingReader.GetValues(gps, GpsDirectory.TagMeasureMode);

			// Unlike altitude, one of the two tags is enough to produce an entry.
			if (rawDOP.value == null && measureModeRaw.value == null)
				return;

			var dopWithMeasureMode = "";
			// Mode 2 is labelled HDOP and 3 PDOP; e.g. mode 2 with DOP description "1.5" gives
			// "HDOP: 1.5, " plus the mode description. A missing mode formats as "" and falls to
			// the last branch.
			if ("2" == $"{measureModeRaw.value}".Trim())
				dopWithMeasureMode = rawDOP.value == null ? "HDOP: unknown, " + measureModeRaw.valueRead : "HDOP: " + rawDOP.valueRead + ", " + measureModeRaw.valueRead;
			else if ("3" == $"{measureModeRaw.value}".Trim())
				dopWithMeasureMode = rawDOP.value == null ? "PDOP: unknown, " + measureModeRaw.valueRead : "PDOP: " + rawDOP.valueRead + ", " + measureModeRaw.valueRead;
			else
				dopWithMeasureMode = rawDOP.value == null || measureModeRaw.value == null ? measureModeRaw.valueRead + rawDOP.valueRead : measureModeRaw.valueRead + ": " + rawDOP.valueRead;

			addValue(resultMap, CommonSourceProperties._GPS.DOP, dopWithMeasureMode);
			addValue(resultMap, CommonSourceProperties._GPS.DOP + "_rawDOP", rawDOP.value);
			addValue(resultMap, CommonSourceProperties._GPS.DOP + "_rawMeasureMode", measureModeRaw.value);
		}

		public void ExtractDirection(IDictionary<string, object> resultMap, addValueHandler addValue, GpsDirectory gps)
		{
			var directionRef = TrackingReader.GetValues(gps, GpsDirectory.TagImgDirectionRef);
			var direction = TrackingReader.GetValues(gps, GpsDirectory.TagImgDirection);

			if (directionRef.value == null && direction.value == null)
				return;

			// With one part missing, the null side concatenates as empty, leaving just the present
			// value; with both, they are joined by ", ".
			var directionWithRef = directionRef.value == null || direction.value == null ? $"{direction.valueRead}{directionRef.valueRead}" : $"{direction.valueRead}, {directionRef.valueRead}";

			addValue(resultMap, CommonSourceProperties._GPS.Direction, directionWithRef);
		}

		public void ExtractGpsDateInLocalTime(IDictionary<string, object> resultMap, addValuesHandler addValues, GpsDirectory gps)
		{
			if (gps == null)
				return;
			// The GPS date is treated as UTC and converted to this machine's local zone; the stamp
			// tags are consumed only when it is found.
			if (gps.TryGetGpsDate(out var gpsTimeUTC))
			{
				var dateStampInfo = TrackingReader.GetValues(gps, GpsDirectory.TagDateStamp);
				var timeStampInfo = TrackingReader.GetValues(gps, GpsDirectory.TagTimeStamp);
				// string.Join treats a null element as empty, so with one description missing the
				// empty separator leaves only the other.
				var dateWithTime = string.Join(dateStampInfo.valueRead == null || timeStampInfo.valueRead == null ? "" : ", ", new[] { dateStampInfo.valueRead, timeStampInfo.valueRead });
				addValues(resultMap, CommonSourceProperties._GPS.Created, (dateWithTime, gpsTimeUTC.ToLocalTime()));
			}
		}

		public IEnumerable<(Directory Directory, Tag Tag, (object value, string valueRead) valueInfo)> Remaining()
		{
			return TrackingReader.Remaining();
		}
	}
}
