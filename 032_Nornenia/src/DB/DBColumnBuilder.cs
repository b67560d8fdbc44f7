/*
 * Chainable builder that changes column settings of one DBTable. Identity is kept on a single
 * column by clearing it on every column before a new one is set.
 */
namespace Nornenia.DB
{
	public class DBColumnBuilder : DBTableBuilder
	{
		public DBColumnBuilder(DBTable table)
		{
			this.table = table;
		}

		public DBColumnBuilder SetDefaultValue(string columnName, string defaultValue)
		{
			this.GetColumn(columnName).DefaultValue = defaultValue;
			return this;
		}

		public DBColumnBuilder SetIdentity(string columnName, int increment = 1, int seed = 1, OraclePrimaryKeyGenerationInfo oraclePrimaryKeyGenerationInfo = null)
		{
			this.ClearIdentity();

			DBColumn column = this.GetColumn(columnName);
			// When no column is found, identity stays cleared on all columns.
			if (column == null)
			{
				return this;
			}

			bool resultIndity = column.EnableIdentity(increment, seed, oraclePrimaryKeyGenerationInfo);
			return this;
		}

		public DBColumnBuilder ClearIdentity()
		{
			this.table.Columns?.ForEach(col => col.DisableIdentity());

			return this;
		}
	}
}
