// Hidden string table: decodes nothing. Every call throws NotSupportedException naming the id; no plain
// text stands in for a hidden string.
using System;

namespace Nornenia.WCF
{
    /// <summary>Numbered string table used by the WCF mapping (content not in the repo).</summary>
    internal static class SID
    {
        private static string Get(int id)
        {
            throw new NotSupportedException("Hidden string SID._" + id + " is not available: the string table is not in the repository.");
        }
        public static string _4714 => Get(4714);
        public static string _4721 => Get(4721);
        public static string _4726 => Get(4726);
        public static string _4730 => Get(4730);
        public static string _4731 => Get(4731);
        public static string _4735 => Get(4735);
        public static string _4736 => Get(4736);
        public static string _4737 => Get(4737);
        public static string _4739 => Get(4739);
        public static string _4740 => Get(4740);
        public static string _4741 => Get(4741);
        public static string _4742 => Get(4742);
        public static string _4743 => Get(4743);
    }
}
