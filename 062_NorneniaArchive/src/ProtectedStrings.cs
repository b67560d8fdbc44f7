using System;

internal static class ProtectedStrings
{
    public static string Get(int id)
    {
        throw new NotSupportedException("Hidden string " + id + " (ProtectedStrings) is not available: the string table is not in the repository.");
    }
}
