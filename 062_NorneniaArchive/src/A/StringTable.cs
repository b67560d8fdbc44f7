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
