// Hidden string table: decodes nothing. Every call throws NotSupportedException naming the id; no plain
// text stands in for a hidden string.
using System;

namespace Nornenia.Archive
{
    internal static partial class NorneniaArchiveAccessClient
    {
        public static string Translate(int id)
        {
            throw new NotSupportedException("Hidden string " + id + " (NorneniaArchiveAccessClient.Translate) is not available: the string table is not in the repository.");
        }
    }
}
