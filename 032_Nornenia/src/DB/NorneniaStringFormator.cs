namespace Nornenia.DB
{
    /// <summary>Formats of values written as SQL literals into logged scripts.</summary>
    internal static class NorneniaStringFormator
    {
        public const string NullString = "NULL";
        public const string numberFormatInfoLong = "0";
        public const string numberFormatInfoDecimalPoint = "R";
        public const string dateTimeFormatInfo = "yyyy-MM-dd HH:mm:ss";
        public const string utsFormatInfo = "yyyy-MM-dd HH:mm:ss.fff";
    }
}
