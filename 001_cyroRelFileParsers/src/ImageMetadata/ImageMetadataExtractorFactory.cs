/*
 * Builds extractors either from an image file, reading its metadata at once, or as the tag-filled
 * default.
 */
namespace cyroRel.FileParsers.ImageMetadata
{
	/// <summary>
	/// Creates an instance of <see cref="IImageMetadataExtractor"></see>
	/// </summary>
	public class ImageMetadataExtractorFactory
		: IImageMetadataExtractorFactory
	{
		public ImageMetadataExtractor Create(string imageFile)
		{
			return new ImageMetadataExtractor(imageFile);
		}

		public ImageMetadataExtractor CreateDefault()
		{
			return new ImageMetadataExtractor();
		}
	}
}
