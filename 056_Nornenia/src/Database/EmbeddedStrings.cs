// Hidden string table: decodes nothing. Every call throws NotSupportedException naming the id; no plain
// text stands in for a hidden string.
using System;

namespace Database
{
    internal static class EmbeddedStrings
    {
        public static string ReadPrefixedString(int id)
        {
            throw new NotSupportedException("Hidden string " + id + " (Database.EmbeddedStrings) is not available: the string table is not in the repository.");
        }
    }
}
