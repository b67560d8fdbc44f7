/*
 * Immutable description of a table index: its name, its uniqueness and an ordered list of sort
 * columns, with the table identity held by DBTableBase. Both constructors validate the table name
 * through the base class and throw ArgumentNullException for a null index name or column list.
 */
using System;
using System.Collections.Generic;

namespace Nornenia.DB
{
	public class DBIndex : DBTableBase
	{
		private readonly bool isUnique;
		private readonly string indexName;
		private readonly List<SortByColumn> sortColumns;

		public DBIndex(string fullTableName, string indexName, bool isUnique, List<SortByColumn> sortColumns)
				: base(fullTableName)
		{
			this.indexName = indexName ?? throw new ArgumentNullException(nameof(indexName));
			this.isUnique = isUnique;
			this.sortColumns = sortColumns ?? throw new ArgumentNullException(nameof(sortColumns));
		}

		public DBIndex(string owner, string name, string indexName, bool isUnique, List<SortByColumn> sortColumns)
				: base(owner, name)
		{
			this.indexName = indexName ?? throw new ArgumentNullException(nameof(indexName));
			this.isUnique = isUnique;
			this.sortColumns = sortColumns ?? throw new ArgumentNullException(nameof(sortColumns));
		}

		public bool IsUnique
		{
			get { return this.isUnique; }
		}

		public string IndexName
		{
			get { return this.indexName; }
		}

		/// <summary>
		/// Returns the very list passed in, so changes made to it through this property or by the
		/// caller alter the index.
		/// </summary>
		public List<SortByColumn> SortColumns
		{
			get { return this.sortColumns; }
		}
	}
}
