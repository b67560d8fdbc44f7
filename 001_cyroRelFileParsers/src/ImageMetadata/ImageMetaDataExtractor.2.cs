/*
 * Wraps MetadataExtractor directories in a tracking reader, so every tag read through it is
 * recorded as consumed. The Extract methods each read specific Exif or GPS tags, build display
 * text from the tag descriptions, and hand values to caller-supplied delegates that write into the
 * result map. Remaining then returns the tags no Extract call has read, so it should be called
 * after the Extract methods. An extractor is built from an image file, from an existing reader, or
 * from a built-in set of directories filled from their tag constants.
 */
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;
using Nornenia.Unify.Common.Search.Geo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static MetadataExtractor.ImageMetadataReader;
using cyroRel.Common;

namespace cyroRel.FileParsers.ImageMetadata
{
    public class ImageMetadataExtractor : IImageMetadataExtractor
    {

        /// <summary>
        /// Set only by the file constructor; it stays null for the other two.
        /// </summary>
        public string File { get; }
        public ITrackingValueReader TrackingReader { get; }
        internal ImageMetadataExtractor(string imageFile)
        {
            File = imageFile;
            // The metadata is read during construction, so a read failure surfaces from the
            // constructor.
            TrackingReader = new TrackingValueReader(ReadMetadata(imageFile));
        }

        internal ImageMetadataExtractor(ITrackingValueReader trackingReader)
        {
            TrackingReader = trackingReader ?? throw new ArgumentNullException(nameof(trackingReader));
        }

        /// <summary>
        /// Builds a fixed list of directories where every tag constant a directory type declares is
        /// present. No file is read.
        /// </summary>
        internal ImageMetadataExtractor()
        {
            TrackingReader = new TrackingValueReader(new Directory[]
            {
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
                build(new MetadataExtractor.Formats.FileSystem.FileMetadataDirectory()),
                build(new MetadataExtractor.Formats.Iptc.IptcDirectory()),
                build(new MetadataExtractor.Formats.Jfif.JfifDirectory()),
                build(new MetadataExtractor.Formats.Jfxx.JfxxDirectory()),
                build(new JpegCommentDirectory(default)),
                build(new JpegDirectory()),
            });
        }
        /// <summary>
        /// Uses reflection to find public static fields, including inherited ones, and sets each
        /// int-valued field as a tag whose value is its own number as text (a constant equal to 5
        /// gets the value "5"). Fields that are not ints give null from the "as int?" cast and are
        /// skipped.
        /// </summary>
        private T build<T>(T directory)
            where T : Directory
        {
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
            {
                int? intValue = field.GetValue(null) as int?;
                if (intValue.HasValue)
                {
                    directory.Set(intValue.Value, $"{intValue.Value}");
                }
            }

            return directory;
        }


        /// <summary>
        /// Returns the first directory of type T (or a subtype), or null when there is none.
        /// </summary>
        public T GetDirectory<T>()
            where T : Directory
        {
            return TrackingReader.Directories.OfType<T>().FirstOrDefault();
        }
        /// <summary>
        /// Reads one tag and marks it consumed. The delegate is called even when the tag is absent,
        /// and then receives (null, null).
        /// </summary>
        public void ExtractValues(string resultKey, IDictionary<string, object> resultMap, IImageMetadataExtractor.addValuesHandler addValues, int tagType, Directory dir)
        {
            var result = TrackingReader.GetValues(dir, tagType);
            addValues(resultMap, resultKey, (result.val, result.desc));
        }

        /// <summary>
        /// Tries the directories in order and stops at the first non-null orientation. Directories
        /// after it are never read, so their orientation tags stay unconsumed and show up in
        /// Remaining.
        /// </summary>
        public void ExtractOrientation(string resultKey, IDictionary<string, object> resultMap, IImageMetadataExtractor.addValuesHandler addValues, params ExifDirectoryBase[] directories)
        {
            if (directories != null)
            {
                // Orientation
                foreach (var dir in directories)
                {
                    var orientationInfo = TrackingReader.GetValues(dir, ExifDirectoryBase.TagOrientation);

                    var orientation = orientationInfo.val;
                    if (orientation != null)
                    {
                        addValues(resultMap, resultKey, (orientationInfo.val, orientationInfo.desc));
                        break;
                    }
                }
            }
        }

        public void ExtractGeoLocation(IDictionary<string, object> resultMap, IImageMetadataExtractor.addValuesHandler addValues, GpsDirectory directory)
        {
            // geo code
            var geoLocation = directory?.GetGeoLocation();
            // With no latitude/longitude pair, nothing is read through the tracking reader, so all
            // GPS position tags remain unconsumed.
            if (geoLocation is null) // may store only altitude
            {
                return;
            }

            var coordVal = new GeoPointValue()
            {
                Latitude = geoLocation.Latitude,
                Longitude = geoLocation.Longitude
            }.ToInvariantString();

            var latRef = TrackingReader.GetValues(directory, GpsDirectory.TagLatitudeRef);
            var latVal = TrackingReader.GetValues(directory, GpsDirectory.TagLatitude);
            var lonRef = TrackingReader.GetValues(directory, GpsDirectory.TagLongitudeRef);
            var lonVal = TrackingReader.GetValues(directory, GpsDirectory.TagLongitude);
            // Builds readable text from the reference and value descriptions; a null description
            // becomes an empty string in the interpolation.
            string coordText = $"{latRef.desc} {latVal.desc}, {lonRef.desc} {lonVal.desc}";
            // The pair is passed with the display text first and the invariant coordinate string
            // second.
            addValues(resultMap, CommonSourceProperties._GPS.Location, (coordText, coordVal));
        }

