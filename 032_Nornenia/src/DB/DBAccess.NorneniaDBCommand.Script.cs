using System;
using System.Globalization;
using System.Text;

namespace Nornenia.DB
{
    public partial class DBAccess
    {
        public partial class NorneniaDBCommand
        {
            private static bool IsNull(object value) => value == null || value == DBNull.Value;

            /// <summary>Text for a quoted literal: single quotes doubled; null gives an empty text.</summary>
            private static string ReplaceQuote(object value, bool national)
                => IsNull(value) ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''");

            /// <summary>An integer literal, or NULL.</summary>
            private static string ReplaceForZero(object value)
                => IsNull(value) ? NorneniaStringFormator.NullString : Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);

            /// <summary>A floating-point literal (round-trip form), or NULL.</summary>
            private static string ReplaceForFloatingPoint(object value)
                => IsNull(value) ? NorneniaStringFormator.NullString : Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);

            /// <summary>A decimal literal, or NULL.</summary>
            private static string ReplaceForDecimal(object value)
                => IsNull(value) ? NorneniaStringFormator.NullString : Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);

            /// <summary>1 or 0 (any non-zero number is true), or NULL.</summary>
            private static string ReplaceForBoolean(object value)
                => IsNull(value) ? NorneniaStringFormator.NullString : intAsValid(value);

            /// <summary>A SQL Server datetime literal ('yyyy-MM-ddTHH:mm:ss.fff'), or NULL.</summary>
            private static string ReplaceDateTimeForSqlServer(object value)
                => IsNull(value) ? NorneniaStringFormator.NullString : "'" + Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";

            /// <summary>An Oracle TO_TIMESTAMP literal, or NULL.</summary>
            private static string ReplaceDateTimeForOracle(object value) => uTSDateTimeAsValid(value);

            /// <summary>A SQL Server binary literal (0x...), or NULL.</summary>
            private static string ReplaceForSqlServerByteArray(object value) => BinaryToHexStringWithoutQuotes(value);

            /// <summary>An Oracle HEXTORAW literal, or NULL.</summary>
            private static string ReplaceForOracleBinary(object value) => BinaryToHexString(value, out _);

            /// <summary>A BLOB value; long values come back as a union in <paramref name="prepend"/>.</summary>
            private static string CreateBlob(object value, out StringBuilder prepend, bool multipleSelects, string tableAlias)
                => BinaryToHexString(value, out prepend, multipleSelects, tableAlias);
        }
    }
}
