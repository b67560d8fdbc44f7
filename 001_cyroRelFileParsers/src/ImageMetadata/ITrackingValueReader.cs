namespace cyroRel.FileParsers.ImageMetadata
{
    using System.Collections.Generic;
    using MetadataExtractor;

    /// <summary>
    /// GetValues consumes the value by default. Remaining has the same element shape as
    /// IImageMetadataExtractor.Remaining.
    /// </summary>
    public interface ITrackingValueReader
    {
        IReadOnlyList<Directory> Directories { get; }

        (object, string) GetValues<T>(T directory, int tagType, bool consume = true) where T : Directory;
        IEnumerable<(Directory dir, Tag tag, (object, string) value)> Remaining();
    }
}
