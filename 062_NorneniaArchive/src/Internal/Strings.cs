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
