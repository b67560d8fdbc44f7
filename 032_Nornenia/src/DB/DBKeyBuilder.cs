/*
 * Chainable builder that marks primary-key and foreign-key columns on one DBTable.
 */
using NorneniaUtils.Consts;
using NorneniaUtils.Lang;

namespace Nornenia.DB
{
	public class DBKeyBuilder : DBTableBuilder
	{
		public DBKeyBuilder(DBTable table)
		{
			this.table = table;
		}

		/// <summary>
		/// Clears the flag on every column first, so each call replaces the whole key, and passing
		/// no names leaves no key. An unknown name throws, and the columns before it stay marked.
		/// </summary>
		public DBKeyBuilder SetPrimaryKey(params string[] columnNames)
		{
			this.table.Columns?.ForEach(col => col.IsPrimaryKey = false);

			foreach (string cn in columnNames)
			{
				DBColumn column = this.GetColumn(cn);
				if (column == null)
				{
					throw new NorneniaArgumentException(Lang.NORNENIAUtils.WRONGDATABASELINQOPERATIONS, LangString.CreateOwnRes(Lang.NORNENIAUtils.UNKNOWNCOLUMN, cn, this.table.FullName));
				}

				column.IsPrimaryKey = true;
			}

			return this;
		}

		public DBKeyBuilder SetPrimaryKeyWithName(string primaryKeyName, params string[] columnNames)
		{
			// The key name is stored in the table's Owner2 before the columns are marked.
			this.table.Owner2 = primaryKeyName;
			DBKeyBuilder result = this.SetPrimaryKey(columnNames);
			return result;
		}

		public DBKeyBuilder SetForeignKey(string foreignKeyName, string foreignColumn, DBColumnBase referencedColumn)
		{
			return this.SetForeignKey(foreignKeyName, foreignColumn, referencedColumn, false);
		}

		/// <summary>
		/// Attaches the foreign-key record to the column found by name; a null referenced column
		/// throws ArgumentNullException.
		/// </summary>
		public DBKeyBuilder SetForeignKey(string foreignKeyName, string foreignColumn, DBColumnBase referencedColumn, bool deleteCascade)
		{
			DBColumn fkColumn = this.GetColumn(foreignColumn);
			fkColumn.ForeignKey = new DBForeignKeyColumn(foreignKeyName, fkColumn, referencedColumn ?? throw new System.ArgumentNullException(nameof(referencedColumn)), deleteCascade);

			return this;
		}
	}
}
