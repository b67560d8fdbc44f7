/*
 * Splits text into lines and cuts overlong lines into marked pieces; both methods are lazy
 * iterators, so nothing runs until the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace cyroRel.Utils
{
    /// <summary>
    /// Immutable class that splits strings in a defined way.
    /// </summary>
    public class StringProcessor : IStringProcessor
    {
        public IEnumerable<string> SplitMultiline(string multilineString)
        {
            if (multilineString != null)
            {
                // The added line break makes a trailing newline yield a final empty line, and
                // makes an empty string yield one empty line instead of none; null yields nothing.
                using (StringReader reader = new StringReader(multilineString + Environment.NewLine))
                    for (string l = reader.ReadLine(); l != null; l = reader.ReadLine())
                        yield return l;
            }
        }

        public IEnumerable<string> SplitLongLines(
            IEnumerable<string> input,
            int maxLength, // inclusive!
            string splitSuffix = "...",
            string splitPrefix = "...")
        {
            // Because this is an iterator, these checks only throw once enumeration starts, not at
            // the call. maxLength must exceed the prefix and suffix lengths together so that every
            // piece carries at least one new character.
            if (splitPrefix == null) throw new ArgumentNullException(nameof(splitPrefix));
            if (splitSuffix == null) throw new ArgumentNullException(nameof(splitSuffix));
            if (maxLength <= (splitPrefix.Length + splitSuffix.Length)) throw new ArgumentOutOfRangeException(nameof(maxLength), maxLength, string.Format("{0} must be greater than {1}: {2}", nameof(maxLength), splitPrefix.Length + splitSuffix.Length, new { maxLength, splitPrefix, splitSuffix }.FormatParameters()));

            if (input != null)
            {
                foreach (var inputLine in input)
                {
                    string line = inputLine;
                    // Null entries and lines no longer than maxLength pass through unchanged.
                    if (line == null || line.Length <= maxLength)
                    {
                        yield return line;
                        continue;
                    }

                    // Example with maxLength 10 and both markers "...": a 20-character line yields
                    // four pieces that carry 7, 4, 4 and 5 of the original characters, each piece
                    // at most 10 long.
                    do // for each line
                    {
                        // Yield next line
                        string longLine = line.Substring(0, maxLength - splitSuffix.Length) + splitSuffix;
                        yield return longLine;

                        // continue with remaining text
                        string remaining = splitPrefix + line.Substring(maxLength - splitSuffix.Length);
                        if (remaining.Length <= maxLength)
                        {
                            yield return remaining; // last remaining line
                            break;
                        }
                        else
                        {
                            line = remaining; // still to long, continue splitting
                        }
                    }
                    while (true);
                }
            }
        }
    }
}
