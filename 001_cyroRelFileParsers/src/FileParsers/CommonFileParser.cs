/*
 * Records a file's name and, when the file exists, its timestamps, attributes and length into a
 * caller-supplied map, reporting problems through the error list instead of throwing.
 */
using cyroRel.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Serilog;
using MetadataExtractor.Formats.Exif;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using MetadataExtractor;
using Nornenia.Unify.Common.Search.Geo;
using cyroRel.FileParsers.FileParsers;
using cyroRel.FileParsers.ImageMetadata;

namespace cyroRel.FileParsers.FileParsers
{
	public class CommonFileParser : ICommonFileParser
	{
		public string ReadCommonFileProperties(string path, IDictionary<string, object> result, IList<Exception> errors)
		{
			if (result == null)
				throw new ArgumentNullException(nameof(result));
			if (errors == null)
				throw new ArgumentNullException(nameof(errors));

			var name = safeGetFileName(path, errors);
			// An empty name, as for a path ending in a separator, falls back to the whole path;
			// Add throws if the map already holds this key.
			result.Add("File.Name", string.IsNullOrEmpty(name) ? path : name);
			if (name != null)
			{
				try
				{
					var f = new FileInfo(path);
					// A missing file is not an error: only File.Name is recorded.
					if (f.Exists)
					{
						result.Add("File.CreationTime", f.CreationTime);
						result.Add("File.CreationTimeUtc", f.CreationTimeUtc);
						result.Add("File.LastWriteTime", f.LastWriteTime);
						result.Add("File.LastWriteTimeUtc", f.LastWriteTimeUtc);
						result.Add("File.LastAccessTime", f.LastAccessTime);
						result.Add("File.LastAccessTimeUtc", f.LastAccessTimeUtc);
						result.Add("File.Attributes", f.Attributes);
						result.Add("File.Length", f.Length);
					}
				}
				catch (Exception error)
				{
					errors.AddError(() => throw new Exception("Error reading file infos from: " + path.ToStringEx(), error));
				}
			}
			return name;
		}

		/// <summary>
		/// Returns null and records the exception when the name cannot be taken from the path,
		/// which makes the caller skip all further reading.
		/// </summary>
		private string safeGetFileName(string path, IList<Exception> errors)
		{
			try
			{
				return Path.GetFileName(path);
			}
			catch (Exception error)
			{
				errors.AddError(() => throw new Exception("Invalid file name: " + path.ToStringEx(), error));
				return null;
			}
		}
	}
}
