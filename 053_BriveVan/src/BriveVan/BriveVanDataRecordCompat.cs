using System.Data;
using Nornenia.DB;

namespace BriveVan
{
	public static class BriveVanDataRecordCompat
	{
		public static T ConvertValue<T>(this IDataRecord record, int columnIndex) => DBAccess.ConvertValue<T>(record, columnIndex);

		public static T ConvertValue<T>(this IDataRecord record, int columnIndex, T defaultValue) => DBAccess.ConvertValue<T>(record, columnIndex, defaultValue);

		public static T ConvertValue<T>(this object value, T defaultValue) => DBAccess.ConvertValue<T>(value, defaultValue);

		public static T GetValue<T>(this IDataRecord record, int columnIndex, T defaultValue) => DBAccess.GetValue<T>(record, columnIndex, defaultValue);
	}
}
