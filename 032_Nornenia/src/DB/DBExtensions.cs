/*
 * Extension methods that take a lambda selecting a ColumnInfo from a NorneniaDBTableInfo. Each
 * method compiles the lambda anew and runs it against the given table object, then turns the
 * result into a column descriptor or into sort entries.
 */
using System;
using System.Linq.Expressions;

namespace Nornenia.DB
{
	public static class DBExtensions
	{
		public static DBColumnBase ToDBColumnBase<TabInfo>(this TabInfo tab, Expression<Func<TabInfo, ColumnInfo>> col)
			where TabInfo : NorneniaDBTableInfo
		{
			ColumnInfo ci = col.Compile().Invoke(tab);
			return DBColumnBase.FromColumnInfo(tab.TableName, ci);
		}

		public static SortByColumn ToSortBy<TabInfo>(this TabInfo tab, Expression<Func<TabInfo, ColumnInfo>> col, System.ComponentModel.ListSortDirection sortOrder = System.ComponentModel.ListSortDirection.Ascending)
				where TabInfo : NorneniaDBTableInfo
		{
			ColumnInfo ci = col.Compile().Invoke(tab);
			return new SortByColumn(ci.Name, sortOrder);
		}

		/// <summary>
		/// Every column is sorted ascending. The list keeps argument order and is empty when no
		/// expressions are passed.
		/// </summary>
		public static System.Collections.Generic.List<SortByColumn> ToSortBy<TabInfo>(this TabInfo tab, params Expression<Func<TabInfo, ColumnInfo>>[] columns)
				where TabInfo : NorneniaDBTableInfo
		{
			System.Collections.Generic.List<SortByColumn> res = new System.Collections.Generic.List<SortByColumn>();

			foreach (Expression<Func<TabInfo, ColumnInfo>> e in columns)
			{
				ColumnInfo ci = e.Compile().Invoke(tab);
				res.Add(new SortByColumn(ci.Name));
			}

			return res;
		}
	}
}
