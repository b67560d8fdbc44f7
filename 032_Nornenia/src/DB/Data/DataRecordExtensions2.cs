using System.Data;

namespace Nornenia.DB.Data
{
    public static class DataRecordExtensions2
    {
        /// <summary>The column value converted to T, or <paramref name="defaultValue"/> for DBNull.</summary>
        public static T GetValue<T>(this IDataRecord record, string columnName, T defaultValue) => Nornenia.DB.DBAccess.ConvertValue<T>(record, columnName, defaultValue);

        /// <summary>An enum stored by name; DBNull, empty or unknown names give <paramref name="defaultValue"/>.</summary>
        public static T GetStringEnum<T>(this IDataRecord record, string columnName, T defaultValue) where T : struct
        {
            string text = Nornenia.DB.DBAccess.ConvertValue<string>(record, columnName, null);
            return !string.IsNullOrEmpty(text) && System.Enum.TryParse(text, true, out T value) ? value : defaultValue;
        }
    }
}
