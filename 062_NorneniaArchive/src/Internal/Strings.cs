// Hidden string table: decodes nothing. Every call throws NotSupportedException naming the id; no plain
// text stands in for a hidden string.
using System;

namespace Internal
{
    internal static class Strings
    {
        public static string Get(int id)
        {
            throw new NotSupportedException("Hidden string " + id + " (Internal.Strings) is not available: the string table is not in the repository.");
        }
    }
}
