// Added for the build (issue 12): the string-table decoder that 056 calls
// (Database.EmbeddedStrings.ReadPrefixedString) is declared nowhere in the repo. It is declared with
// the signature its callers use and decodes nothing: every call throws NotSupportedException
// naming the id. No plain text stands in for a hidden string.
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
