/*
 * Records a foreign-key link. The base identity copies owner, table and column name from the
 * referencing column, while the constraint name, referenced column and delete-cascade flag stay
 * read-only.
 */
namespace Nornenia.DB
{
	[System.Serializable]
	public class DBForeignKeyColumn : DBColumnBase
	{
		public DBForeignKeyColumn(string foreignKeyName, DBColumnBase foreignColumn, DBColumnBase referencedColumn, bool deleteCascade)
			: base(foreignColumn.Owner, foreignColumn.TableName, foreignColumn.ColumnName)
		{
			this.ForeignKeyName = foreignKeyName;
			this.ReferencedColumn = referencedColumn;
			this.DeleteCascade = deleteCascade;
		}

		public string ForeignKeyName { get; }

		public DBColumnBase ReferencedColumn { get; }

		public bool DeleteCascade { get; }
	}
}
