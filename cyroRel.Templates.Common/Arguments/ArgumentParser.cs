using System;
using System.Collections.Generic;

namespace cyroRel.Templates.Common.Arguments
{
    /// <summary>
    /// Template arguments are written as a leading comment block (the page-argument form of #Script):
    /// <code>
    /// &lt;!--
    /// subject: Document {{ t('docName') }} changed
    /// --&gt;
    /// body...
    /// </code>
    /// One "key: value" per line, split at the first ':'; lines without ':' are skipped. The value
    /// is the raw argument template, rendered later by the renderer.
    /// </summary>
    public class ArgumentParser : IArgumentParser
    {
        private const string BlockStart = "<!--";
        private const string BlockEnd = "-->";

        /// <inheritdoc/>
        public IDictionary<string, string> ParseArguments(string? template, out int offset)
        {
            var arguments = new Dictionary<string, string>();
            offset = 0;
            if (string.IsNullOrEmpty(template))
            {
                return arguments;
            }

            // Only a block at the very start (after whitespace) holds arguments.
            var start = 0;
            while (start < template.Length && char.IsWhiteSpace(template[start]))
            {
                start++;
            }

            if (string.CompareOrdinal(template, start, BlockStart, 0, BlockStart.Length) != 0)
            {
                return arguments;
            }

            var end = template.IndexOf(BlockEnd, start + BlockStart.Length, StringComparison.Ordinal);
            if (end < 0)
            {
                return arguments;
            }

            var block = template.Substring(start + BlockStart.Length, end - start - BlockStart.Length);
            foreach (var rawLine in block.Split('\n'))
            {
                var line = rawLine.Trim();
                var colon = line.IndexOf(':');
                if (colon <= 0)
                {
                    continue;
                }

                arguments[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }

            // The template text starts after the block and the line break that ends it.
            offset = end + BlockEnd.Length;
            if (offset < template.Length && template[offset] == '\r')
            {
                offset++;
            }

            if (offset < template.Length && template[offset] == '\n')
            {
                offset++;
            }

            return arguments;
        }
    }
}
