/*
 * Chainable builder that adds index descriptors to a DBTable and skips any index it finds already
 * present.
 */
using static Nornenia.DB.DBAccess;
using System.Collections.Generic;
using System.Linq;

namespace Nornenia.DB
{
	public class DBIndexBuilder : DBTableBuilder
	{
		public DBIndexBuilder(DBTable table)
		{
			this.table = table;
		}

		public DBIndexBuilder NewIndex(DBConnectionLogger connectionLogger, bool isUnique, SortByColumn sortColumn, string indexName = null)
		{
			DBIndexBuilder res = this.NewIndex(connectionLogger, isUnique, new List<SortByColumn> { sortColumn }, indexName);

			return res;
		}

		public DBIndexBuilder NewIndex(DBConnectionLogger connectionLogger, bool isUnique, List<SortByColumn> sortColumns, string indexName = null)
		{
			List<SortByColumn> sortColumnsCopy = sortColumns;

			bool indexExists = false;
			// Without a name, an index counts as existing when its sort columns equal these in
			// sequence. SortByColumn defines no equality of its own, so instances are compared.
			// Otherwise the logger supplies a name from the table name and the space-joined column
			// names.
			if (indexName == null)
			{
				indexExists = this.table.Indexes?.Any(_ => _.SortColumns.SequenceEqual(sortColumnsCopy)) ?? false;

				if (!indexExists)
				{
					indexName = connectionLogger.GetNextIndexName(this.table.TableName, string.Join(" ", sortColumnsCopy.Select(_ => _.ColumnName)));
				}
			}
			else
			{
				// When a name is given, an existing index of that name blocks the add, whatever
				// its columns.
				indexExists = GetIndex(indexName) != null;
			}

			if (!indexExists)
			{
				this.table.Indexes.Add(new DBIndex(this.table.Owner, this.table.TableName, indexName, isUnique, sortColumnsCopy));
			}

			return this;
		}
	}
}
