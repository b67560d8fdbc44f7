/*
 * Reads tag values from metadata directories as raw and formatted pairs, with a consume flag
 * defaulting to true, and lists the remaining tags.
 */
using System.Collections.Generic;
using MetadataExtractor;

namespace cyroRel.FileParsers.ImageMetadata
{
    public interface ITrackingValueReader
    {
	    IReadOnlyList<Directory> Directories { get;  }
		(object raw, string val) GetValues<T>(T directory, int tagType, bool consume = true) where T : Directory;
		IEnumerable<(Directory Dir, Tag Tag, (object raw, string val) Values)> Remaining();
    }
}
