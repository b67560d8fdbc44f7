using System;
using System.Linq;
using System.Collections.Generic;
using MetadataExtractor;

namespace cyroRel.FileParsers.ImageMetadata
{
	/// <summary>
	/// Provides access to image metadata information, and provides the ability to track
	/// metadata information that has been explicitly requested.
	/// </summary>
	/// <remarks>
	/// This class is also used for debug context, using the <see cref="Remaining"/>
	/// method in order to extract information that has been missed in our filters.
	/// </remarks>
	public class TrackingValueReader : ITrackingValueReader
	{
		public IReadOnlyList<Directory> Directories { get; }
		public List<(Directory directory, int tagType)> ConsumedTags { get; }

		public TrackingValueReader(IReadOnlyList<Directory> directories)
		{
			Directories = directories ?? throw new ArgumentNullException(nameof(directories));
			ConsumedTags = new List<(Directory directory, int tagType)>();
		}

		/// <summary>
		/// Returns (null, null) unless the tag is both named and present. Empty string values
		/// become null, rationals become double (7/2 gives 3.5), and blank descriptions become
		/// null. With consume false the tag is read without being tracked.
		/// </summary>
		public (object value, string valueRead) GetValues<T>(T directory, int tagType, bool consume = true) where T : Directory
		{
			if (directory?.HasTagName(tagType) == true &&
			  directory?.ContainsTag(tagType) == true)
			{
				// The tag counts as consumed even if its value later turns out null.
				if (consume)
					addConsumed(directory, tagType);
				object value = directory.GetObject(tagType);
				string valueRead = directory?.GetDescription(tagType);
				if (value is StringValue val)
				{
					if (val.Bytes?.Length == 0)
						value = null;
					else
						value = val.ToString();
				}
				if (value is Rational)
					value = ((Rational)value).ToDouble();
				if (string.IsNullOrWhiteSpace(valueRead))
					valueRead = null;
				return (value, valueRead);
			}
			else return (null, null);
		}

		private void addConsumed(Directory directory, int tagType)
		{
			if (directory != null)
				ConsumedTags.Add((directory, tagType));
		}

		public System.Collections.Generic.IEnumerable<(Directory Directory, Tag Tag, (object value, string valueRead) valueInfo)> Remaining()
		{
			// Keeps the tags of each directory that have no consumed entry for that directory.
			// Grouping then keeps the first entry per Tag.
			return
				Directories
					.SelectMany(directory =>
						directory
						  .Tags
						  .Where(t => !ConsumedTags.Any(c => c.directory == directory && c.tagType == t.Type))
						  .Select(t => (directory, t, GetValues(directory, t.Type, false)))
					)
					.GroupBy(c => c.Item2)
					.Select(c => c.FirstOrDefault());
		}
	}
}
