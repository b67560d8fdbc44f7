using System.Collections.Generic;

namespace cyroRel.Templates.Common.Arguments
{
    /// <summary>
    /// Parses the argument block at the start of a template.
    /// </summary>
    public interface IArgumentParser
    {
        /// <summary>
        /// Returns the arguments of the leading block; <paramref name="offset"/> is where the
        /// template text after the block starts (0 when there is no block).
        /// </summary>
        IDictionary<string, string> ParseArguments(string? template, out int offset);
    }
}
