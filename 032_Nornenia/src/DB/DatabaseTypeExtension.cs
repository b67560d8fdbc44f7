/*
 * Extension helpers that classify a DatabaseType and parse one from text.
 */
using System;

namespace Nornenia.DB {
	public static class DatabaseTypeExtension {
		public static bool IsMSSQL(this DatabaseType typeOfDb) {
			return (typeOfDb == DatabaseType.SQLSERVER);
		}

		public static bool IsOracle(this DatabaseType typeOfDb) {
			return ((typeOfDb == DatabaseType.ORACLE) || (typeOfDb == DatabaseType.MS_ORACLE) || (typeOfDb == DatabaseType.ORA_ORACLE));
		}

		/// <summary>
		/// Null or empty text gives NONE; other text is parsed ignoring case, so "oracle" gives
		/// ORACLE and an unknown name throws ArgumentException.
		/// </summary>
		public static DatabaseType DatabaseTypeFromString(string databaseType) {
			if (String.IsNullOrEmpty(databaseType))
				return DatabaseType.NONE;
			else
				return (DatabaseType)Enum.Parse(typeof(DatabaseType), databaseType, true);
		}
	}
}
