/*
 * Declares the contract that ImageFileParser uses to pull metadata. It offers typed directory
 * lookup, extraction of specific values written back through caller-supplied add delegates, and
 * enumeration of the remaining tags.
 */
using System.Collections.Generic;
using MetadataExtractor;
using MetadataExtractor.Formats.Xmp;
using MetadataExtractor.Formats.Exif;

namespace cyroRel.FileParsers.ImageMetadata
{
    public delegate void addValueHandler(IDictionary<string, object> result, string key, object value);

    /// <summary>
    /// Receives a value as a raw and formatted pair; ImageFileParser's handler stores them under
    /// key and key + "_raw".
    /// </summary>
    public delegate void addValuesHandler(IDictionary<string, object> result, string key, (object raw, object val) v);
    
    public interface IImageMetadataExtractor
    {
        T GetDirectory<T>() where T : Directory;

        void ExtractValues(string resultKey, IDictionary<string, object> resultMap, addValuesHandler addValues,
            int tagType, Directory dir);

        void ExtractOrientation(string resultKey, IDictionary<string, object> resultMap, addValuesHandler addValues,
            params ExifDirectoryBase[] directories);

        void ExtractGeoLocation(IDictionary<string, object> resultMap, addValuesHandler addValues, GpsDirectory directory);

        void ExtractAltitude(IDictionary<string, object> resultMap, addValueHandler addValue, GpsDirectory directory);

        void ExtractDOP(IDictionary<string, object> resultMap, addValueHandler addValue, GpsDirectory gps);

        void ExtractDirection(IDictionary<string, object> resultMap, addValueHandler addValue, GpsDirectory gps);

        void ExtractGpsDateInLocalTime(IDictionary<string, object> resultMap, addValuesHandler addValues, GpsDirectory gps);
        
        /// <summary>
        /// Yields each remaining tag with its directory and a raw and formatted value pair, which
        /// ImageFileParser stores under custom keys.
        /// </summary>
        IEnumerable<(Directory Dir, Tag Tag, (object raw, string val) Values)> Remaining();
    }
}
