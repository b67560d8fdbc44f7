/*
 * Reads tag values per directory, with a consume flag that defaults to true, and lists the
 * remaining directory, tag and value triples.
 */
namespace cyroRel.FileParsers.ImageMetadata
{
    using System.Collections.Generic;
    using MetadataExtractor;

    public interface ITrackingValueReader
    {
        IReadOnlyList<Directory> Directories { get; }

        (object value, string valueRead) GetValues<T>(T directory, int tagType, bool consume = true) where T : Directory;
        IEnumerable<(Directory Directory, Tag Tag, (object value, string valueRead) valueInfo)> Remaining();
    }
}
