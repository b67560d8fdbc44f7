/*
 * Creates ImageMetadataExtractor instances, either from an image file or from the built-in set of
 * directories.
 */
namespace cyroRel.FileParsers.ImageMetadata;

public interface IImageMetadataExtractorFactory
{
    /// <summary>
    /// Create extractor using <see cref="MetadataExtractor.ImageMetadataReader"/>.
    /// </summary>
    /// <param name="imageFile"></param>
    /// <returns></returns>
    ImageMetadataExtractor Create(string imageFile);

    /// <summary>
    /// Builds an extractor whose directories hold every declared tag, with each tag's value being
    /// its own number as text. No file is read.
    /// </summary>
    ImageMetadataExtractor CreateDefault();
}

public class ImageMetadataExtractorFactory : IImageMetadataExtractorFactory
{
    public ImageMetadataExtractor Create(string imageFile) => new ImageMetadataExtractor(imageFile);

    public ImageMetadataExtractor CreateDefault() => new ImageMetadataExtractor();
}
