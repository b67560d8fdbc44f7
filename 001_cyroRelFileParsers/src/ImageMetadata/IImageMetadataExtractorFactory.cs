/*
 * Creates extractors, either for an image file path or as a default.
 */
namespace cyroRel.FileParsers.ImageMetadata
{
    public interface IImageMetadataExtractorFactory
    {
        ImageMetadataExtractor Create(string imageFile);

        ImageMetadataExtractor CreateDefault();
    }
}
