/*
 * Declares the extractor that ImageFileParser drives. It gives typed access to metadata
 * directories, dedicated extractions for orientation and GPS values, and a listing of the
 * remaining tags. Values are written through callbacks rather than directly, so the caller decides
 * how keys are stored.
 */
namespace cyroRel.FileParsers.ImageMetadata
{
    using System.Collections.Generic;
    using MetadataExtractor;
    using MetadataExtractor.Formats.Exif;

    public delegate void addValueHandler(IDictionary<string, object> result, string key, object value);
    /// <summary>
    /// Takes a raw value and a display value together; ImageFileParser stores them under a key and
    /// under that key plus "_raw".
    /// </summary>
    public delegate void addValuesHandler(IDictionary<string, object> result, string key, (object raw, object value) v);

    public interface IImageMetadataExtractor
    {
        T GetDirectory<T>() where T : Directory;

        void ExtractValues(string resultKey, IDictionary<string, object> resultMap, addValuesHandler addValues, int tagType, Directory dir);
        void ExtractOrientation(string resultKey, IDictionary<string, object> resultMap, addValuesHandler addValues, params ExifDirectoryBase[] directories);
        void ExtractGeoLocation(IDictionary<string, object> resultMap, addValuesHandler addValues, GpsDirectory directory);
        void ExtractAltitude(IDictionary<string, object> resultMap, addValueHandler addValue, GpsDirectory directory);
        void ExtractDOP(IDictionary<string, object> resultMap, addValueHandler addValue, GpsDirectory gps);
        void ExtractDirection(IDictionary<string, object> resultMap, addValueHandler addValue, GpsDirectory gps);
        void ExtractGpsDateInLocalTime(IDictionary<string, object> resultMap, addValuesHandler addValues, GpsDirectory gps);

        IEnumerable<(Directory Directory, Tag Tag, (object value, string valueRead) valueInfo)> Remaining();
    }
}
