using System.Data;

namespace Nornenia.DB.Data
{
    public static class DataRecordExtensions
    {
        /// <summary>The column value converted to T (DBNull gives default(T)).</summary>
        public static T GetValue<T>(this IDataRecord record, string columnName) => Nornenia.DB.DBAccess.ConvertValue<T>(record, columnName);

        public static T ConvertValue<T>(this IDataRecord record, string columnName) => Nornenia.DB.DBAccess.ConvertValue<T>(record, columnName);
    }
}
