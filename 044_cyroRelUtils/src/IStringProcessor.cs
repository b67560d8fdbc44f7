/*
 * Splits multi-line text into lines and cuts lines over a maximum length, marking each cut with a
 * suffix and prefix of "..." by default.
 */
using System.Collections.Generic;

namespace cyroRel.Utils
{
    public interface IStringProcessor
    {
        IEnumerable<string> SplitMultiline(string multilineString);

        IEnumerable<string> SplitLongLines(IEnumerable<string> input, int maxLength, string splitSuffix = "...", string splitPrefix = "...");
    }
}
