/*
 * Wraps a fixed list of metadata directories and records each tag read through GetValues as a
 * (directory, tag) pair. Values come back normalized: empty strings and blank descriptions become
 * null, and rationals become doubles. Remaining lists the tags of all directories that were never
 * recorded as read.
 */
using MetadataExtractor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.FileParsers.ImageMetadata
{
    public class TrackingValueReader : ITrackingValueReader
    {
        public IReadOnlyList<Directory> Directories { get; }
        /// <summary>
        /// A tag read twice is recorded twice; lookups scan this list from start to end.
        /// </summary>
        public List<(Directory directory, int tagType)> ConsumedTags { get; }

        public TrackingValueReader(IReadOnlyList<Directory> directories)
        {
            Directories = directories ?? throw new ArgumentNullException(nameof(directories));
            ConsumedTags = new List<(Directory directory, int tagType)>();
        }

        public (object val, string desc) GetValues<T>(T directory, int tagType, bool consume = true)
            where T : Directory
        {
            // A tag must have a known name as well as be present. Stored tags without a name
            // always return (null, null) and are never marked consumed.
            if (directory?.HasTagName(tagType) == true && directory?.ContainsTag(tagType) == true)
            {
                // The tag is marked consumed before its value is normalized, so it counts as
                // consumed even when the result turns out null.
                if (consume) addConsumed(directory, tagType);
                var val = directory.GetObject(tagType);
                var desc = directory?.GetDescription(tagType);
                if (val is StringValue valStr)
                {
                    // An empty string value becomes null; any other string value is decoded to a
                    // string.
                    if (valStr.Bytes?.Length == 0) val = null;
                    else val = valStr.ToString();
                }
                // Rationals become doubles, e.g. 3/2 becomes 1.5.
                if (val is Rational rat) val = rat.ToDouble();
                if (string.IsNullOrWhiteSpace(desc)) desc = null;
                return (val, desc);
            }
            return (null, null);
        }

        private void addConsumed(Directory directory, int tagType)
        {
            if (directory != null)
            {
                ConsumedTags.Add((directory, tagType));
            }
        }

        /// <summary>
        /// For each directory, selects the tags not yet recorded for that directory and reads them
        /// with consume set to false, so calling Remaining does not change the tracking state. The
        /// results are grouped by tag object and the first of each group is kept. Every tag scans
        /// the whole ConsumedTags list.
        /// </summary>
        public IEnumerable<(Directory directory, Tag tag, (object val, string desc) raw)> Remaining() => 
            Directories.SelectMany(_ => _.Tags.Where(t => !ConsumedTags.Any(c => c.directory == _ && c.tagType == t.Type))
            .Select(t => (_, t, GetValues(_, t.Type, false))))
            .Select(c => c)
            .GroupBy(c => c.t)
            .Select(c => c.FirstOrDefault());
    }
}
