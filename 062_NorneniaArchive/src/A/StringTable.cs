// Hidden string table: decodes nothing. Every call throws NotSupportedException naming the id; no plain
// text stands in for a hidden string.
using System;

namespace A
{
    internal static class StringTable
    {
        public static string Get(int id)
        {
            throw new NotSupportedException("Hidden string " + id + " (A.StringTable) is not available: the string table is not in the repository.");
        }
    }
}