        public void ExtractAltitude(IDictionary<string, object> resultMap, IImageMetadataExtractor.addValueHandler addValue, GpsDirectory directory)
        {
            var altitudeRef = TrackingReader.GetValues(directory, GpsDirectory.TagAltitudeRef);
            var altitudeVal = TrackingReader.GetValues(directory, GpsDirectory.TagAltitude);
            // Output is written only when both altitude value and reference are present, but both
            // tags are marked consumed whether or not anything is written. The method writes three
            // keys: the text, "_raw" and "_refRaw".
            if (altitudeVal.val != null && altitudeRef.val != null)
            {
                var altitudeText = altitudeVal.val == null || altitudeRef.val == null ? $"{altitudeVal.desc}{altitudeRef.desc}" : $"{altitudeVal.desc}, {altitudeRef.desc}";
                addValue(resultMap, CommonSourceProperties._GPS.Altitude, altitudeText);
                addValue(resultMap, CommonSourceProperties._GPS.Altitude + "_raw", altitudeVal.val);
                addValue(resultMap, CommonSourceProperties._GPS.Altitude + "_refRaw", altitudeRef.val);
            }
        }

        public void ExtractDOP(IDictionary<string, object> resultMap, IImageMetadataExtractor.addValueHandler addValue, GpsDirectory gps)
        {
            var dopVal = TrackingReader.GetValues(gps, GpsDirectory.TagDop);
            var measureModeVal = TrackingReader.GetValues(gps, GpsDirectory.TagMeasureMode);
            if (dopVal.val == null && measureModeVal.val == null) return;

            var text = "";
            // Measure mode "2" labels the text HDOP and "3" labels it PDOP. For example, mode "2"
            // with a DOP description of "1.5" gives "HDOP: 1.5, " followed by the mode's
            // description. Any other mode just joins the mode description and the DOP description.
            if ("2" == $"{measureModeVal.val}".Trim()) // HDOP
                text = dopVal.val == null ? "HDOP: unknown, " + measureModeVal.desc : "HDOP: " + dopVal.desc + ", " + measureModeVal.desc;
            else if ("3" == $"{measureModeVal.val}".Trim()) // PDOP
                text = dopVal.val == null ? "PDOP: unknown, " + measureModeVal.desc : "PDOP: " + dopVal.desc + ", " + measureModeVal.desc;
            else
                text = dopVal.val == null || measureModeVal.val == null ? measureModeVal.desc + dopVal.desc : measureModeVal.desc + ": " + dopVal.desc;

            addValue(resultMap, CommonSourceProperties._GPS.DOP, text);
            // The raw keys are written even when one of the raw values is null; the delegate
            // decides what to do with null.
            addValue(resultMap, CommonSourceProperties._GPS.DOP + "_rawDOP", dopVal.val);
            addValue(resultMap, CommonSourceProperties._GPS.DOP + "_rawMeasureMode", measureModeVal.val);
        }

        public void ExtractDirection(IDictionary<string, object> resultMap, IImageMetadataExtractor.addValueHandler addValue, GpsDirectory gps)
        {
            // Direction
            var directionRef = TrackingReader.GetValues(gps, GpsDirectory.TagImgDirectionRef);
            var directionVal = TrackingReader.GetValues(gps, GpsDirectory.TagImgDirection);
            // Text is built when at least one of the two tags is present. With only one present,
            // its description stands alone; with both, they are joined by ", ".
            if (directionVal.val == null && directionRef.val == null) return;
            var text = directionVal.val == null || directionRef.val == null ? $"{directionVal.desc}{directionRef.desc}" : $"{directionVal.desc}, {directionRef.desc}";
            addValue(resultMap, CommonSourceProperties._GPS.Direction, text);
        }

        public void ExtractGpsDateInLocalTime(IDictionary<string, object> resultMap, IImageMetadataExtractor.addValuesHandler addValues, GpsDirectory gps)
        {
            if (gps is null) return;
            // Date/Time
            if (gps.TryGetGpsDate(out var gpsDate))
            {
                var gpsDateVal = TrackingReader.GetValues(gps, GpsDirectory.TagDateStamp);
                var gpsTimeVal = TrackingReader.GetValues(gps, GpsDirectory.TagTimeStamp);
                // The separator is ", " only when both descriptions exist; string.Join renders a
                // null element as empty, so a single description stands alone.
                var text = string.Join(
                    gpsDateVal.desc == null || gpsTimeVal.desc == null ? "" : ", ",
                    gpsDateVal.desc, gpsTimeVal.desc);
                // The parsed GPS date is converted with ToLocalTime, so the stored value depends
                // on the time zone of the machine that runs it.
                addValues(resultMap, CommonSourceProperties._GPS.Created, (text, gpsDate.ToLocalTime()));
            }
        }

        /// <summary>
        /// Returns whatever the tracking reader has not yet seen read, so the result depends on
        /// which Extract methods ran before.
        /// </summary>
        public IEnumerable<(Directory directory, Tag tag, (object val, string desc) raw)> Remaining() => TrackingReader.Remaining();

    }
}
