/*
 * Sorts ListView rows by the text in one column, comparing as integers when both cells are all
 * digits and as strings otherwise. SortChange works as a column-click handler. Clicking the column
 * that is already sorted installs a new comparer with the direction flipped. Clicking any other
 * column starts an ascending sort. Once a comparer is set as the ListViewItemSorter, the ListView
 * calls Compare for each pair of rows.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Nornenia.Plugins
{
    [Obsolete("This class and the dependency to Windows.Forms will be removed in the future!")]
    public class ListViewItemComparer : IComparer
    {
        private int _column;
        private bool _reversed;

        public ListViewItemComparer()
        {
            _column = 0;
            _reversed = false;
        }

        /// <summary>
        /// You can reverse to your liking.
        /// </summary>
        /// <param name="column">which column to sort.</param>
        /// <param name="rev">is reverse.</param>
        public ListViewItemComparer(int column, bool rev)
        {
            _column = column;
            _reversed = rev;
        }

        public static void SortChange(object sender, ColumnClickEventArgs e)
        {
            // A sender that is not a ListView becomes null here, and the overload then does
            // nothing.
            SortChange(sender as ListView, e.Column);
        }
        public static void SortChange(ListView lst, int col)
        {
            if (lst != null)
            {
                ListViewItemComparer c = lst.ListViewItemSorter as ListViewItemComparer;
                // Example: sorted ascending on column 2, clicking column 2 again gives a reversed
                // sort on column 2, while clicking column 3 gives an ascending sort on column 3.
                if (c != null && c.Column == col)
                {
                    lst.ListViewItemSorter = new ListViewItemComparer(col, !c.Reversed);
                }
                else
                {
                    lst.ListViewItemSorter = new ListViewItemComparer(col, false);
                }
            }
        }

        public int Column
        {
            get
            {
                return _column;
            }
        }

        public bool Reversed
        {
            get
            {
                return _reversed;
            }
        }

        private static bool IsNumber(string s)
        {
            // Empty text counts as non-numeric, so it is compared as a string.
            if (s == string.Empty)
            {
                return false;
            }
            foreach (char ch in s)
            {
                if (!Char.IsNumber(ch))
                {
                    return false;
                }
            }
            return true;
        }

        public int Compare(object x, object y)
        {
            ListViewItem itemx = x as ListViewItem;
            ListViewItem itemy = y as ListViewItem;

            if (itemx != null && itemy != null)
            {
                // If either object is not a ListViewItem or either row lacks this column, the pair
                // compares as equal.
                if (itemx.SubItems.Count > _column && itemy.SubItems.Count > _column)
                {
                    string a = itemx.SubItems[_column].Text;
                    string b = itemy.SubItems[_column].Text;
                    int result = 0;
                    try
                    {
                        if (IsNumber(a) && IsNumber(b))
                        {
                            int aNumber = Convert.ToInt32(a);
                            int bNumber = Convert.ToInt32(b);
                            // For "10" against "9" this gives 1, so 9 sorts before 10, unlike
                            // plain string order.
                            result = aNumber - bNumber;
                        }
                        else
                        {
                            result = String.Compare(a, b);
                        }
                    }
                    catch (Exception)
                    {
                        // Convert.ToInt32 throws on digit strings too large for an int, such as
                        // "99999999999", and those pairs fall back to string order.
                        result = String.Compare(a, b);
                    }
                    if (_reversed)
                    {
                        return -result;
                    }
                    return result;
                }
            }
            return 0;
        }
    }
}
