/*
 * Builds image metadata extractors, either for a file or a default.
 */
namespace cyroRel.FileParsers.ImageMetadata
{
    public interface IImageMetadataExtractorFactory
    {
        ImageMetadataExtractor Create(string imageFile);
        ImageMetadataExtractor CreateDefault();
    }
}
