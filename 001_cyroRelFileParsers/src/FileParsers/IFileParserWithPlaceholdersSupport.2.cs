/*
 * Replaces placeholder keys with values inside the file at a path.
 */
using System.Collections.Generic;

namespace cyroRel.FileParsers.FileParsers
{
	public interface IFileParserWithPlaceholdersSupport
	{
		void ReplacePlaceholders(string path, IDictionary<string, string> placeholders);
	}
}
