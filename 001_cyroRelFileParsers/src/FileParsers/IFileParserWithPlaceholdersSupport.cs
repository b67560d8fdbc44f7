/*
 * Marks parsers that can replace placeholder text inside a file at a path.
 */
namespace cyroRel.FileParsers.FileParsers
{
    using System.Collections.Generic;

    public interface IFileParserWithPlaceholdersSupport
    {
        void ReplacePlaceholders(string path, IDictionary<string, string> placeholders);
    }
}
