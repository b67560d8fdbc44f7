/*
 * Groups and sorts Infragistics data records by the display name of their lock user. Grouping
 * reads LockUser.DisplayName from each record's LockListItemViewModel, and Compare orders users,
 * or cells holding users, by display name and then by ID.
 */
using Infragistics.Windows.DataPresenter;
using Nornenia.Unify.Common;
using System.Collections;

namespace cyroRel.Forms.Controls.LockList
{
	public class LockUserGroupByEvaluator : IGroupByEvaluator, IComparer
	{
		public IComparer? SortComparer
		{
			get { return null; }
		}

        public bool DoesGroupContainRecord(GroupByRecord groupByRecord, DataRecord record)
        {
            var x = record?.DataItem as LockListItemViewModel;
            var s = groupByRecord?.Value as string;
            // Two null names compare equal, so records without a lock user fall into the group
            // whose value is null.
            var result = string.Compare(s, x?.LockUser?.DisplayName) == 0;
            return result;
		}

        public object? GetGroupByValue(GroupByRecord groupByRecord, DataRecord record)
        {
            var x = record?.DataItem as LockListItemViewModel;
            var name = x?.LockUser?.DisplayName;

            // The description and the group value are the record's lock user name, null when the
            // record has no lock user.
            groupByRecord.Description = name;
            return name;
        }

        public int Compare(object? x, object? y)
		{
			var user = x as UnifyUser ?? y as UnifyUser;
			if (user is not null)
			{
				return compare(x as UnifyUser, y as UnifyUser);
			}
			else
			{
				var aCell = x as Cell;
				var bCell = y as Cell;

				var aUnifyUser = (x as Cell)?.Value as UnifyUser;
				var bUnifyUser = bCell?.Value as UnifyUser;

				if (aUnifyUser is not null || bUnifyUser is not null)
				{
					return compare(aUnifyUser, bUnifyUser);
				}
				else
				{
					return 0;
				}
			}
		}

		static int compare(UnifyUser? userX, UnifyUser? userY)
		{
			var result = string.CompareOrdinal(userX?.DisplayName, userY?.DisplayName);

			if (result == 0)
			{
				// Equal names fall back to the IDs in descending order: with ID 3 for x and 7 for
				// y the result is 7 - 3 = 4, so x sorts after y.
				result = (userY?.ID ?? int.MinValue) - (userX?.ID ?? int.MinValue);
			}

			return result;
		}
	}
}
