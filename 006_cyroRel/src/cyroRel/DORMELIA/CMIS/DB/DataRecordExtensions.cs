using System.Data;
using Nornenia.DB;

namespace cyroRel.DORMELIA.CMIS.DB;

/// <summary>
/// The row readers call Nornenia.DB's GetValue/ConvertValue as extension methods of the data
/// record (in 032's Nornenia.DB they are plain static methods of DBAccess).
/// Only the calls made here; each hands on to DBAccess.
/// </summary>
internal static class DataRecordExtensions
{
  /// <summary>The value of the column cast to T (DBNull gives default).</summary>
  public static T GetValue<T>(this IDataRecord record, int columnIndex) => DBAccess.GetValue<T>(record, columnIndex);

  /// <summary>The value of the column converted to T (for provider types that differ, e.g. decimal for Int64).</summary>
  public static T ConvertValue<T>(this IDataRecord record, int columnIndex) => DBAccess.ConvertValue<T>(record, columnIndex);

  /// <summary>The value of the column cast to T; <paramref name="defaultValue"/> for DBNull.</summary>
  public static T GetValue<T>(this IDataRecord record, int columnIndex, T defaultValue) => DBAccess.GetValue<T>(record, columnIndex, defaultValue);

  public static T ConvertValue<T>(this IDataRecord record, int columnIndex, T defaultValue) => DBAccess.ConvertValue<T>(record, columnIndex, defaultValue);
}
