/*
 * SQL text pieces that logged scripts use to write values as literals.
 */
namespace Nornenia.DB
{
    /// <summary>SQL snippets of the logged scripts.</summary>
    internal static class Resources
    {
        public const string ConstSQLTrue = "1";
        public const string ConstSQLFalse = "0";
        /// <summary>
        /// {0} takes the value already formatted as in NorneniaStringFormator.dateTimeFormatInfo,
        /// so both patterns line up.
        /// </summary>
        public const string ToDateText = "TO_DATE('{0}', 'YYYY-MM-DD HH24:MI:SS')";
        public const string ToUTSDateTimeText = "TO_TIMESTAMP('{0}', 'YYYY-MM-DD HH24:MI:SS.FF3')";
        public const string BinaryPrepend = "(select 'x01' as Data from dual union select '";
    }
}
