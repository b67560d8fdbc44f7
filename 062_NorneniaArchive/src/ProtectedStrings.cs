// Hidden string table: decodes nothing. Every call throws NotSupportedException naming the id; no plain
// text stands in for a hidden string.
using System;

internal static class ProtectedStrings
{
    public static string Get(int id)
    {
        throw new NotSupportedException("Hidden string " + id + " (ProtectedStrings) is not available: the string table is not in the repository.");
    }
}
