/*
 * Immutable entry naming one column with its sort direction and index role; the shorter
 * constructors default to ascending order and IndexColumnRole.Key.
 */
using System.ComponentModel;

namespace Nornenia.DB
{
	public class SortByColumn
	{
		private readonly string columnName;
		private readonly ListSortDirection sortOrder;
		private readonly IndexColumnRole role;

		public SortByColumn(string columnName)
				: this(columnName, ListSortDirection.Ascending)
		{
		}

		public SortByColumn(string columnName, ListSortDirection sortOrder)
				: this(columnName, sortOrder, IndexColumnRole.Key)
		{
		}

		public SortByColumn(string columnName, ListSortDirection sortOrder, IndexColumnRole role)
		{
			// A null column name throws ArgumentNullException; any other name is accepted, empty
			// included.
			this.columnName = columnName ?? throw new System.ArgumentNullException(nameof(columnName));
			this.sortOrder = sortOrder;
			this.role = role;
		}

		public string ColumnName
		{
			get { return this.columnName; }
		}

		public ListSortDirection SortOrder
		{
			get { return this.sortOrder; }
		}

		public IndexColumnRole Role
		{
			get { return this.role; }
		}
	}
}
